/*
 * Builds a test scene of procedurally generated animals or plants from hardcoded minified
 * descriptions, then animates the animals and slides them forward. Start fills the description
 * arrays, installs the number-key handler, and then calls either ShowAnimals or ShowPlants. Each
 * animal gets its builder from GetAnimalBuilder and has its bone rest pose stored. It then gets a
 * clip from AddAnimationToAnimal and is appended to four parallel lists: organismGameObjects,
 * organismBuilders, restPoses and animalSpeeds. The key handler and Update walk those lists by a
 * shared index, so they must stay the same length and order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[System.Serializable]
public class BuilderTestController : MonoBehaviour
{
    public UserInputController userInputController;
    public AssetBundleController assetBundleController;
    
    public bool animals;
    public int subdividerIterations;
    public bool cheaterFace;
    public string mouthShapeName;
    public string limbShapeName;
    public float innerInfluenceSphereSize = 2;
    public float outerInfluenceSphereSize = 3;
    public RuntimeAnimatorController animatorController;
    public AnimatorOverrideController animatorOverrideController;
    public AnimationClip animationClip;

    [HideInInspector]
    public string[] minifiedPlantDescriptions;

    [HideInInspector]
    public string[] minifiedAnimalDescriptions;

    public float animalColor;
    public string[] animationNames; 
    /// <summary>
    /// Indexes animationNames in AddAnimationToAnimal, so it must stay below that array's length;
    /// number keys set it to 0–9.
    /// </summary>
    public int indexOfCurrentAnimation;
    public float distanceBetweenOrganisms = 25;
    public int distanceBetweenAnimals = 25;
    /// <summary>
    /// With -1, ShowAnimals builds the full set. Any other value indexes minifiedAnimalDescriptions
    /// and builds only that one animal, so it must be between 0 and 4.
    /// </summary>
    public int focusOnAnimalWithIndex = 4;
    /// <summary>
    /// When true, each further animal is the previous definition mutated in place and logged, so
    /// the animals form a chain of mutations.
    /// </summary>
    public bool mutationsInsteadOfSuggestedAnimals;
    public bool addYoungVersion;
    /// <summary>
    /// Filled only by ShowAnimals. Plants are never added here, so in plant mode Update and the key
    /// handler have nothing to move or animate.
    /// </summary>
    public List<GameObject> organismGameObjects;
    public List<OrganismObjectBuilder> organismBuilders;
    /// <summary>
    /// One bone-to-rest-pose table per animal, recorded right after building, before any clip is
    /// attached.
    /// </summary>
    public List<Hashtable> restPoses;
    /// <summary>
    /// Speed from AnimalStatsCalculator for each entry of organismGameObjects. Update reads it by
    /// the same index.
    /// </summary>
    public List<float> animalSpeeds;
    public bool animalsMoveForward = true;
    /// <summary>
    /// Length in seconds of one movement step in Update.
    /// </summary>
    [HideInInspector]
    public float stateInterval = 2f;
    /// <summary>
    /// Time.time at which the current movement step began.
    /// </summary>
    [HideInInspector]
    public float intervalTimer;
    /// <summary>
    /// Count of completed movement steps. It is multiplied into the absolute z position.
    /// </summary>
    [HideInInspector]
    public int intervalIndex;
    
    public virtual void Start()
    {
	// Three plant descriptions, each built side by side by ShowPlants.
	minifiedPlantDescriptions = new string[] {
	"s3,0,0,1.6nnnns3,-0.9571426,0.03121436,1.28nnl5,1ns3,-0.9349787,0.4554202,1.024nnnns3,-0.3714269,0.1635091,0.8192nl3,1nl3,1s3,-0.3714269,0.1635091,0.65536l3,1nnns3,-0.8228326,0.2012859,0.5242881nnnn",
	"s3,0,0,1.6nno1ns3,-0.2863538,2.478462,1.28nl4,1nl3,1s3,-0.3478929,-1.046739,1.024nnnn",
	"s3,0,0,1.6l5,1l5,1l5,1l5,1s3,-0.4807297,0.4850878,1.28nnnns3,-0.5789664,0.2587259,1.024l5,1l5,1l5,1l5,1"	 
	};

	// Five animal descriptions, read in order by ShowAnimals or picked singly by
	// focusOnAnimalWithIndex.
	minifiedAnimalDescriptions = new string[] {
	"t2.356929,4.744196o0,1ne2,1nm2,1t-2.83424,3.7nnl0,1nnt0,2.807672nnl0,1nnt-0.0904274,1.607672nnnnnt-0.162961,6.407672nnnnn",
	"t2.356929,4.744196o0,1ne2,1nm2,1t-2.83424,3.7nnl1,1nnt0,2.807672nnl1,1nnt-0.0904274,1.607672nnnnnt-0.162961,6.407672nnnnn",   
	"t2.356929,4.744196o0,1ne2,1nm2,1t-2.83424,3.7nnl2,1nnt0,2.807672nnl2,1nnt-0.0904274,1.607672nnnnnt-0.162961,6.407672nnnnn",   
	"t2.356929,4.744196o0,1ne2,1nm2,1t-2.83424,3.7nnl3,1nnt0,2.807672nnl3,1nnt-0.0904274,1.607672nnnnnt-0.162961,6.407672nnnnn",
	"t2.356929,4.744196o0,1ne2,1nm2,1t-2.83424,3.7nnl4,1nnt0,2.807672nnl4,1nnt-0.0904274,1.607672nnnnnt-0.162961,6.407672nnnnn"
	};

	organismGameObjects = new List<GameObject>();
	organismBuilders = new List<OrganismObjectBuilder>();
	restPoses = new List<Hashtable>();

	// Any key reaching this handler rebuilds every animal's clip. Alpha0–Alpha9 set the index
	// first, and other keys keep the current index.
	userInputController.numberKeyDownDetected = new CallableDelegate(delegate(KeyCode numberKey)
	{
		switch (numberKey)
		{
			case KeyCode.Alpha0:
			{
			    indexOfCurrentAnimation = 0;
			    break;
			}

			case KeyCode.Alpha1:
			{
			    indexOfCurrentAnimation = 1;
			    break;
			}

			case KeyCode.Alpha2:
			{
			    indexOfCurrentAnimation = 2;
			    break;
			}

			case KeyCode.Alpha3:
			{
			    indexOfCurrentAnimation = 3;
			    break;
			}

			case KeyCode.Alpha4:
			{
			    indexOfCurrentAnimation = 4;
			    break;
			}

			case KeyCode.Alpha5:
			{
			    indexOfCurrentAnimation = 5;
			    break;
			}

			case KeyCode.Alpha6:
			{
			    indexOfCurrentAnimation = 6;
			    break;
			}

			case KeyCode.Alpha7:
			{
			    indexOfCurrentAnimation = 7;
			    break;
			}

			case KeyCode.Alpha8:
			{
			    indexOfCurrentAnimation = 8;
			    break;
			}

			case KeyCode.Alpha9:
			{
			    indexOfCurrentAnimation = 9;
			    break;
			}
		}

		int index = 0;
		var item = default(GameObject);

		foreach (GameObject item_ in organismGameObjects) 
		{
		    item = item_;   
		    // Puts the armature back to the pose recorded at build time before the new clip is
		    // specialized and attached. restPoses[index] must belong to the same animal as
		    // organismGameObjects[index].
		    AnimalArmatureBuilder.ArmatureToRestPose(item.transform.Find("RootBone:0:N:0"), restPoses[index]);
		    AddAnimationToAnimal(item, (AnimalObjectBuilder)organismBuilders[index]);
		    ++index;
		}
	});

	userInputController.numberKeyUpDetected = new CallableDelegate(delegate(KeyCode numberKey)
	{
	});

	// Exactly one of the two scenes is built.
	if (animals)
	    ShowAnimals();
	else
	    ShowPlants();
    }

    public virtual void Update()
    {
	if (animalsMoveForward)
	{
	    int index = 0;
	    // Step distance is speed × 4 × 4.3. For example, speed 0.5 gives 8.6 units per step.
	    float animalLength = 4.3f;
	    float animalScale = 4f;
	    var item = default(GameObject);

	    // A new step starts only once stateInterval has passed. If several intervals passed in one
	    // frame, only one step is counted, because the timer is reset to now.
	    if (intervalTimer + stateInterval <= Time.time) 
	    {
		intervalTimer = Time.time;	
		++intervalIndex;

		foreach (GameObject item_ in organismGameObjects) 
		{
		    item = item_;

		    //move a fixed amount
		    var pos = item.transform.position;
		    // z is assigned, not added, so any starting z is replaced. This includes the -25 of
		    // young copies. With speed 0.5 and intervalIndex 3, z = -0.5 × 4 × 4.3 × 3 = -25.8.
		    float z = -1 * animalSpeeds[index] * animalScale * animalLength * intervalIndex;
		    pos.z = z;
		    item.transform.position = pos;
		    ++index;
		}
	    }
	    else
	    {
		// Fraction of the current step elapsed, from 0 up to just under 1.
		float factor = (Time.time - intervalTimer) / stateInterval;

		foreach (GameObject item_ in organismGameObjects) 
		{
		    item = item_;

		    //move an interpolated amount
		    var pos = item.transform.position;
		    // Adds the partial step to the completed ones. With speed 0.5, intervalIndex 3 and
		    // factor 0.5, z = -25.8 - 4.3 = -30.1. As factor nears 1 this reaches the next step's
		    // value, so motion is continuous.
		    float z = -1 * animalSpeeds[index] * animalScale * animalLength * intervalIndex - animalSpeeds[index] * animalScale * animalLength * factor;
		    pos.z = z;
		    item.transform.position = pos;
		    ++index;
		}
	    }
	}
    }

    /// <summary>
    /// Always builds a hand-assembled animal "0" at the builder's default position. It then builds
    /// either the suggested or mutated series along +x, or only the focused description.
    /// </summary>
    public virtual void ShowAnimals()
    {
	var mutator = new AnimalMutator();
	AnimalStatsCalculator calculator = null;
	var animal = new AnimalDefinition();
	animal.color = animalColor;
	animal.torso = new TorsoPartDefinition[] 
	{
	    new TorsoPartDefinition(0, 3),
	    new TorsoPartDefinition(0, 4),
	    new TorsoPartDefinition(0, 2)
	};

	// Body parts hang off torso segments, keyed by the side of the segment they attach to.
	animal.torso[0].children[TorsoPartSide.Side] = new EarDefinition(0, "wide");
	animal.torso[0].children[TorsoPartSide.Top] = new EyeDefinition(0, "cavity");
	animal.torso[1].children[TorsoPartSide.Side] = new EarDefinition(0, "ogre");
	animal.torso[2].children[TorsoPartSide.Side] = new LimbDefinition(0, "fin");
	animal.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "hole");
	
	var builder = GetAnimalBuilder(animal);
	// The second argument is false for adult animals and true for the young copies below.
	GameObject go = builder.Run(true, false);
	go.name = "0";

	var pos = go.transform.position;
	pos.x += 0;
	go.transform.position = pos;
	Hashtable boneRestPoses = new Hashtable();

	// The rest pose must be stored before AddAnimationToAnimal plays a clip, so that it captures
	// the unanimated armature.
	AnimalArmatureBuilder.StoreBoneRestPoses(go.transform.Find("RootBone:0:N:0"), boneRestPoses);
	restPoses.Add(boneRestPoses);
	AddAnimationToAnimal(go, (AnimalObjectBuilder)builder);
	organismGameObjects.Add(go);
	organismBuilders.Add(builder);

	calculator = new AnimalStatsCalculator();
	calculator.Calculate(animal);
	animalSpeeds.Add(calculator.speed);

	if (focusOnAnimalWithIndex == -1) 
	{   
	    if (mutationsInsteadOfSuggestedAnimals)
	    {   
		// Mutates the definition already used for animal "0". That builder has been run, and the
		// next builder is made from the mutated object.
		mutator.MutateAnimalDefinition(animal);
		
		Debug.Log(animal.CreateMinifiedDescription());
	    }
	    else
	    {   
		// Replaces the torso array wholesale, so no parts from the previous animal carry over.
		animal.torso = new TorsoPartDefinition[] 
		{
		    new TorsoPartDefinition(0, 3),
		    new TorsoPartDefinition(0, 4),
		    new TorsoPartDefinition(0, 4),
		    new TorsoPartDefinition(0, 2)
		};

		animal.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0, "hole");
		animal.torso[1].children[TorsoPartSide.Side] = new LimbDefinition(0, "knee");
		animal.torso[2].children[TorsoPartSide.Side] = new MouthDefinition(0, "carnivore");
		animal.torso[3].children[TorsoPartSide.Side] = new MouthDefinition(0, mouthShapeName);
		animal.torso[3].children[TorsoPartSide.Front] = new MouthDefinition(0, "teeth");  
	    }

	    builder = GetAnimalBuilder(animal);
	    builder.subdividerIterations = subdividerIterations;
	    go = builder.Run(true, false);
	    go.name = "1";
	    pos = go.transform.position;
	    // Animal "1" sits one distanceBetweenAnimals along x, and animal "2" sits two.
	    pos.x += distanceBetweenAnimals;
	    go.transform.position = pos;
	    boneRestPoses = new Hashtable();
	    AnimalArmatureBuilder.StoreBoneRestPoses(go.transform.Find("RootBone:0:N:0"), boneRestPoses);
	    restPoses.Add(boneRestPoses);
	    AddAnimationToAnimal(go, (AnimalObjectBuilder)builder);
	    organismGameObjects.Add(go);
	    organismBuilders.Add(builder);

	    calculator = new AnimalStatsCalculator();
	    calculator.Calculate(animal);
	    animalSpeeds.Add(calculator.speed);

	    if (mutationsInsteadOfSuggestedAnimals)
	    {   
		mutator.MutateAnimalDefinition(animal);
		
		Debug.Log(animal.CreateMinifiedDescription());
	    }
	    else
	    {   
		animal.torso = new TorsoPartDefinition[] 
		{
		    new TorsoPartDefinition(0, 3),
		    new TorsoPartDefinition(0, 3),
		    new TorsoPartDefinition(0, 2)
		};

		animal.torso[1].children[TorsoPartSide.Side] = new LimbDefinition(0, limbShapeName);
		animal.torso[2].children[TorsoPartSide.Side] = new LimbDefinition(0, limbShapeName);
		animal.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "hole");  
	    }

	    builder = GetAnimalBuilder(animal);
	    go = builder.Run(true, false);
	    go.name = "2";
	    pos = go.transform.position;
	    pos.x += 2 * distanceBetweenAnimals;
	    go.transform.position = pos;
	    boneRestPoses = new Hashtable();
	    AnimalArmatureBuilder.StoreBoneRestPoses(go.transform.Find("RootBone:0:N:0"), boneRestPoses);
	    restPoses.Add(boneRestPoses);
	    AddAnimationToAnimal(go, (AnimalObjectBuilder)builder);
	    organismGameObjects.Add(go);
	    organismBuilders.Add(builder);

	    calculator = new AnimalStatsCalculator();
	    calculator.Calculate(animal);
	    animalSpeeds.Add(calculator.speed);

	    // Continues the numbering after the three fixed animals. With the default spacing of 25,
	    // the descriptions land at x offsets 75, 100, 125, 150 and 175.
	    int counter = 3;
	    var item = default(string);

	    foreach (string item_ in minifiedAnimalDescriptions) 
	    {
		item = item_;   

		if (mutationsInsteadOfSuggestedAnimals)
		{   
		    mutator.MutateAnimalDefinition(animal);
		    
		    Debug.Log(animal.CreateMinifiedDescription());
		}
		else
		{
		    // In mutation mode the description string is ignored and only the loop count matters.
		    animal = MinifiedDescription.MinifiedDescriptionToAnimal(item, new Hashtable(), "Resources\\BodyParts\\");
		    animal.color = animalColor;
		}

		builder = GetAnimalBuilder(animal);
		go = builder.Run(true, false);
		go.name = string.Empty + counter;
		pos = go.transform.position;
		pos.x += counter * distanceBetweenAnimals;
		go.transform.position = pos;
		boneRestPoses = new Hashtable();
		AnimalArmatureBuilder.StoreBoneRestPoses(go.transform.Find("RootBone:0:N:0"), boneRestPoses);
		restPoses.Add(boneRestPoses);
		AddAnimationToAnimal(go, (AnimalObjectBuilder)builder);
		organismGameObjects.Add(go);
		organismBuilders.Add(builder);

		calculator = new AnimalStatsCalculator();
		calculator.Calculate(animal);
		animalSpeeds.Add(calculator.speed);

		  // The young copy reuses the adult's definition and speed and shares its x. It is placed
		  // at z = -25, which Update overwrites.
		  if (addYoungVersion)
		  {
		      builder = GetAnimalBuilder(animal);
		      go = builder.Run(true, true);
		      go.name = "young " + counter;

		      pos = go.transform.position;
		      pos.x += counter * distanceBetweenAnimals;
		      go.transform.position = pos;
		      int zOffset = -25;
		      var pos_ = go.transform.position;
		      pos_.z = zOffset;
		      go.transform.position = pos_;

		      boneRestPoses = new Hashtable();
		      AnimalArmatureBuilder.StoreBoneRestPoses(go.transform.Find("RootBone:0:N:0"), boneRestPoses);
		      restPoses.Add(boneRestPoses);
		      AddAnimationToAnimal(go, (AnimalObjectBuilder)builder);
		      organismGameObjects.Add(go);
		      organismBuilders.Add(builder);
		      animalSpeeds.Add(calculator.speed);
		  }

		  ++counter;
	    }
	}
	else
	{
	    // Shifted one spacing along x so it does not overlap animal "0".
	    animal = MinifiedDescription.MinifiedDescriptionToAnimal(minifiedAnimalDescriptions[focusOnAnimalWithIndex], new Hashtable(), "Resources\\BodyParts\\");
	    animal.color = animalColor;
	    builder = GetAnimalBuilder(animal);
	    go = builder.Run(true, false);
	    go.name = "AnimalInFocus";

	    pos = go.transform.position;
	    pos.x += distanceBetweenAnimals;
	    go.transform.position = pos;
	    boneRestPoses = new Hashtable();
	    AnimalArmatureBuilder.StoreBoneRestPoses(go.transform.Find("RootBone:0:N:0"), boneRestPoses);
	    restPoses.Add(boneRestPoses);
	    AddAnimationToAnimal(go, (AnimalObjectBuilder)builder);
	    organismGameObjects.Add(go);
	    organismBuilders.Add(builder);

	    calculator = new AnimalStatsCalculator();
	    calculator.Calculate(animal);
	    animalSpeeds.Add(calculator.speed);
	}
    }

    /// <summary>
    /// Builds each plant description in a row along x, with an optional young copy at z = -25.
    /// Plants are not tracked in the organism lists.
    /// </summary>
    public virtual void ShowPlants()
    {
	PlantDefinition plant = null;
	PlantObjectBuilder builder = null;
	GameObject go = null;
	int counter = 0;
	var item = default(string);

	foreach (string item_ in minifiedPlantDescriptions) 
	{
	    item = item_;
	    plant = MinifiedDescription.MinifiedDescriptionToPlant(item, new Hashtable(), "Resources\\BodyParts\\");
	    builder = GetPlantBuilder(plant);
	    // The three boolean flags are all true for young copies and only the first is true for
	    // adults.
	    go = builder.Run(true, false, false);
	    go.name = string.Empty + counter;
	    var position = go.transform.position;
	    position.x += counter * distanceBetweenOrganisms;
	    go.transform.position = position;

	    if (addYoungVersion)
	    {
		builder = GetPlantBuilder(plant);
		go = builder.Run(true, true, true);
		go.name = "young " + counter;

		position = go.transform.position;
		position.x += counter * distanceBetweenOrganisms;
		go.transform.position = position;
		int zOffset = -25;
		var pos = go.transform.position;
		pos.z = zOffset;
		go.transform.position = pos;
	    }

	    ++counter;
	}
    }

    /// <summary>
    /// Both builder factories copy subdividerIterations and the body part bundles from
    /// assetBundleController, so that controller must be assigned before Start.
    /// </summary>
    public virtual PlantObjectBuilder GetPlantBuilder(PlantDefinition plant)
    {
	var builder = new PlantObjectBuilder(plant);
	builder.subdividerIterations = subdividerIterations;
	builder.plantMeshBuilder.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
	return builder;
    }

    public virtual AnimalObjectBuilder GetAnimalBuilder(AnimalDefinition animal)
    {
	var builder = new AnimalObjectBuilder(animal);
	builder.subdividerIterations = subdividerIterations;
	builder.animalMeshBuilder.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
	return builder;
    }

    /// <summary>
    /// Specializes the currently selected named animation to this armature using the builder's
    /// per-bone rotation data. It then plays the clip looping through a legacy Animation component
    /// and keeps the latest clip in animationClip.
    /// </summary>
    public virtual void AddAnimationToAnimal(GameObject o, AnimalObjectBuilder builder)
    {
	var specializer = new AnimationSpecializer();

	animationClip = specializer.Specialize(animationNames[indexOfCurrentAnimation], o.transform.Find("RootBone:0:N:0"), builder.armatureBuilder.rotationsPerBonePath, builder.armatureBuilder.rotationNormalsPerBonePath);
	// The Animation component plays only clips marked legacy.
	animationClip.legacy = true;
	animationClip.wrapMode = WrapMode.Loop;

	var animation = o.GetComponent<Animation>();

	// Reuses an existing component so that repeated calls from the key handler do not stack
	// components.
	if (animation == null)
	    animation = (Animation)o.AddComponent(typeof(Animation));	

	animation.clip = animationClip;
	animation.AddClip(animationClip, "testclip");
	animation.Play("testclip");
    }
}
