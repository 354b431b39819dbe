/*
 * Tests PlantView by building a small plant definition, giving a fresh PlantView an importer
 * backed by a new AssetBundleController, calling Start and then checking the resulting child
 * objects, animator parameters, material colors and goal sizes. GetTests hands the runner nine
 * callables, each wrapping one test method. Every test gets its importer from CreateImporter,
 * which overwrites the shared assetBundleController field, and closes that controller's bundles
 * before reporting through Complete or AssertAndComplete with its own method found by reflection.
 * A test that needs a second importer must close the first controller's bundles before calling
 * CreateImporter again, since the field then points at the new controller.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using System.Reflection;

[System.Serializable()]
public class PlantViewTests : TestCollectionObject
{
    /// <summary>
    /// Holds the controller from the latest CreateImporter call; tests call CloseAllBundles on it
    /// before they report.
    /// </summary>
    public AssetBundleController assetBundleController = null;

    public PlantViewTests() : base()
    {
    }

    public override Boo.Lang.ICallable[] GetTests()
    {
        return new Boo.Lang.ICallable[] { new TestCallable(this.AGameObjectIsReusedWhenGiven), new TestCallable(this.GetMaterialForChildWithNameReturnsTheCorrectMaterial), new TestCallable(this.PlantIsAnimatedAtCreation), new TestCallable(this.SettingWindAnimationSpeedLeadsToCorrectAnimationSpeed), new TestCallable(this.SettingTheWindAnimationAlsoSetsItsCycleOffset), new TestCallable(this.PlantsReturnToTheirOriginalColorAfterAbstractMode), new TestCallable(this.AppearanceIsCorrectlyUpdatedForAge), new TestCallable(this.FruitsStayBelowAnimatedOvules), new TestCallable(this.SetBackBaseColorDoesNotCrash) };
    }

    /// <summary>
    /// Builds three stem parts, each with an ovule on its North side, and a fruit made of two
    /// releasable parts. A new definition is built on every call, so a test that changes it cannot
    /// affect another test.
    /// </summary>
    public virtual PlantDefinition CreateSimplePlantDefinition()
    {
        LeafDefinition basicLeaf = new LeafDefinition(0, "basicLeaf");
        OvuleDefinition basicOvule = new OvuleDefinition("BasicOvule");
        BranchPartDefinition stemPart1 = new BranchPartDefinition(15, new Vector2(0, 0), 0.8f);
        BranchPartDefinition stemPart2 = new BranchPartDefinition(15, new Vector2(0, 0), 0.7f);
        BranchPartDefinition stemPart3 = new BranchPartDefinition(15, new Vector2(0, 0), 0.7f);
        // The three stem parts share one OvuleDefinition instance, so a change made to it through
        // one part shows up on all three.
        stemPart1.children[BranchPartSide.North] = basicOvule;
        stemPart2.children[BranchPartSide.North] = basicOvule;
        stemPart3.children[BranchPartSide.North] = basicOvule;
        ReleasablePartDefinition fruitPart1 = new ReleasablePartDefinition(2);
        ReleasablePartDefinition fruitPart2 = new ReleasablePartDefinition(3);
        FruitDefinition fruit = new FruitDefinition(3);
        fruit.parts = new ReleasablePartDefinition[] { fruitPart1, fruitPart2 };
        fruit.size = 2;
        PlantDefinition plant = new PlantDefinition(5);
        plant.fruit = fruit;
        plant.stem = new BranchPartDefinition[] { stemPart1, stemPart2, stemPart3 };
        plant.rootDepth = 10;
        plant.rootCoverage = 10;
        return plant;
    }

    public virtual PlantDefinition CreatePlantDefinitionWithStamen()
    {
        // Starts from a fresh simple plant and replaces the first stem part's North ovule with a
        // stamen, so only the second and third parts still carry ovules.
        PlantDefinition plant = CreateSimplePlantDefinition();
        StamenDefinition basicStamen = new StamenDefinition("basicStamen");
        plant.stem[0].children[BranchPartSide.North] = basicStamen;
        return plant;
    }

    public virtual OrganismObjectFileImporter CreateImporter()
    {
        // Start runs before bodyPartBundles is read, and the controller is kept in the field so
        // the test can close its bundles afterwards.
        this.assetBundleController = new AssetBundleController();
        this.assetBundleController.Start();
        OrganismObjectFileImporter importer = new OrganismObjectFileImporter();
        importer.bodyPartBundles = this.assetBundleController.bodyPartBundles;
        return importer;
    }

    /// <summary>
    /// Iterating a Transform visits only its direct children, so fruits nested deeper are not
    /// counted; a child counts only if it is named exactly "Fruit" and its own active flag is set,
    /// regardless of its parents.
    /// </summary>
    public virtual int CountActiveFruitsForPlantview(PlantView view)
    {
        int count = 0;
        foreach (Transform child in view.gameObject.transform)
        {
            if (child.gameObject.name == "Fruit" && child.gameObject.activeSelf)
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Checks that a view handed an existing game object uses it as given, while a view with none
    /// builds its own.
    /// </summary>
    public virtual bool AGameObjectIsReusedWhenGiven()
    {
        PlantDefinition plant = this.CreateSimplePlantDefinition();
        GameObject gameObjectYoungVersion = new GameObject();
        PlantView firstView = new PlantView(1);
        firstView.gameObjectYoungVersion = gameObjectYoungVersion;
        // The same empty object is set as both the young and the old version, so whichever one
        // Start shows, it has no children and the count is 0.
        firstView.gameObjectOldVersion = gameObjectYoungVersion;
        firstView.organismObjectFileImporter = this.CreateImporter();
        firstView.Start(plant, Vector3.zero, 2, 1);
        this.AssertEquals(firstView.gameObject.transform.childCount, 0);
        // Closes the first controller's bundles now, because the next CreateImporter call replaces
        // the field and the first controller could no longer be reached.
        this.assetBundleController.CloseAllBundles();
        PlantView secondView = new PlantView(1);
        secondView.organismObjectFileImporter = this.CreateImporter();
        secondView.Start(plant, Vector3.zero, 2, 1);
        // With no object supplied, the view builds one whose root has three direct children.
        this.AssertEquals(secondView.gameObject.transform.childCount, 3);
        this.assetBundleController.CloseAllBundles();
        return this.Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool ChangingTheDistanceModeChangesTheShaderForParentAndChildren()
    {
        PlantDefinition plant = this.CreatePlantDefinitionWithStamen();
        PlantView view = new PlantView(1);
        view.organismObjectFileImporter = this.CreateImporter();
        view.Start(plant, Vector3.zero, 2, 1);
        view.GrowOld();
        SkinnedMeshRenderer parentMesh = view.gameObject.GetComponent<SkinnedMeshRenderer>();
        SkinnedMeshRenderer ovuleMesh = view.gameObject.transform.Find("Ovule").gameObject.GetComponent<SkinnedMeshRenderer>();
        SkinnedMeshRenderer stamenMesh = view.gameObject.transform.Find("Stamen").gameObject.GetComponent<SkinnedMeshRenderer>();
        Shader beforeParentShader = parentMesh.material.shader;
        Shader beforeOvulShader = ovuleMesh.material.shader;
        Shader beforeStamenShader = stamenMesh.material.shader;
        view.SetDistanceMode(true);
        Shader afterParentShader = parentMesh.material.shader;
        Shader afterOvulShader = ovuleMesh.material.shader;
        Shader afterStamenShader = stamenMesh.material.shader;
        view.SetDistanceMode(false);
        Shader backParentShader = parentMesh.material.shader;
        Shader backOvulShader = ovuleMesh.material.shader;
        Shader backStamenShader = stamenMesh.material.shader;
        Color ovuleColor = ovuleMesh.material.color;
        Color stamenColor = stamenMesh.material.color;
        PlantObjectBuilder planter = new PlantObjectBuilder(plant);
        this.AssertEquals(beforeParentShader.name, "Standard");
        this.AssertEquals(beforeOvulShader.name, "Standard");
        this.AssertEquals(beforeStamenShader.name, "Standard");
        this.AssertEquals(afterParentShader.name, "Toon/Basic");
        this.AssertEquals(afterOvulShader.name, "Toon/Basic");
        this.AssertEquals(afterStamenShader.name, "Toon/Basic");
        this.AssertEquals(backParentShader.name, "Standard");
        this.AssertEquals(backOvulShader.name, "Standard");
        this.AssertEquals(backStamenShader.name, "Standard");
        this.AssertSameColor(ovuleColor, planter.greenColor);
        this.AssertSameColor(stamenColor, planter.stamenColor);
        this.assetBundleController.CloseAllBundles();
        return this.Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// Grows the plant old, then compares the color of the material on the child named "Ovule" with
    /// the green color of a separate PlantObjectBuilder made from the same definition, using
    /// Color's == operator.
    /// </summary>
    public virtual bool GetMaterialForChildWithNameReturnsTheCorrectMaterial()
    {
        PlantDefinition plant = this.CreateSimplePlantDefinition();
        PlantView view = new PlantView(1);
        view.organismObjectFileImporter = this.CreateImporter();
        view.Start(plant, Vector3.zero, 2, 1);
        view.GrowOld();
        PlantObjectBuilder planter = new PlantObjectBuilder(plant);
        Material ovuleMaterial = view.GetMaterialForChildWithName("Ovule");
        Material stamenMaterial = view.GetMaterialForChildWithName("Stamen");
        this.assetBundleController.CloseAllBundles();
        return this.AssertAndComplete(ovuleMaterial.color == planter.greenColor, System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool PlantIsAnimatedAtCreation()
    {
        PlantDefinition plant = this.CreateSimplePlantDefinition();
        PlantView view = new PlantView(1);
        view.organismObjectFileImporter = this.CreateImporter();
        view.Start(plant, Vector3.zero, 2, 1);
        Animator animator = view.gameObject.GetComponent<Animator>();
        this.assetBundleController.CloseAllBundles();
        // Reads animator layer 0 right after Start, so the plant must already be in the
        // "NormalWaving" state without any frame having run.
        return this.AssertAndComplete(animator.GetCurrentAnimatorStateInfo(0).IsName("NormalWaving"), System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool SettingWindAnimationSpeedLeadsToCorrectAnimationSpeed()
    {
        PlantDefinition plant = this.CreateSimplePlantDefinition();
        PlantView view = new PlantView(1);
        view.organismObjectFileImporter = this.CreateImporter();
        view.Start(plant, Vector3.zero, 2, 1);
        Animator animator = view.gameObject.GetComponent<Animator>();
        view.SetWindAnimationSpeedAndCycleOffset(animator, 0.4f);
        float firstSpeed = animator.GetFloat("animationSpeed");
        view.SetWindAnimationSpeedAndCycleOffset(animator, 0.9f);
        float secondSpeed = animator.GetFloat("animationSpeed");
        this.assetBundleController.CloseAllBundles();
        // Uses exact float equality, so the test passes only if both values reach the
        // "animationSpeed" parameter unchanged.
        return this.AssertAndComplete(firstSpeed == 0.4f && secondSpeed == 0.9f, System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool SettingTheWindAnimationAlsoSetsItsCycleOffset()
    {
        PlantDefinition plant = this.CreateSimplePlantDefinition();
        PlantView view = new PlantView(1);
        view.organismObjectFileImporter = this.CreateImporter();
        view.Start(plant, Vector3.zero, 2, 1);
        // Replaces the view's random source with one that returns 0.3 for any range, which makes
        // "cycleOffset" predictable; the replacement is made after Start, so only later calls use
        // it.
        view.randomRangeFloat = new CallableDelegate((float from, float to) => { return 0.3f; });
        Animator animator = view.gameObject.GetComponent<Animator>();
        view.SetWindAnimationSpeedAndCycleOffset(animator, 0.4f);
        this.assetBundleController.CloseAllBundles();
        return this.AssertAndComplete(animator.GetFloat("cycleOffset") == 0.3f, System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool PlantsReturnToTheirOriginalColorAfterAbstractMode()
    {
        PlantDefinition plant = this.CreateSimplePlantDefinition();
        PlantView view = new PlantView(1);
        view.organismObjectFileImporter = this.CreateImporter();
        view.Start(plant, Vector3.zero, 2, 1);
        SkinnedMeshRenderer mesh = view.gameObject.GetComponent<SkinnedMeshRenderer>();
        // Color is a value type, so firstColor keeps the value from before abstract mode and is
        // unaffected by later changes to the material.
        Color firstColor = mesh.material.color;
        view.UseAbstractedForm(true);
        this.AssertNotEquals(firstColor, mesh.material.color);
        view.UseAbstractedForm(false);
        this.AssertEquals(firstColor, mesh.material.color);
        this.assetBundleController.CloseAllBundles();
        return this.Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// Expected values traced by the asserts: after Start the goal size is zero and the young
    /// version shows; age 0 gives 1.3, age 1 gives 1.7 and age 2 gives 2 on every axis; at age 5
    /// the old version shows; at age 9 the plant also hangs, and the goal size stays 2 from age 2
    /// on.
    /// </summary>
    public virtual bool AppearanceIsCorrectlyUpdatedForAge()
    {
        PlantDefinition plant = this.CreateSimplePlantDefinition();
        PlantView view = new PlantView(1);
        view.organismObjectFileImporter = this.CreateImporter();
        view.Start(plant, Vector3.zero, 2, 1);
        this.AssertEquals(view.currentlyShowingYoungVersion, true);
        this.AssertEquals(view.currentlyHanging, false);
        this.AssertSmallDistance(view.goalSize, new Vector3(0, 0, 0));
        view.UpdateAppearanceForAge(0);
        this.AssertEquals(view.currentlyShowingYoungVersion, true);
        this.AssertEquals(view.currentlyHanging, false);
        this.AssertSmallDistance(view.goalSize, new Vector3(1.3f, 1.3f, 1.3f));
        view.UpdateAppearanceForAge(1);
        this.AssertEquals(view.currentlyShowingYoungVersion, true);
        this.AssertEquals(view.currentlyHanging, false);
        this.AssertSmallDistance(view.goalSize, new Vector3(1.7f, 1.7f, 1.7f));
        view.UpdateAppearanceForAge(2);
        this.AssertEquals(view.currentlyShowingYoungVersion, true);
        this.AssertEquals(view.currentlyHanging, false);
        this.AssertSmallDistance(view.goalSize, new Vector3(2, 2, 2));
        view.UpdateAppearanceForAge(5);
        this.AssertEquals(view.currentlyShowingYoungVersion, false);
        this.AssertEquals(view.currentlyHanging, false);
        this.AssertSmallDistance(view.goalSize, new Vector3(2, 2, 2));
        view.UpdateAppearanceForAge(9);
        this.AssertEquals(view.currentlyShowingYoungVersion, false);
        this.AssertEquals(view.currentlyHanging, true);
        this.AssertSmallDistance(view.goalSize, new Vector3(2, 2, 2));
        this.assetBundleController.CloseAllBundles();
        return this.Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool FruitsStayBelowAnimatedOvules()
    {
        PlantDefinition plant = this.CreateSimplePlantDefinition();
        PlantView view = new PlantView(1);
        view.organismObjectFileImporter = this.CreateImporter();
        view.Start(plant, Vector3.zero, 2, 1);
        // Fruits and ovules are paired by index, so fruits[i] follows ovules[i].
        view.MoveFruitsToWavingOvules();
        this.AssertSmallDistance(view.fruits[0].transform.position, new Vector3(-4.8f, 8.1f, 0));
        this.AssertSmallDistance(view.fruits[1].transform.position, new Vector3(-2.7f, 22.6f, 0));
        this.AssertSmallDistance(view.fruits[2].transform.position, new Vector3(-2.7f, 37.5f, 0));
        view.ovules[0].transform.position = new Vector3(1, 2, 3);
        view.ovules[1].transform.position = new Vector3(10, 20, 30);
        view.ovules[2].transform.position = new Vector3(-50, -50, -50);
        view.MoveFruitsToWavingOvules();
        // Each expected position equals that fruit's first position minus the position given to
        // its ovule, for example (-4.8, 8.1, 0) - (1, 2, 3) = (-5.8, 6.1, -3) and (-2.7, 37.5, 0)
        // - (-50, -50, -50) = (47.3, 87.5, 50).
        this.AssertSmallDistance(view.fruits[0].transform.position, new Vector3(-5.8f, 6.1f, -3));
        this.AssertSmallDistance(view.fruits[1].transform.position, new Vector3(-12.7f, 2.6f, -30));
        this.AssertSmallDistance(view.fruits[2].transform.position, new Vector3(47.3f, 87.5f, 50));
        this.assetBundleController.CloseAllBundles();
        return this.Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool SetBackBaseColorDoesNotCrash()
    {
        PlantDefinition plant = this.CreateSimplePlantDefinition();
        PlantView view = new PlantView(1);
        view.organismObjectFileImporter = this.CreateImporter();
        view.Start(plant, Vector3.zero, 2, 1);
        // GrowOld runs before SetBackBaseColor, so the call works on the old version of the plant.
        view.GrowOld();
        view.SetBackBaseColor();
        // Passing only needs SetBackBaseColor to return without throwing and the second child
        // detail material to be non-null afterwards.
        this.AssertNotEquals(view.detailMaterialOfChildren[1], null);
        this.assetBundleController.CloseAllBundles();
        return this.Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }
}
