/*
 * A plant's on-screen model: it builds or clones an old (full-size) skinned model and, when young
 * versions are used, a smaller young one, then switches between them as the plant ages. Start
 * builds both versions, caches their detail materials, attaches a wind Animator controller and
 * records fruit and ovule children. Update eases the young model toward the size that
 * UpdateAppearanceForAge sets and grows one fruit at a time toward the goal that
 * AnimateFruitProgress sets. Each frame, visible fruits are moved by the offset their paired ovule
 * has moved. Rotation changes call RememberFruitInformation again, because the recorded fruit base
 * positions are world positions.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Boo.Lang;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

[System.Serializable]
public class PlantView : OrganismView {
    public bool[] fruitActivityStatus;
    public OrganismObjectFileImporter organismObjectFileImporter;
    public PlantObjectBuilder builder;
    public int stylisticFogBand;
    /// <summary>
    /// Must run after the constructor, because it reads modelScale and namesOfSupportedChildren. If
    /// a model is already assigned, it is cloned rather than rebuilt, and in that case the stem
    /// centre is left unchanged.
    /// </summary>
    public virtual  void  Start ( PlantDefinition  definition  ,  Vector3  location  ,  int  builderSubdividerIterations  ,  float  animationSpeed  )  {
        this.animationSpeed = animationSpeed ; 
        var middleJointIndex  =  0 ; 
        if (gameObjectOldVersion  ==  null) { 
            builder  =  new PlantObjectBuilder ( definition ); 
            gameObjectOldVersion  =  CreateAndPrepareGameObject ( builder  ,  builderSubdividerIterations  ,  location  , false );
            // Picks the middle joint with Mathf.RoundToInt, which rounds halves to even. For
            // example, 5 joints give 2.5, which becomes index 2, and 7 joints give 3.5, which
            // becomes index 4.
            middleJointIndex  =  Mathf.RoundToInt ( builder.plantMeshBuilder.jointPositions .Length  *  .5f ); 
            centerPointOfStem  =  builder.plantMeshBuilder.jointPositions [ middleJointIndex ] ; 
        } else { 
            gameObjectOldVersion  =  UnityEngine.Object.Instantiate (gameObjectOldVersion)  as  GameObject; 
            gameObjectOldVersion . SetActive ( true ); 
            gameObjectOldVersion.name  =  "Organism" ; 
            gameObjectOldVersion . transform .position  =  location ; 
        }
        if ( useYoungVersions ) { 
            if (gameObjectYoungVersion  ==  null) { 
                builder  =  new PlantObjectBuilder ( definition ); 
                gameObjectYoungVersion  =  CreateAndPrepareGameObject ( builder  ,  builderSubdividerIterations  ,  location , true ); 
                // The old model's stem centre is saved before it is overwritten with the young
                // one's, so GrowOld can restore it later.
                centerPointOfStemOldVersion  =  centerPointOfStem ; 
                middleJointIndex  =  Mathf.RoundToInt ( builder.plantMeshBuilder.jointPositions .Length  *  .5f ); 
                centerPointOfStem  =  builder.plantMeshBuilder.jointPositions [ middleJointIndex ] ; 
                // The young model grows by the inverse of its size factor. For example, a factor
                // of 0.5 means it must grow 2 times to match the old model.
                timesTheYoungVersionWillGrow  =  1  /  builder.plantMeshBuilder.sizeFactorWhenYoung ; 
            } else { 
                gameObjectYoungVersion  =  UnityEngine.Object.Instantiate (gameObjectYoungVersion)  as  GameObject; 
                gameObjectYoungVersion . SetActive ( true ); 
                gameObjectYoungVersion.name  =  "Organism" ; 
                gameObjectYoungVersion . transform .position  =  location ; 
            }
            gameObject  =  gameObjectYoungVersion ; 
            // Only the young model is shown at first; the old one is hidden until GrowOld.
            gameObjectOldVersion  . SetActive ( false ); 
        }  else  gameObject  =  gameObjectOldVersion ; 
        var renderer  =  gameObjectOldVersion . GetComponent < SkinnedMeshRenderer > (); 
        if (renderer  !=  null) generalDetailMaterial  =  renderer.material ; 
        var count  =  0 ; 
        // One material slot per supported child name, in the same order as
        // namesOfSupportedChildren, so SetDistanceMode can restore them by index. A slot is null
        // if no child has that name.
        detailMaterialOfChildren  =  new  Material[ namesOfSupportedChildren.Length ]; 
        foreach ( var name  in  namesOfSupportedChildren) { 
            detailMaterialOfChildren [ count ] = GetMaterialForChildWithName (name); count ++; 
        }
        if (gameObjectYoungVersion  !=  null) CreateWavingAnimationForObject (gameObjectYoungVersion); 
        // When young versions are used, the old model is already inactive here, so
        // SetWindAnimationSpeedAndCycleOffset skips it. Its speed is set later in GrowOld.
        CreateWavingAnimationForObject (gameObjectOldVersion); 
        if (renderer  !=  null) { 
            modelMeshOldVersion  =  renderer.sharedMesh ; 
            if ( useYoungVersions ) modelMeshYoungVersion  =  gameObjectYoungVersion.GetComponent  < SkinnedMeshRenderer > (). sharedMesh; else modelMeshYoungVersion  =  renderer.sharedMesh ; 
            abstractMesh  =  QuadMesh.CreateCube ( new  Vector3 ( 4 , 4 , 4 )). Build (0); 
            modelColor  =  renderer.material.color ; 
        }
        // Runs last, because it reads fruit and ovule children from the old model that was just
        // built or cloned.
        RememberFruitInformation (); 
    }
    public virtual  void  Update ()  {
        // The young model only grows while it is shown and not abstracted, and it stops once its
        // scale equals goalSize exactly.
        if ( currentlyShowingYoungVersion  &&  gameObjectYoungVersion.transform.localScale  != goalSize && ! abstractedForm) { 
            var diff_scale  =  goalSize  -  gameObjectYoungVersion.transform.localScale ; 
            var amount_of_growth  =  growingRate  *  Time.deltaTime  *  animationSpeed ; 
            // Each axis may grow by at most amount_of_growth per frame, but shrinking is applied
            // in one step. For example, a rate of 0.5, a frame time of 0.02 and a speed of 1 allow
            // 0.01 per frame.
            if ( diff_scale . x  >  amount_of_growth ) diff_scale . x  =  amount_of_growth ; 
            if ( diff_scale . y  >  amount_of_growth ) diff_scale . y  =  amount_of_growth ; 
            if ( diff_scale . z  >  amount_of_growth ) diff_scale . z  =  amount_of_growth ; 
            gameObjectYoungVersion.transform.localScale  +=  diff_scale ; 
        }
        if (currentlyGrowingFruit  !=  null) { 
            currentlyGrowingFruitProgress  +=  fruitGrowSpeed  *  Time.deltaTime ; 
            // Progress is capped at the goal set by AnimateFruitProgress, so a fruit grows only as
            // far as it was told to.
            if ( currentlyGrowingFruitProgress  >  currentlyGrowingFruitGoal ) currentlyGrowingFruitProgress  =  currentlyGrowingFruitGoal ; 
            if (currentlyGrowingFruitProgress  ==  1) currentlyGrowingFruit  =  null; 
            SetFruitProgress ( currentlyGrowingFruit  ,  currentlyGrowingFruitProgress ); 
        }
        // Called every frame so that fruits follow the wind animation of their ovules.
        MoveFruitsToWavingOvules (); 
    }
    public virtual  GameObject  CreateAndPrepareGameObject (PlantObjectBuilder  builder  ,  int  builderSubdividerIterations  ,  Vector3  location  , bool  young )  {
        builder.subdividerIterations  =  builderSubdividerIterations ; 
        if (organismObjectFileImporter  !=  null) builder.plantMeshBuilder.organismObjectFileImporter  =  organismObjectFileImporter ; 
        // After scaling, the collider and HoverToDelegate are added to the root of the built
        // model.
        var  plant  =  builder.Run ( true , true , young ); 
        plant.transform.localScale  =  new  Vector3 ( modelScale  ,  modelScale  ,  modelScale ); 
        plant.transform.position  =  location ; 
        plant . AddComponent (typeof (BoxCollider)); 
        plant . AddComponent (typeof (HoverToDelegate)); 
        return  plant ; 
    }
    /// <summary>
    /// Boo-style callables that wrap Random.Range. Arguments are converted with Convert, so boxed
    /// ints or floats are both accepted.
    /// </summary>
    public  ICallable  randomRangeFloat  =  new  RandomRangeCallable ( false ) ;
    public  ICallable  randomRangeInt  =  new  RandomRangeCallable ( true ) ;
    private class RandomRangeCallable : ICallable {
        private readonly bool integers;
        public RandomRangeCallable ( bool  integers )  {
            this.integers  =  integers ; 
        }
        public object Call ( object[]  args )  {
            // The integer overload excludes its upper bound, while the float overload includes it.
            if ( integers ) return  Random.Range ( Convert.ToInt32 (args [0]) , Convert.ToInt32 (args [1]) ); 
            return  Random.Range ( Convert.ToSingle (args [0]) , Convert.ToSingle (args [1]) ); 
        }
    }
    public virtual  float  RotateRandomly ()  {
        // The integer range 0 to 360 yields a whole-degree yaw from 0 to 359.
        var  random_value  =  randomRangeInt.Call ( new  object [] {  0 ,  360 }); 
        var  rotation  =  gameObjectOldVersion.transform.rotation ; 
        // Only the Y (yaw) Euler angle is replaced, so any tilt about X and Z is kept.
        rotation . eulerAngles  =  new  Vector3 ( rotation . eulerAngles . x , RuntimeServices . UnboxSingle (random_value), rotation . eulerAngles . z ); 
        gameObjectOldVersion.transform.rotation  =  rotation ; 
        if (gameObjectYoungVersion  !=  null) gameObjectYoungVersion.transform.rotation  =  gameObjectOldVersion.transform.rotation ; 
        // Fruit base positions are world positions, so they must be recaptured after turning the
        // model.
        RememberFruitInformation (); 
        return  gameObjectOldVersion.transform.rotation.eulerAngles.y ; 
    }
    public virtual  void  SetRotation ( float rotation )  {
        var y_axis  =  rotation; 
        var  currentRotation  =  gameObjectOldVersion.transform.rotation ; 
        currentRotation . eulerAngles  =  new  Vector3 ( currentRotation . eulerAngles . x , y_axis , currentRotation . eulerAngles . z ); 
        gameObjectOldVersion.transform.rotation  =  currentRotation ; 
        if (gameObjectYoungVersion  !=  null) gameObjectYoungVersion.transform.rotation  =  gameObjectOldVersion.transform.rotation ; 
        RememberFruitInformation (); 
    }
    public virtual  Material  GetMaterialForChildWithName ( string  name )  {
        // Transform.Find matches only the exact path name among direct children. Reading
        // renderer.material gives that renderer its own material instance.
        var  child  =  gameObjectOldVersion.transform.Find (name); 
        if (child  !=  null) { 
            var renderer  =  child.gameObject.GetComponent < SkinnedMeshRenderer > (); 
            return  renderer.material ; 
        }
        return  null; 
    }
    public bool distanceMode;
    public float modelScale;
    /// <summary>
    /// Acts on gameObject, which is the young or old model currently shown. The detail materials it
    /// restores were cached from the old model in Start.
    /// </summary>
    public virtual  void  SetDistanceMode ( bool  distanceMode )  {
        this.distanceMode  =  distanceMode ; 
        var renderer  =  gameObject.GetComponent < SkinnedMeshRenderer > (); 
        if ( distanceMode ) { 
            // In distance mode, one new Toon/Basic material is shared by the root and every child
            // that has a skinned renderer.
            var material  =  new  Material ( Shader.Find ("Toon/Basic") ); 
            renderer.material  =  material ; 
            foreach ( Transform go  in  gameObject.transform) { 
                renderer  =  go . GetComponent < SkinnedMeshRenderer > (); 
                if (renderer  !=  null) renderer.material  =  material ; 
            }
        }  else { 
            renderer.material  =  generalDetailMaterial ; 
            var  index  =  0; 
            foreach ( Transform child  in  gameObject.transform) { 
                renderer  =  child . GetComponent < SkinnedMeshRenderer > (); 
                // Restoring needs an exact name match. A child whose name is not in
                // namesOfSupportedChildren keeps the toon material.
                index  =  ArrayUtils.IndexOf(namesOfSupportedChildren, child.name); 
                if (index  !=  -1) renderer.material  =  detailMaterialOfChildren [ index ]; 
            }
        }
    }
    /// <summary>
    /// Only records the band index and tints the materials. Because renderer.material is used, each
    /// renderer then gets its own tinted copy of the shared toon material.
    /// </summary>
    public virtual  void  SetStylisticFogBand ( int  index  ,  Color  color )  {
        if ( distanceMode ) { 
            SkinnedMeshRenderer renderer; 
            stylisticFogBand  =  index ; 
            renderer  =  gameObject.GetComponent < SkinnedMeshRenderer > (); 
            renderer.material.color  =  color ; 
            foreach ( Transform go  in  gameObject.transform) { 
                renderer  =  go . GetComponent < SkinnedMeshRenderer > (); 
                if (renderer  !=  null) renderer.material.color  =  color ; 
            }
        }  else Debug . LogWarning ("Warning, trying to change fog color while not in distance mode"); 
    }
    public virtual  void  SetAnimationSpeed ( Animator  animator  ,  float  speed )  {
        animationSpeed  =  speed ; 
        SetWindAnimationSpeedAndCycleOffset ( animator  ,  speed ); 
    }
    public virtual  void  CreateWavingAnimationForObject ( GameObject  go )  {
        var animator  =  go.GetComponent < Animator > (); 
        if (animator  !=  null) { 
            RuntimeAnimatorController animation_controller  =  null; 
            animation_controller  =  Resources.Load ("WindAnimationController" , typeof (RuntimeAnimatorController))  as  RuntimeAnimatorController; 
            animator.runtimeAnimatorController  =  animation_controller ; 
            SetWindAnimationSpeedAndCycleOffset ( animator  ,  animationSpeed ); 
        }
    }
    	public int animationSpeedParameterNameHash;
	    	public int cycleOffsetParameterNameHash;
	    /// <summary>
	    /// The parameter hashes come from the constructor. Animators on inactive objects are
	    /// skipped. A random cycle offset from 0 to 1 puts plants out of step, so they do not sway
	    /// in unison.
	    /// </summary>
	    public virtual  void  SetWindAnimationSpeedAndCycleOffset ( Animator  animator  ,  float  speed )  {
        if (animator . gameObject . activeSelf) { 
            animator . SetFloat ( animationSpeedParameterNameHash  ,  speed ); 
            animator . SetFloat ( cycleOffsetParameterNameHash  ,  RuntimeServices . UnboxSingle (randomRangeFloat. Call (new object [] { 0 , 1 }))); 
        }
    }
    /// <summary>
    /// Hides or shows every direct child of both models, while the root objects stay active. Update
    /// also stops the young model's growth while abstracted. The colour update is run once before
    /// and once after the children are toggled.
    /// </summary>
    public virtual  void  UseAbstractedForm ( bool  use )  {
        if (gameObject  ==  null) return; 
        abstractedForm  =  use ; 
        UpdateAbstractFormColor ( false ); 
        foreach ( Transform go  in  gameObjectOldVersion.transform) go . gameObject . SetActive ( ! use ); 
        UpdateAbstractFormColor ( true ); 
        if (gameObjectYoungVersion  !=  null) foreach ( Transform go  in  gameObjectYoungVersion.transform) go . gameObject . SetActive ( ! use ); 
    }
    public Vector3 centerPointOfStem;
    public Vector3 centerPointOfStemOldVersion;
    	public int ageToStartHanging;
	    public bool currentlyHanging;
    public virtual  void  UpdateAppearanceForAge ( int  age )  {
        if ( currentlyShowingYoungVersion ) { 
            if ( age  >=  ageToGrowOld ) GrowOld (); else { 
                // Mathf.Lerp clamps t to 0..1. For example, with ageToGrowOld 3 and a growth
                // factor of 2, age 0 gives t = 1/3 and a size of 1.33 times modelScale, and age 1
                // gives 1.67 times modelScale.
                var  size  =  modelScale  *  Mathf . Lerp ( 1 , timesTheYoungVersionWillGrow , 1.0f * ( 1 + age )  /  ( 1.0f * ageToGrowOld )); 
                goalSize  =  new  Vector3 ( size , size , size ); 
            }
        }  else if ( ! currentlyHanging  &&  age  >=  ageToStartHanging) { 
            // Fires one of the four triggers hang0 to hang3, since the integer Random.Range
            // excludes 4. The currentlyHanging flag makes this happen only once.
            gameObjectOldVersion.GetComponent < Animator > (). SetTrigger ("hang" + Random . Range ( 0 , 4 )); 
            currentlyHanging  =  true ; 
        }
    }
    	public float timesTheYoungVersionWillGrow;
	    public float growingRate;
	    	public float animationSpeed;
	    public Vector3 goalSize;
    public GameObject[] fruits;
    public GameObject[] ovules;
    public Vector3[] fruitBasePositions;
    public Vector3[] ovuleBasePositions;
    public int[] indicesOfVisibleFruits;
    /// <summary>
    /// Scans only direct children of the old model and matches names by their first five
    /// characters. Fruits and ovules are stored in child order, and MoveFruitsToWavingOvules pairs
    /// them by that order.
    /// </summary>
    public virtual  void  RememberFruitInformation ()  {
        var  fruits  =  new  Array(); 
        var  ovules  =  new  Array(); 
        var  ovulePositions  =  new  Array(); 
        var  basePositions  =  new  Array(); 
        foreach ( Transform child  in  gameObjectOldVersion.transform) { 
            if (child . gameObject . name .Length > 4 && child . gameObject . name . Substring ( 0 , 5 ) == "Fruit") { 
                fruits.Push (child.Find ("Cube").gameObject); 
                // The scale of the last fruit found becomes the full-grown scale used for every
                // fruit.
                fruitGoalScale  =  child.Find ("Cube").localScale ; 
                basePositions . Push (child.Find ("Cube").position); 
            } else if (child . gameObject . name .Length > 4 && child . gameObject . name . Substring ( 0 , 5 ) == "Ovule") { 
                ovules.Push (child.gameObject); 
                ovulePositions . Push (GetRealTimeOvulePosition (child.gameObject.GetComponent < SkinnedMeshRenderer > ())); 
            }
        }
        this.fruits  =  (fruits.ToBuiltin(typeof(GameObject)) as GameObject[]); 
        fruitBasePositions  =  (basePositions.ToBuiltin(typeof(Vector3))as Vector3[]); 
        this.ovules  =  (ovules.ToBuiltin(typeof(GameObject))as GameObject[]); 
        ovuleBasePositions  =  (ovulePositions.ToBuiltin(typeof(Vector3))as Vector3[]); 
    }
    public virtual  void  AnimateFruitProgress ( int  fruitIndex  ,  float  progress )  {
        var count  =  0; 
        // Walks the fruits up to fruitIndex. An index past the end does nothing.
        foreach ( GameObject fruit  in  fruits) { 
            if (count  ==  fruitIndex) { 
                // A progress of 0 or less, or exactly 1, hides the fruit and stops it growing if
                // it was the one growing.
                if (progress  <=  0  ||  progress  ==  1) { 
                    fruit.SetActive ( false ); 
                    if (currentlyGrowingFruit  ==  fruit) { 
                        currentlyGrowingFruitProgress  =  0; 
                        currentlyGrowingFruit  =  null; 
                    }
                }  else { 
                    // Switching to another fruit restarts progress at 0, so only one fruit
                    // animates at a time.
                    if (currentlyGrowingFruit  !=  fruit) { 
                        currentlyGrowingFruitProgress  =  0; 
                        currentlyGrowingFruit  =  fruit; 
                    }
                    currentlyGrowingFruitGoal  =  progress ; 
                }
                break ; 
            }
            count  ++ ; 
        }
    }
    public virtual  void  SetFruitProgress ( GameObject  fruit  ,  float  progress )  {
        // The fruit is visible only while progress is strictly between 0 and 1.
        fruit.SetActive ( progress  >  0  &&  progress  <  1 ); 
        var fruitRenderer  =  fruit.GetComponent < SkinnedMeshRenderer > (); 
        // The blend shape fades as the fruit ripens. For example, a progress of 0.25 gives a
        // weight of 75.
        fruitRenderer.SetBlendShapeWeight (  0  , (1  -  progress) * 100 ); 
        // Scale reaches full size at half progress. For example, progress 0.25 gives half of
        // fruitGoalScale, and progress 0.5 or more gives all of it.
        var appearance  =  progress  *  2 ; 
        if ( appearance  >  1 ) appearance  =  1 ; 
        fruit.transform.localScale  =  new  Vector3 ( fruitGoalScale . x  *  appearance  ,  fruitGoalScale . y  *  appearance  ,  fruitGoalScale . z  *  appearance ); 
    }
    public virtual  void  MoveFruitsToWavingOvules ()  {
        SkinnedMeshRenderer  rendererWithOvule  =  null; 
        var  ovuleOffset  =  new  Vector3 (); 
        var count  =  0; 
        foreach ( GameObject fruit  in  fruits) { 
            if (fruit.activeSelf) { 
                // Fruit i is paired with ovule i, which assumes both lists came from
                // RememberFruitInformation in matching order.
                rendererWithOvule  =  ovules [ count ]. GetComponent < SkinnedMeshRenderer > (); 
                // The fruit moves by how far the ovule's first vertex has moved since it was
                // recorded.
                ovuleOffset  =  GetRealTimeOvulePosition (rendererWithOvule) - ovuleBasePositions [ count ]; 
                fruit.transform.position  =  fruitBasePositions [ count ] +ovuleOffset; 
            }
            count  ++ ; 
        }
    }
    public virtual  Vector3  GetRealTimeOvulePosition ( SkinnedMeshRenderer  renderer )  {
        var  mesh  =  new  Mesh(); 
        // BakeMesh captures the current animated pose of the skinned mesh. The temporary mesh is
        // destroyed right after one vertex is read, so a new mesh does not pile up on each call.
        renderer . BakeMesh ( mesh ); 
        var  vertex  =  mesh.vertices [0]; 
        UnityEngine.Object.Destroy (mesh); 
      return  vertex; 
    }
    	public GameObject currentlyGrowingFruit;
    public float currentlyGrowingFruitProgress;
    public float currentlyGrowingFruitGoal = 0;
    	public float fruitGrowSpeed = .3f;
	    public virtual  void  GrowOld ()  {
        GenericGrowOld (); 
        // Sets the speed that Start could not set while the old model was inactive.
        gameObjectOldVersion.GetComponent < Animator > (). SetFloat ( animationSpeedParameterNameHash , animationSpeed ); 
        centerPointOfStem  =  centerPointOfStemOldVersion ; 
    }
    	public Vector3 fruitGoalScale;
	    /// <summary>
	    /// Defaults set here: the young model grows old at age 3, starts hanging at age 9, and both
	    /// animator parameter names are hashed once for the later SetFloat calls.
	    /// </summary>
	    public PlantView (float modelScale)  {
        ageToStartHanging = 9; 
        timesTheYoungVersionWillGrow  =  2f; 
        growingRate  =  .5f; 
        fruitGrowSpeed  =  .3f; 
        namesOfSupportedChildren  =  new string[] { "Leaf" ,  "Ovule" ,  "Stamen" ,  "Stigma" ,  "Fruit" }; 
        animationSpeedParameterNameHash  =  Animator . StringToHash ("animationSpeed"); 
        cycleOffsetParameterNameHash  =  Animator . StringToHash ("cycleOffset"); 
        this.modelScale  =  modelScale ; 
        this.ageToGrowOld  =  3; 
    }
}
