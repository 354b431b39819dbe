/*
 * Builds and animates an animal's 3D body from an AnimalDefinition. It keeps an old form and, when
 * useYoungVersions is set, a young form as separate GameObjects, and shows one of them through the
 * inherited gameObject. Start either builds each form with AnimalObjectBuilder or clones an
 * existing one, records each skeleton's rest bone poses, and caches the meshes and lowest vertices
 * later used for placement. Animation follows one of two paths chosen by useLegacyAnimationSystem:
 * Animation clips played by name, or an Animator driven by triggers through an override
 * controller. Start must run before the animation, rotation and position methods, since they read
 * the objects and tables it fills.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class AnimalView: OrganismView
{

	/// <summary>
	/// When set, CreateAndPrepareGameObject hands it to the mesh builder; when null, the builder's
	/// importer is left as it is.
	/// </summary>
	public OrganismObjectFileImporter organismObjectFileImporter;

	/// <summary>
	/// Holds the builder of the form built most recently. Start replaces it before building the
	/// young form, so CreateAnimations reads the armature data of the object it is given.
	/// </summary>
	public AnimalObjectBuilder builder;

	/// <summary>
	/// When false on the build path, no Animation component or clips are added, anim stays null,
	/// and Start skips the opening idle animation.
	/// </summary>
	public bool animated = true;
	/// <summary>
	/// Checked by every animation method to choose between playing Animation clips by name and
	/// setting Animator triggers or parameters.
	/// </summary>
	public bool useLegacyAnimationSystem = true;

	/// <summary>
	/// Uniform scale applied on all three axes of each built GameObject.
	/// </summary>
	public float modelScale;

	public Animation anim;

	/// <summary>
	/// Filled either by CreateAnimations or, for cloned objects, by looking up the clip of the
	/// state registered under the matching name.
	/// </summary>
	public AnimationClip idleAnimation;
	public AnimationClip tapAnimation;
	public AnimationClip jumpAnimation;
	public AnimationClip wiggleAnimation;

	public AnimationClip walkingAnimation;
	public AnimationClip eatingAnimation;
	public AnimationClip cryingAnimation;


	/// <summary>
	/// Multiplier that SetAnimationSpeed applies to the walking state only; SetWalkingSpeed stores
	/// it.
	/// </summary>
	public float walkingSpeed = 1.0f;
	/// <summary>
	/// Start restores this rotation unless it still equals the all-zero default Quaternion, so a
	/// view that was never turned keeps the built orientation.
	/// </summary>
	public Quaternion lastRotation;

	/// <summary>
	/// AnimateIdle picks one of these at random; each must match a state name registered in
	/// CreateAnimations.
	/// </summary>
	public String[] idleAnimationNames = new String[]{ "idle", "tap", "jump", "wiggle" };

	/// <summary>
	/// Maps bones of each skeleton to their rest transforms, filled in Start by
	/// AnimalArmatureBuilder.StoreBoneRestPoses and read by RewindBonesAndAnimations.
	/// </summary>
	public Hashtable youngRestBonePoses;
	public Hashtable oldRestBonePoses;

	/// <summary>
	/// Kept in mesh-local space; GetLowestVertexPosition converts them to world space with the
	/// current transform.
	/// </summary>
	public Vector3 lowestVertexPositionYoungMesh;
	public Vector3 lowestVertexPositionOldMesh;

	/// <summary>
	/// Position of the middle joint, set only when the old form is built rather than cloned. For
	/// example, 6 joints give Round(3.0) = 3, so index 3 of 0..5 is used.
	/// </summary>
	public Vector3 centerPointOfTorso;

	/// <summary>
	/// Initializes a new instance of the <see cref="AnimalView"/> class.
	/// </summary>
	/// <param name='modelScale'>
	/// Model scale.
	/// </param>
	public AnimalView(float modelScale)
	{
		// Only stores the scale; no GameObject exists until Start runs.
		this.modelScale = modelScale;
	}

	// Use this for initialization
	public virtual void Start (AnimalDefinition definition,
                               Vector3 location,
	                           int builderSubdividerIterations,
	                           RuntimeAnimatorController animatorController)
	{
		// A null old object means nothing has been built yet. Otherwise the existing object acts
		// as a template and is cloned, so one view can spawn several copies.
		if(gameObjectOldVersion == null)
		{
			builder = new AnimalObjectBuilder(definition);
			gameObjectOldVersion = CreateAndPrepareGameObject(
				builder,
				builderSubdividerIterations,
				location,
				false);

			if(animated)
			{
				anim = (Animation) gameObjectOldVersion.AddComponent(typeof(Animation));
				CreateAnimations(gameObjectOldVersion,anim,animatorController);
			}

			int middleJointIndex = (int) Mathf.Round(builder.animalMeshBuilder.jointPositions.Length*0.5f);
			centerPointOfTorso = builder.animalMeshBuilder.jointPositions[middleJointIndex];
		}
		else
		{
			// On the clone path each named state must exist in the copy's Animation, since
			// GetAnimationState returns null for a missing name and .clip is read directly.
			gameObjectOldVersion = (GameObject) UnityEngine.Object.Instantiate(gameObjectOldVersion);
			gameObjectOldVersion.SetActive(true);
			gameObjectOldVersion.name = "Organism";
			gameObjectOldVersion.transform.position = location;
			anim = gameObjectOldVersion.GetComponent<Animation>();

			idleAnimation = GetAnimationState(anim,"idle").clip;
			wiggleAnimation = GetAnimationState(anim,"wiggle").clip;
			tapAnimation = GetAnimationState(anim,"tap").clip;
			jumpAnimation = GetAnimationState(anim,"jump").clip;
			
			walkingAnimation = GetAnimationState(anim, "walking").clip;
			eatingAnimation = GetAnimationState(anim, "eating").clip;
			cryingAnimation = GetAnimationState(anim, "crying").clip;
		}
		
		// Rest poses are captured from the bone transforms as they are at this point, before this
		// method plays any animation.
		oldRestBonePoses = new Hashtable();

		// The skeleton root is found by this fixed child name. RewindBonesAndAnimations,
		// CreateAnimations and GetMouthPositionRelativeToCenter use the same name, so all of them
		// depend on the builder naming the bone this way.
		Transform skeletonOld = gameObjectOldVersion.transform.Find("RootBone:0:N:0");
		AnimalArmatureBuilder.StoreBoneRestPoses(skeletonOld,oldRestBonePoses);
		
		if(useYoungVersions)
		{
			if(gameObjectYoungVersion == null)
			{
				// A new builder for the young form replaces the field, so CreateAnimations reads
				// the young armature's rotation data.
				builder = new AnimalObjectBuilder(definition);
				gameObjectYoungVersion = CreateAndPrepareGameObject(
					builder,
					builderSubdividerIterations,
					location,
					true);

				if(animated)
				{
					anim = (Animation) gameObjectYoungVersion.AddComponent(typeof(Animation));
					CreateAnimations(gameObjectYoungVersion,anim,animatorController);
				}
			}
			else
			{
				// Only the idle, walking, eating and crying clips are re-read here. The jump, tap
				// and wiggle fields keep the values set by the old form's clone.
				gameObjectYoungVersion = (GameObject) UnityEngine.Object.Instantiate(gameObjectYoungVersion);
				gameObjectYoungVersion.SetActive(true);
				gameObjectYoungVersion.name = "Organism";
				gameObjectYoungVersion.transform.position = location;
				anim = gameObjectYoungVersion.GetComponent<Animation>();
				
				idleAnimation = GetAnimationState(anim,"idle").clip;
				walkingAnimation = GetAnimationState(anim, "walking").clip;
				eatingAnimation = GetAnimationState(anim, "eating").clip;
				cryingAnimation = GetAnimationState(anim, "crying").clip;
			}

			// The young form is shown first, and the old one stays inactive until it is swapped
			// in.
			gameObject = gameObjectYoungVersion;
			gameObjectOldVersion.SetActive(false);

			youngRestBonePoses = new Hashtable();
			Transform skeletonYoung = gameObjectYoungVersion.transform.Find("RootBone:0:N:0");
			AnimalArmatureBuilder.StoreBoneRestPoses(skeletonYoung,youngRestBonePoses);
		}
		else
		{
			gameObject = gameObjectOldVersion;
		}
		
		// Meshes are read from the old object's renderer. Without a young form, the young mesh
		// field points at the old mesh, so both lowest-vertex values match.
		SkinnedMeshRenderer rend = gameObjectOldVersion.GetComponent<SkinnedMeshRenderer>();
		
		if(rend!=null)
		{
			modelMeshOldVersion = rend.sharedMesh;

			if(useYoungVersions)
			{
				modelMeshYoungVersion = gameObjectYoungVersion.GetComponent<SkinnedMeshRenderer>().sharedMesh;
			}
			else
			{
				modelMeshYoungVersion = rend.sharedMesh;
			}

			// abstractMesh is set to a cube mesh of size 4 on each axis.
			abstractMesh = QuadMesh.CreateCube(new Vector3(4,4,4)).Build(0);

			modelColor = rend.material.color;
		}
		
		if(!lastRotation.Equals(new Quaternion()))
		{
			gameObject.transform.rotation = lastRotation;
		}
		
		// Computed after the meshes are chosen above. Without a renderer, these use whatever the
		// mesh fields already held.
		lowestVertexPositionYoungMesh = AnimalObjectBuilder.GetLowestVertex(modelMeshYoungVersion);
		lowestVertexPositionOldMesh = AnimalObjectBuilder.GetLowestVertex(modelMeshOldVersion);

		// anim is null when animated is false on the build path, so no clip is played then.
		if(anim != null)
		{
			AnimateIdle();
		}
	}

	/// <summary>
	/// Runs the builder with the requested subdivision count, then scales and positions the result.
	/// It adds a BoxCollider, which GetLowestBoundingBoxCornerPoint relies on, and a
	/// HoverToDelegate.
	/// </summary>
	public virtual GameObject CreateAndPrepareGameObject(AnimalObjectBuilder builder,
	                                                     int builderSubdividerIterations,
	                                                     Vector3 location,
	                                                     bool young)
	{
				
		builder.subdividerIterations = builderSubdividerIterations;

		if(organismObjectFileImporter !=null)
		{
			builder.animalMeshBuilder.organismObjectFileImporter = organismObjectFileImporter;
		}
		
		GameObject go = builder.Run(true,young);

		go.transform.localScale = new Vector3(modelScale,modelScale,modelScale);
		go.transform.position = location;

		go.AddComponent(typeof(BoxCollider));
		go.AddComponent(typeof(HoverToDelegate));

		return go;
	}

	/// <summary>
	/// Each clip is generated by AnimationSpecializer from the skeleton root and the current
	/// builder's per-bone rotation and rotation-normal tables, so builder must belong to go. The
	/// clips are then either registered on the Animation or mapped into an override controller.
	/// </summary>
	public virtual void CreateAnimations(GameObject go,
	                                     Animation anim,
	                                     RuntimeAnimatorController animatorController)
	{
		AnimationSpecializer specializer = new AnimationSpecializer();
		specializer.useLegacyAnimationSystem = useLegacyAnimationSystem;

		idleAnimation = specializer.Specialize(
			"Idle",
			go.transform.Find("RootBone:0:N:0"),
			builder.armatureBuilder.rotationsPerBonePath,
			builder.armatureBuilder.rotationNormalsPerBonePath
		);

		jumpAnimation = specializer.Specialize(
			"Jump",
			go.transform.Find("RootBone:0:N:0"),
			builder.armatureBuilder.rotationsPerBonePath,
			builder.armatureBuilder.rotationNormalsPerBonePath
		);

		wiggleAnimation = specializer.Specialize(
			"Wiggle",
			go.transform.Find("RootBone:0:N:0"),
			builder.armatureBuilder.rotationsPerBonePath,
			builder.armatureBuilder.rotationNormalsPerBonePath
		);

		tapAnimation = specializer.Specialize(
			"Tap",
			go.transform.Find("RootBone:0:N:0"),
			builder.armatureBuilder.rotationsPerBonePath,
			builder.armatureBuilder.rotationNormalsPerBonePath
		);		

		walkingAnimation = specializer.Specialize(
			"Walk",
			go.transform.Find("RootBone:0:N:0"),
			builder.armatureBuilder.rotationsPerBonePath,
			builder.armatureBuilder.rotationNormalsPerBonePath
		);

		eatingAnimation = specializer.Specialize(
			"Eat",
			go.transform.Find("RootBone:0:N:0"),
			builder.armatureBuilder.rotationsPerBonePath,
			builder.armatureBuilder.rotationNormalsPerBonePath
		);

		cryingAnimation = specializer.Specialize(
			"Cry",
			go.transform.Find("RootBone:0:N:0"),
			builder.armatureBuilder.rotationsPerBonePath,
			builder.armatureBuilder.rotationNormalsPerBonePath
		);
		
		// anim uses Unity's object-to-bool conversion, which is false for null or destroyed
		// objects. With the legacy system but no Animation, the clips are generated but not
		// registered.
		if(useLegacyAnimationSystem && anim)
		{
			eatingAnimation.wrapMode = WrapMode.Loop;
			cryingAnimation.wrapMode = WrapMode.Loop;

			idleAnimation.wrapMode = WrapMode.Loop;
			jumpAnimation.wrapMode = WrapMode.Loop;	
			tapAnimation.wrapMode = WrapMode.Loop;	
			wiggleAnimation.wrapMode = WrapMode.Loop;	
			
			// Walking plays forward and then backward, while the other clips restart from the
			// beginning.
			walkingAnimation.wrapMode = WrapMode.PingPong;
			
			// These names are the ones looked up by the clone path in Start, by the play calls,
			// and in idleAnimationNames.
			anim.AddClip(idleAnimation,"idle");
			anim.AddClip(jumpAnimation,"jump");
			anim.AddClip(tapAnimation,"tap");
			anim.AddClip(wiggleAnimation,"wiggle");
						
			anim.AddClip(walkingAnimation,"walking");

			anim.AddClip(eatingAnimation,"eating");
			anim.AddClip(cryingAnimation,"crying");
			
			// Jump is the Animation's default clip.
			anim.clip = jumpAnimation;
		}
		else if(!useLegacyAnimationSystem && animatorController != null)
		{
			Animator animator = (Animator) go.AddComponent(typeof(Animator));
			// The override controller swaps the controller's template clips by name. This only
			// takes effect if the controller uses clips with exactly these names.
			animatorOverrideController = new AnimatorOverrideController(animatorController);
			animator.runtimeAnimatorController = animatorOverrideController;
			
			animatorOverrideController["IdleAnimationTemplate"] = idleAnimation;
			animatorOverrideController["WalkingAnimationTemplate"] = walkingAnimation;
			animatorOverrideController["EatingAnimationTemplate"] = eatingAnimation;
			animatorOverrideController["CryingAnimationTemplate"] = cryingAnimation;
		}
	}

	/// <summary>
	/// Hides or shows only the children of each form, while the root objects stay active. Nothing
	/// happens before Start has set gameObject.
	/// </summary>
	public virtual void UseAbstractedForm(bool use)
	{
		if(gameObject != null)
		{
			abstractedForm = use;
			UpdateAbstractFormColor(false);
			foreach (Transform t in gameObjectOldVersion.transform)
			{
			    t.gameObject.SetActive (!use);
			}
			UpdateAbstractFormColor (true);
			
			if(gameObjectYoungVersion != null)
			{
				foreach (Transform t in gameObjectYoungVersion.transform)
				{
				    t.gameObject.SetActive (!use);
				}
			}
		}
	}

	/// <summary>
	/// Clearing a pending StopWalking trigger first keeps an earlier stop request from ending the
	/// walk as soon as it starts.
	/// </summary>
	public virtual void StartWalking()
	{

		if(useLegacyAnimationSystem)
		{
			RewindBonesAndAnimations();
			anim.Play("walking");
		}
		else
		{
			gameObject.GetComponent<Animator>().ResetTrigger("StopWalking");
			gameObject.GetComponent<Animator>().SetTrigger("StartWalking");
		}
	}

	public virtual void StopWalking()
	{

		if(useLegacyAnimationSystem)
		{
			// If walking is not playing, nothing changes and the current animation continues.
			if(anim.IsPlaying("walking"))
			{
				anim.Stop ();
				AnimateIdle();
			}
		}
		else
		{
			gameObject.GetComponent<Animator>().SetTrigger("StopWalking");
		}
	}

	public virtual void AnimateEating()
	{
		if(useLegacyAnimationSystem)
		{
			RewindBonesAndAnimations();
			anim.Play("eating");
		}
		else
		{
			gameObject.GetComponent<Animator>().SetTrigger("StartEating");
		}
	}

	/// <summary>
	/// With the Animator path this does nothing. Random.Range with int arguments excludes the upper
	/// bound, so it picks index 0 to 3 of the four names.
	/// </summary>
	public virtual void AnimateIdle()
	{
		if(useLegacyAnimationSystem)
		{
			RewindBonesAndAnimations();

			String animationToPlay =
				idleAnimationNames[UnityEngine.Random.Range(0,idleAnimationNames.Length)];

			anim.Play(animationToPlay);
		}
	}

	public virtual void AnimateCrying()
	{
		if(useLegacyAnimationSystem)
		{
			RewindBonesAndAnimations();
			anim.Play("crying");
		}
		else
		{
			gameObject.GetComponent<Animator>().SetTrigger("StartCrying");
		}
	}

	/// <summary>
	/// For example, speed 2 with walkingSpeed 1.5 sets the walking state to 3 and every other state
	/// to 2.
	/// </summary>
	public virtual void SetAnimationSpeed(float speed)
	{
		if(useLegacyAnimationSystem)
		{
			foreach (AnimationState state in anim)
			{
				if(state.name=="walking")
				{
					state.speed = speed * walkingSpeed;
				}
				else
				{
					state.speed = speed;
				}
			}
		}
		else
		{
			gameObject.GetComponent<Animator>().speed = speed;
		}
	}

	/// <summary>
	/// On the legacy path the walking state gets the raw speed, not multiplied by any global speed.
	/// A later SetAnimationSpeed call replaces it with the product.
	/// </summary>
	public virtual void SetWalkingSpeed(float speed)
	{
		walkingSpeed = speed;

		if(useLegacyAnimationSystem)
		{
			GetAnimationState(anim,"walking").speed = speed;
		}
		else
		{
			gameObject.GetComponent<Animator>().SetFloat("WalkingSpeed",speed);
		}
	}

	//Organisms rotate in the direction they are heading
	public virtual void RotateInTravelDirection(WindDirection direction)
	{
		gameObject.transform.rotation = Quaternion.identity;

		switch(direction)
		{
			case WindDirection.East:
				gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x,0,gameObject.transform.eulerAngles.z);
				break;
			case WindDirection.SouthEast:
				gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x,45,gameObject.transform.eulerAngles.z);
				break;
			case WindDirection.South:
				gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x,90,gameObject.transform.eulerAngles.z);
				break;
			case WindDirection.SouthWest:
				gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x,135,gameObject.transform.eulerAngles.z);
				break;
			case WindDirection.West:
				gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x,180,gameObject.transform.eulerAngles.z);
				break;
			case WindDirection.NorthWest:
				gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x,225,gameObject.transform.eulerAngles.z);
				break;
			case WindDirection.North:
				gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x,270,gameObject.transform.eulerAngles.z);
				break;
			case WindDirection.NorthEast:
				gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x,315,gameObject.transform.eulerAngles.z);
				break;
			default:
				break;
		}

		// Stored so that Start on a later clone can restore the heading.
		lastRotation = gameObject.transform.rotation;
	}
		
	public virtual void SetRotation(Quaternion rotation)
	{
		gameObject.transform.rotation = rotation;
		lastRotation = gameObject.transform.rotation;
	}

	/// <summary>
	/// Linear search over the Animation's states by exact name; returns null when no state matches.
	/// </summary>
	public virtual AnimationState GetAnimationState(Animation anim, String name)
	{
		foreach (AnimationState state in anim)
		{
			if(state.name == name)
			{
				return state;
			}
		}

		return null;
	}

	/// <summary>
	/// Resets the shown skeleton using the rest table for the form that is currently shown.
	/// </summary>
	public virtual void RewindBonesAndAnimations()
	{
		if(currentlyShowingYoungVersion)
		{
			AnimalArmatureBuilder.ArmatureToRestPose(
				gameObject.transform.Find("RootBone:0:N:0"),
				youngRestBonePoses);
		}
		else
		{
			AnimalArmatureBuilder.ArmatureToRestPose(
				gameObject.transform.Find("RootBone:0:N:0"),
				oldRestBonePoses);
		}
	}

	/// <summary>
	/// anim is fetched again from the old object, so later play calls drive the form that is now
	/// shown.
	/// </summary>
	public virtual void GrowOld()
	{
		GenericGrowOld();
		anim = gameObjectOldVersion.GetComponent<Animation>();
	}

	/// <summary>
	/// Takes the first bone matching the query and returns its world-space offset from the object's
	/// pivot, not from the torso center.
	/// </summary>
	public virtual Vector3 GetMouthPositionRelativeToCenter()
	{
		ArmatureTraverser t = new ArmatureTraverser(gameObject.transform.Find("RootBone:0:N:0"));
		t.Query("MouthBone:0:*:*");

		return t.matchingBones[0].position - gameObject.transform.position;
	}

	/// <summary>
	/// Builds all eight corners of the collider from its center plus or minus half its size, then
	/// transforms them to world space. All eight are compared because a rotation can make any
	/// corner the lowest. On equal heights the first corner found is kept.
	/// </summary>
	public virtual Vector3 GetLowestBoundingBoxCornerPoint()
	{
		BoxCollider box = gameObject.GetComponent<BoxCollider>();

		Vector3[] cornerPoints = new Vector3[8];
		cornerPoints[0] = gameObject.transform.TransformPoint(box.center + new Vector3(box.size.x,-box.size.y,box.size.z) * 0.5f);
		cornerPoints[1] = gameObject.transform.TransformPoint(box.center + new Vector3(-box.size.x,-box.size.y,box.size.z) * 0.5f);
		cornerPoints[2] = gameObject.transform.TransformPoint(box.center + new Vector3(-box.size.x,-box.size.y,-box.size.z) * 0.5f);
		cornerPoints[3] = gameObject.transform.TransformPoint(box.center + new Vector3(box.size.x,-box.size.y,-box.size.z) * 0.5f);

		cornerPoints[4] = gameObject.transform.TransformPoint(box.center + new Vector3(box.size.x,box.size.y,box.size.z) * 0.5f);
		cornerPoints[5] = gameObject.transform.TransformPoint(box.center + new Vector3(-box.size.x,box.size.y,box.size.z) * 0.5f);
		cornerPoints[6] = gameObject.transform.TransformPoint(box.center + new Vector3(-box.size.x,box.size.y,-box.size.z) * 0.5f);
		cornerPoints[7] = gameObject.transform.TransformPoint(box.center + new Vector3(box.size.x,box.size.y,-box.size.z) * 0.5f);

		Vector3 minV = cornerPoints[0];		
		foreach (Vector3 vertex  in cornerPoints) {
			if(vertex.y < minV.y)
			{
				minV = vertex;
			}
		}
		
		return minV;
	} 

	/// <summary>
	/// Converting the stored local point each time means the result follows the current position,
	/// rotation and scale.
	/// </summary>
	public virtual Vector3 GetLowestVertexPosition()
	{
		if(!currentlyShowingYoungVersion)
		{
			return gameObject.transform.TransformPoint(lowestVertexPositionOldMesh);
		}
		else
		{
			return gameObject.transform.TransformPoint(lowestVertexPositionYoungMesh);
		}
	} 
}
