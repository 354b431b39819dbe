/*
 * Unit tests for the plant mesh and plant object builders. Each test makes a plant definition with
 * the factory helpers and gets a builder from CreatePlantMeshBuilder or CreatePlantObjectBuilder;
 * both replace the shared assetBundleController field with a fresh, started controller whose
 * body-part bundles go to the builder's importer. The test then runs the builder or one of its
 * static helpers, closes the bundles, and reports through AssertAndComplete or Complete, which it
 * inherits from TestCollectionObject. GetTests wraps each listed method in a callable so the
 * collection can be run as a list.
 */
using UnityScript.Lang;
using System;
using System.Linq;
using Mathf = UnityEngine.Mathf;
using Type = System.Type;
using Array = UnityScript.Lang.Array;
using System.Reflection;
using UnityEngine;
using Boo.Lang.Runtime;

/// <summary>
/// Test collection whose list of tests comes from GetTests; the helpers below share the controller
/// field, so tests must not overlap in time.
/// </summary>
[System.Serializable]
public class PlantObjectBuilderTests : TestCollectionObject
{
	/// <summary>
	/// Overwritten by every builder helper call, so it always refers to the controller of the most
	/// recent builder; each test closes its bundles through this field before returning.
	/// </summary>
	public AssetBundleController assetBundleController;

    public PlantObjectBuilderTests()
    {
    }

    /// <summary>
    /// Adapts a bool-returning test method to the ICallable interface that GetTests must return.
    /// </summary>
    private class TestCallable : Boo.Lang.ICallable
    {
        private readonly Func<bool> test;

        public TestCallable(Func<bool> test)
        {
            this.test = test;
        }

        /// <summary>
        /// The arguments are ignored; the test's bool result is boxed and returned as the call
        /// result.
        /// </summary>
        public object Call(object[] args)
        {
            return test();
        }
    }

    /// <summary>
    /// Builds a new array on every call, wrapping each listed test method bound to this instance.
    /// </summary>
    public override Boo.Lang.ICallable[] GetTests()
    {
        return new Boo.Lang.ICallable[]
        {
            new TestCallable(this.APlantWithThreeBranchPartsLeadsToAMeshWithSixteenVertices),
            new TestCallable(this.APlantWithTwoLeafsLeadsToTwoLeafSubmeshes),
            new TestCallable(this.TheNumberOfSubMeshesRelatesToTheNumberOfChildObjects),
            new TestCallable(this.AddingABranchLeadsToFourExtraVertices),
            new TestCallable(this.BodyPartsGrowingToOppositeSidesHaveOppositeNormalsOnOneAxis),
            new TestCallable(this.PlantsWithHigherStemPartsGrowLarger),
            new TestCallable(this.AFruitIsCreatedForEachOvule),
            new TestCallable(this.TheGrowingDirectionOfASubbranchInfluencesTheDisplacementAxes),
            new TestCallable(this.WhenAddingABodyPartToAFaceItsStickyPartAligns),
            new TestCallable(this.WhenAddingABodyPartWithALargerScaleToAFaceItsVerticesAreFurtherApart),
            new TestCallable(this.WhenAddingABodyPartToAFaceItIsMovedToThatFace),
            new TestCallable(this.FruitWithThreePartsLeadsToSixteenVertices),
            new TestCallable(this.CreatingGameObjectsForRootsLeadsToOneMainGameObjectWithMultipleChildren),
            new TestCallable(this.ApplyingAMovingMeshChangeMakesIndicesMove),
            new TestCallable(this.ApplyingAScalingMeshChangeMakesIndicesMoveAwayFromEachOther),
            new TestCallable(this.CalculatingTheBodyPartSpawnPositionReturnsTheExpectedValue),
            new TestCallable(this.KeepingTheUpsideOfABodyPartUpLeadsToTheCorrectVertexPositions),
            new TestCallable(this.BuildingAPlantLeadsToTheCorrectConnecationAreas),
            new TestCallable(this.BuildingAPlantLeadsToTheCorrectBodyPartLocations),
            new TestCallable(this.TheHighestPositionOfTheStemIsTheCorrectLocation),
            new TestCallable(this.TheFacesAtTheEndOfBranchesAreCorrectlyCalculated),
            new TestCallable(this.TheBranchLocationsAreCorrectlySaved),
            new TestCallable(this.MaterialGeneratedForBodyPartsHasTheCorrectColor),
            new TestCallable(this.IncludingBonesAddsTwoBones),
            new TestCallable(this.IncludingBonesAddsBoneWeightsToMeshAndSubmeshes),
            new TestCallable(this.CollectMeshesFromChildrenWithNamesReturnTheCorrectAmountOfMeshes)
        };
    }

    /// <summary>
    /// Strict bounds: 0.05 and -0.099 pass, but exactly 0.1 or -0.1 fail. Tests pass the difference
    /// between a measured bone weight and its expected value, giving a tolerance of just under 0.1
    /// either way.
    /// </summary>
    public virtual bool AroundZero(float value)
    {
        return -0.1f < value && (value < 0.1f);
    }

    /// <summary>
    /// Three stem parts of height 15 with no growth offset, so the stem should end 45 units up (the
    /// highest-position test asserts exactly that). Thickness values 0.8, 0.7, 0.7 show up later as
    /// the ±0.8 vertex offsets in the growth test.
    /// </summary>
    public virtual PlantDefinition CreatePlantDefinitionWithThreeBranchParts()
    {
        BranchPartDefinition branchPart1 = new BranchPartDefinition(
            15,
            new Vector2(0, 0),
            0.8f
        );
        BranchPartDefinition branchPart2 = new BranchPartDefinition(
            15,
            new Vector2(0, 0),
            0.7f
        );
        BranchPartDefinition branchPart3 = new BranchPartDefinition(
            15,
            new Vector2(0, 0),
            0.7f
        );
        PlantDefinition plant = new PlantDefinition(5);
        plant.stem = new BranchPartDefinition[]{
            branchPart1,
            branchPart2,
            branchPart3
        };
        return plant;
    }

    /// <summary>
    /// Four-part branch with non-zero growth offsets and thickness falling from 0.9 to 0.4; it
    /// carries no children of its own, so any leaves on it must be added by the caller.
    /// </summary>
    public virtual BranchDefinition CreateABasicBranch()
    {
        BranchPartDefinition branch1 = new BranchPartDefinition(
            3,
            new Vector2(3,0),
            0.9f
        );
        BranchPartDefinition branch2 = new BranchPartDefinition(
            6,
            new Vector2(8, 3),
            0.7f
        );
        BranchPartDefinition branch3 = new BranchPartDefinition(
            6,
            new Vector2(4, -2),
            0.6f
        );
        BranchPartDefinition branch4 = new BranchPartDefinition(
            6,
            new Vector2(4, -2),
            0.4f
        );
        BranchDefinition branch = new BranchDefinition();
        // The parts field takes a list, so the array literal is converted with LINQ ToList.
        branch.parts = new BranchPartDefinition[]{
            branch1, branch2, branch3, branch4
        }.ToList();
        return branch;
    }

    /// <summary>
    /// Seven stem parts of height 15 with thickness falling from 4 to 0.85 and growth offsets in
    /// different directions, plus bark and roots. It is the richest fixture and is used by the
    /// end-face, branch-location, bone-weight and mesh-collection tests.
    /// </summary>
    public virtual PlantDefinition CreatePlantWithBranchesAndLeafs()
    {
        BranchDefinition branch = CreateABasicBranch();
        LeafDefinition leaf = new LeafDefinition(
            0,
            "BasicLeaf"
        );
        // Shape parameters are keyed by name; width 0.3 and length 0 are the only ones set here.
        leaf.shapeParameters["width"] = 0.3f;
        leaf.shapeParameters["length"]  = 0;
        leaf.scale = 3;

        BranchPartDefinition branchPart1 = new BranchPartDefinition(
                15,
                new Vector2(0, 0),
                4
            );
        BranchPartDefinition branchPart2 = new BranchPartDefinition(
                15,
                new Vector2(3, 2),
                3.2f
            );
        BranchPartDefinition branchPart3 = new BranchPartDefinition(
                15,
                new Vector2(-1, 0),
                2.05f
            );
        BranchPartDefinition branchPart4 = new BranchPartDefinition(
                15,
                new Vector2(0,-4),
                1.65f
            );
        BranchPartDefinition branchPart5 = new BranchPartDefinition(
                15,
                new Vector2(1,0),
                1.32f
            );
        BranchPartDefinition branchPart6 = new BranchPartDefinition(
                15,
                new Vector2(1,3),
                1.05f
            );
        BranchPartDefinition branchPart7 = new BranchPartDefinition(
                15,
                new Vector2(3,-1),
                0.85f
            );

        // One leaf instance and one branch instance are each attached to several sides, so
        // changing either object later changes every place it hangs. The leaves sit on parts 2, 4,
        // 6 and 7, four in total, and the branch on parts 2 and 4 (stem indices 1 and 3).
        branchPart2.children[BranchPartSide.East] = leaf;
        branchPart2.children[BranchPartSide.North] = branch;
        branchPart4.children[BranchPartSide.East] = branch;
        branchPart4.children[BranchPartSide.North] = leaf;
        branchPart6.children[BranchPartSide.West] = leaf;
        branchPart7.children[BranchPartSide.North] = leaf;
        PlantDefinition plant = new PlantDefinition(5);
        plant.stem = new BranchPartDefinition[]{
                branchPart1,
                branchPart2,
                branchPart3,
                branchPart4,
                branchPart5,
                branchPart6,
                branchPart7
            };
        plant.bark = true;
        plant.rootDepth = 10;
        plant.rootCoverage = 10;
        return plant;
    }

    /// <summary>
    /// Reuses the three-part stem and adds a one-part fruit. The fruit exists on the definition
    /// only; no ovules are attached, so tests that need fruit objects add ovules themselves.
    /// </summary>
    public virtual PlantDefinition CreatePlantWithSimpleFruit()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        ReleasablePartDefinition part = new ReleasablePartDefinition(10);
        FruitDefinition fruit = new FruitDefinition(10);
        fruit.parts = new ReleasablePartDefinition[]{
            part
        };
        plant.fruit = fruit;
        return plant;
    }

    /// <summary>
    /// The second argument lists body-part types whose meshes the builder keeps separately; tests
    /// that later read subMeshes or locationsOfBodyParts keyed by LeafDefinition pass that type
    /// here. The third argument is left empty, unlike the pappus test, which fills it.
    /// </summary>
    public virtual PlantMeshBuilder CreatePlantMeshBuilder(PlantDefinition plant, Array availableBodyParts)
    {
        assetBundleController = new AssetBundleController();
        // Start runs before bodyPartBundles is read on the next line, so the importer receives the
        // bundle collection as it stands after Start.
        assetBundleController.Start();
        var builder = new PlantMeshBuilder(plant, availableBodyParts, new Array());
        builder.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
        return builder;
    }
    /// <summary>
    /// Same bundle wiring as the mesh-builder helper, but through the object builder's own
    /// plantMeshBuilder, so the mesh builder used inside the object builder is the one that gets
    /// the bundles.
    /// </summary>
    public virtual PlantObjectBuilder CreatePlantObjectBuilder(PlantDefinition plant)
    {
        assetBundleController = new AssetBundleController();
        assetBundleController.Start();
        var builder = new PlantObjectBuilder(plant);
        builder.plantMeshBuilder.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
        return builder;
    }

    /// <summary>
    /// Baseline vertex count for the three-part stem; the branch test below relies on this count
    /// plus four.
    /// </summary>
    public virtual bool APlantWithThreeBranchPartsLeadsToAMeshWithSixteenVertices()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new Array());
        builder.Run(false);
        // Bundles are closed before the result is asserted, so they are released whichever way the
        // assertion goes.
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(builder.baseMesh.vertices.Length == 16, MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// The same leaf instance is attached North and South on the first stem part, and two leaf
    /// submeshes are expected, one for each attachment rather than one for each leaf object.
    /// </summary>
    public virtual bool APlantWithTwoLeafsLeadsToTwoLeafSubmeshes()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        BranchPartDefinition part = plant.stem[0];
        LeafDefinition leaf = new LeafDefinition(
            0,
            "basicLeaf"
        );
        part.children[BranchPartSide.North] = leaf;
        part.children[BranchPartSide.South] = leaf;
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        builder.Run(false);
        // Submeshes are stored per body-part type in an untyped container; the leaf entry exists
        // because LeafDefinition was passed to the helper.
        var leafSubMeshes = builder.subMeshes[typeof(LeafDefinition)] as Array;
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(leafSubMeshes.length == 2, MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Three leaves on one stem part; the plant object is expected to have four children, so
    /// besides one child per leaf there is one more.
    /// </summary>
    public virtual bool TheNumberOfSubMeshesRelatesToTheNumberOfChildObjects()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        BranchPartDefinition part = plant.stem[0];
        LeafDefinition leaf = new LeafDefinition(
            0,
            "basicLeaf"
        );
        part.children[BranchPartSide.North] = leaf;
        part.children[BranchPartSide.South] = leaf;
        part.children[BranchPartSide.East] = leaf; 
        var builder = CreatePlantObjectBuilder(plant);
        // The object builder's Run takes three flags; this test sets only the first, and the bones
        // tests vary the second.
        var plantObject = builder.Run(true, false, false);
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(plantObject.transform.childCount == 4, MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Two separately built three-part plants, so changing plant2 cannot affect plant1. The only
    /// difference is one single-part branch on plant2's first stem part.
    /// </summary>
    public virtual bool AddingABranchLeadsToFourExtraVertices()
    {
        PlantDefinition plant1 = CreatePlantDefinitionWithThreeBranchParts();
        PlantDefinition plant2 = CreatePlantDefinitionWithThreeBranchParts();
        BranchDefinition branch = new BranchDefinition();
        BranchPartDefinition branchPart = new BranchPartDefinition(
            15,
            new Vector2(0, 0),
            1
        );
        branch.parts = new BranchPartDefinition[]{branchPart}.ToList();
        BranchPartDefinition part = plant2.stem[0];
        part.children[BranchPartSide.North] = branch;
        var builder = CreatePlantMeshBuilder(plant1, new Array());
        builder.Run(false);
        QuadMesh mesh1 = builder.baseMesh;
        assetBundleController.CloseAllBundles();
        builder = CreatePlantMeshBuilder(plant2, new Array());
        builder.Run(false);
        QuadMesh mesh2 = builder.baseMesh;
        assetBundleController.CloseAllBundles();
        // With the baseline of 16, the test expects the second mesh to have 20 vertices.
        return AssertAndComplete(mesh1.vertices.Length == mesh2.vertices.Length - 4, MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// North and South are opposite sides, so their leaves should face opposite ways. Only the x
    /// component of the first face's normal is compared.
    /// </summary>
    public virtual bool BodyPartsGrowingToOppositeSidesHaveOppositeNormalsOnOneAxis()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        BranchPartDefinition part = plant.stem[0];
        LeafDefinition leaf = new LeafDefinition(
            0,
            "basicLeaf"
        );
        part.children[BranchPartSide.North] = leaf;
        part.children[BranchPartSide.South] = leaf;
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        builder.Run(false);
        var leafSubMeshes = builder.subMeshes[typeof(LeafDefinition)] as Array;
        var leafMesh1 = leafSubMeshes[0] as QuadMesh;
        var leafMesh2 = leafSubMeshes[1] as QuadMesh;
        float normal1 = leafMesh1.faces[0].CalculateNormal().x;
        float normal2 = leafMesh2.faces[0].CalculateNormal().x;
        assetBundleController.CloseAllBundles();
        // Both values are rounded to two decimals before Mathf.Approximately, so normals such as
        // 0.707 and -0.7071 count as opposite (both round to ±0.71).
        return AssertAndComplete(UnityEngine.Mathf.Approximately(RoundTwoDecimals(normal1), RoundTwoDecimals(-normal2)), MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// One builder is run three times; changes to the plant definition between runs are expected to
    /// show up, so the builder must read the same PlantDefinition object on every Run.
    /// </summary>
    public virtual bool PlantsWithHigherStemPartsGrowLarger()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new Array());
        builder.Run(false);
        QuadMesh mesh1 = builder.baseMesh;
        // Vertices 4 and 5 form the top ring of the first stem part: y 15 matches the part height,
        // and ±0.8 on x and z matches its thickness of 0.8.
        AssertSmallDistance(mesh1.vertices[4].position, new Vector3(-0.8f, 15f, -0.8f));
        AssertSmallDistance(mesh1.vertices[5].position, new Vector3(-0.8f, 15f, 0.8f));
        BranchPartDefinition part = plant.stem[0];
        //Give the part a height of 100
        part.height = 100;
        // After the height is raised to 100, only y is expected to change (to 100); the ±0.8
        // thickness offsets stay the same.
        builder.Run(false);
        QuadMesh mesh2 = builder.baseMesh;
        AssertSmallDistance(mesh2.vertices[4].position, new Vector3(-0.8f, 100f, -0.8f));
        AssertSmallDistance(mesh2.vertices[5].position, new Vector3(-0.8f, 100f, 0.8f));
        // Running with the flag set is expected to give half the height (50) and offsets of 0.3
        // instead of 0.8 from the same definition.
        builder.Run(true);
        QuadMesh mesh3 = builder.baseMesh;
        AssertSmallDistance(mesh3.vertices[4].position, new Vector3(-0.3f, 50f, -0.3f));
        AssertSmallDistance(mesh3.vertices[5].position, new Vector3(-0.3f, 50f, 0.3f));
        assetBundleController.CloseAllBundles();
        return Complete(MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Four ovules on the four sides of the first stem part are expected to give exactly four fruit
    /// objects, each with a child named Cube holding a skinned mesh.
    /// </summary>
    public virtual bool AFruitIsCreatedForEachOvule()
    {
        PlantDefinition plant = CreatePlantWithSimpleFruit();
        BranchPartDefinition part = plant.stem[0];
        OvuleDefinition ovule = new OvuleDefinition("basicOvule");
        // The same ovule instance is reused on all four sides.
        part.children[BranchPartSide.North] = ovule;
        part.children[BranchPartSide.South] = ovule;
        part.children[BranchPartSide.West] = ovule;
        part.children[BranchPartSide.East] = ovule;
        var builder = CreatePlantObjectBuilder(plant);
        builder.Run(true, false, false);
        // Each fruit object must have a child named Cube with a SkinnedMeshRenderer, or the
        // lookups below fail before any assertion.
        var fruitGameObject1 = builder.fruitGameObjects[0] as GameObject;
        var body1 = fruitGameObject1.transform.Find("Cube").gameObject.GetComponent<SkinnedMeshRenderer>();
        var mesh1 = body1.sharedMesh;
        var fruitGameObject2 = builder.fruitGameObjects[1] as GameObject;
        var body2 = fruitGameObject2.transform.Find("Cube").gameObject.GetComponent<SkinnedMeshRenderer>();
        var mesh2 = body2.sharedMesh;
        var fruitMeshFace1Center = mesh1.vertices[0];
        var fruitMeshFace2Center = mesh2.vertices[1];
        // AssertEquals and AssertSmallDistance record their checks; Complete at the end reports
        // the test.
        AssertEquals(builder.fruitGameObjects.Count, 4);
        AssertSmallDistance(fruitMeshFace1Center, new Vector3(0.2f, 0f, -8.4f));
        AssertSmallDistance(fruitMeshFace2Center, new Vector3(-1.2f, 0f, -8f));
        assetBundleController.CloseAllBundles();
        return Complete(MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// A single part with a large growth offset of (100, 100) is attached East on one plant and
    /// North on another. The results should differ only in how that offset is laid onto the world
    /// axes.
    /// </summary>
    public virtual bool TheGrowingDirectionOfASubbranchInfluencesTheDisplacementAxes()
    {
        BranchPartDefinition branchPart = new BranchPartDefinition(
            3,
            new Vector2(100, 100),
            0.9f
        );
        BranchDefinition branch = new BranchDefinition();
        branch.parts = new BranchPartDefinition[]{
            branchPart
        }.ToList();
        PlantDefinition plant1 = CreatePlantDefinitionWithThreeBranchParts();
        BranchPartDefinition part = plant1.stem[0];
        // The same branch object goes to both plants; each plant is built in a separate builder,
        // so the shared definition only matters if a builder changes it.
        part.children[BranchPartSide.East] = branch;
        PlantDefinition plant2 = CreatePlantDefinitionWithThreeBranchParts();
        BranchPartDefinition part2 = plant2.stem[0];
        part2.children[BranchPartSide.North] = branch;
        PlantMeshBuilder builder1 = CreatePlantMeshBuilder(plant1, new Array());
        builder1.Run(false);
        QuadMesh mesh1 = builder1.baseMesh;
        Vector3 branch1V1 = mesh1.vertices[8].position;
        Vector3 branch1V2 = mesh1.vertices[9].position;
        assetBundleController.CloseAllBundles();

        PlantMeshBuilder builder2 = CreatePlantMeshBuilder(plant2, new Array());
        builder2.Run(false);
        QuadMesh mesh2 = builder2.baseMesh;
        Vector3 branch2V1 = mesh2.vertices[8].position;
        Vector3 branch2V2 = mesh2.vertices[9].position;
        assetBundleController.CloseAllBundles();

        // The East branch puts the 100 offset on x, (100.8, 107.5, 6), and the North branch puts
        // it on z, (-6, 107.5, 100.8). The point turns a quarter about y: x goes to z and z goes
        // to -x, while y stays 107.5.
        return AssertAndComplete(UnityEngine.Vector3.Distance(branch1V1, new Vector3(100.8f, 107.5f, 6f)) < 0.1f &&
                UnityEngine.Vector3.Distance(branch1V2, new Vector3(100.8f, 109.1f, 5.6f)) < 0.1f &&
                UnityEngine.Vector3.Distance(branch2V1, new Vector3(-6f, 107.5f, 100.8f)) < 0.1f &&
                UnityEngine.Vector3.Distance(branch2V2, new Vector3(-5.6f, 109.1f, 100.8f)) < 0.1f,
            MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// The plant definition only serves to construct the builder; the leaf is added directly to the
    /// first face of a separate plane of size 10, not to the plant.
    /// </summary>
    public virtual bool WhenAddingABodyPartToAFaceItsStickyPartAligns() 
    {
        PlantDefinition plant = CreatePlantWithSimpleFruit();
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        LeafDefinition leaf = new LeafDefinition(
            0,
            "BasicLeaf"
        );
        QuadMesh plane = QuadMesh.CreatePlane(10);
        QuadMeshFace face = plane.faces[0];
        // The third argument is false here; the upside test below compares it with true.
        builder.AddBodyPartToFace(leaf, face, false, 0);
        var leafMeshes = (QuadMesh[])RuntimeServices.Coerce(builder.subMeshes[typeof(LeafDefinition)], typeof(QuadMesh[]));
        QuadMesh leafMesh = leafMeshes[0];
        // Face 3 of the leaf mesh is expected to face straight down while the plane face faces up,
        // which is how the leaf's attaching face is tested against the target face.
        QuadMeshFace leafFace = leafMesh.faces[3];
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(
            face.CalculateNormal() == new Vector3(0, 1, 0) &&
            leafFace.CalculateNormal() == new Vector3(0, -1, 0),
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// Two leaves are added to the same face, the second after the leaf scale is raised to 100;
    /// their first two vertices are compared.
    /// </summary>
    public virtual bool WhenAddingABodyPartWithALargerScaleToAFaceItsVerticesAreFurtherApart()
    {
        PlantDefinition plant = CreatePlantWithSimpleFruit();
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        LeafDefinition leaf = new LeafDefinition(
            0,
            "BasicLeaf"
        );
        QuadMesh plane = QuadMesh.CreatePlane(10);
        QuadMeshFace face = plane.faces[0];
        builder.AddBodyPartToFace(leaf, face, false, 0);
        var leafMeshes = (QuadMesh[])RuntimeServices.Coerce(builder.subMeshes[typeof(LeafDefinition)], typeof(QuadMesh[]));
        QuadMesh mesh1 = leafMeshes[0];
        leaf.scale = 100;
        // The second call appends a new submesh instead of replacing the first, so the scaled leaf
        // is read from index 1 and mesh1 keeps the earlier shape.
        builder.AddBodyPartToFace(leaf, face, false, 0);
        leafMeshes = (QuadMesh[])RuntimeServices.Coerce(builder.subMeshes[typeof(LeafDefinition)], typeof(QuadMesh[]));
        QuadMesh mesh2 = leafMeshes[1];
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(
            UnityEngine.Vector3.Distance(mesh1.vertices[0].position , new Vector3(-0.1f, 0.4f, 0.1f)) < 0.1f &&
            UnityEngine.Vector3.Distance(mesh1.vertices[1].position , new Vector3(-0.2f, -0.3f, 0.1f)) < 0.1f &&
            UnityEngine.Vector3.Distance(mesh2.vertices[0].position , new Vector3(-12.5f, 40f, 12.6f)) < 0.1f &&
            UnityEngine.Vector3.Distance(mesh2.vertices[1].position , new Vector3(-16.6f, -29.2f, 12.6f)) < 0.1f,
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// The plane face is moved by (100, 100, 100) before the leaf is attached.
    /// </summary>
    public virtual bool WhenAddingABodyPartToAFaceItIsMovedToThatFace()
    {
        PlantDefinition plant = CreatePlantWithSimpleFruit();
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        LeafDefinition leaf = new LeafDefinition(
            0,
            "BasicLeaf"
        );
        QuadMesh plane = QuadMesh.CreatePlane(10);
        QuadMeshFace face = plane.faces[0];
        face.Move(new Vector3(100, 100, 100));
        builder.AddBodyPartToFace(leaf, face, false, 0);
        var leafMeshes = (QuadMesh[])RuntimeServices.Coerce(builder.subMeshes[typeof(LeafDefinition)], typeof(QuadMesh[]));
        QuadMesh leafMesh = leafMeshes[0];
        assetBundleController.CloseAllBundles();
        // The expected positions are the unmoved-face positions from the scale test plus 100 on
        // each axis: (-0.1, 0.4, 0.1) becomes (99.9, 100.4, 100.1), and (-0.2, -0.3, 0.1) becomes
        // (99.8, 99.7, 100.1).
        return AssertAndComplete(
            UnityEngine.Vector3.Distance(leafMesh.vertices[0].position,  new Vector3(99.9f, 100.4f, 100.1f)) < 0.1f &&
            UnityEngine.Vector3.Distance(leafMesh.vertices[1].position,  new Vector3(99.8f, 99.7f, 100.1f)) < 0.1f,
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// The fruit mesh is built directly with ConstructFruitMesh, without running the whole plant.
    /// </summary>
    public virtual bool FruitWithThreePartsLeadsToSixteenVertices()
    {
        PlantDefinition plant = CreatePlantWithSimpleFruit();
        FruitDefinition fruit = plant.fruit;
        ReleasablePartDefinition part = fruit.parts[0];
        // The same part instance fills all three slots, so the expected 16 vertices depend only on
        // the number of parts.
        fruit.parts = new ReleasablePartDefinition[]{
            part,
            part,
            part
        };
        PlantMeshBuilder meshBuilder = CreatePlantMeshBuilder(plant, new Array());
        var fruitMesh = meshBuilder.ConstructFruitMesh();
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(fruitMesh.vertices.Length == 16, MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Builds the fruit mesh twice from one builder, changing the part's diameter in between, and
    /// compares the first two vertices with exact Vector3 equality.
    /// </summary>
    public virtual bool FruitPartsWithALargerDiameterHaveVerticesThatAreFurtherApart()
    {
        PlantDefinition plant = CreatePlantWithSimpleFruit();
        FruitDefinition fruit = plant.fruit;
        ReleasablePartDefinition part = fruit.parts[0];
        PlantMeshBuilder meshBuilder = CreatePlantMeshBuilder(plant, new Array());
        var fruitMesh1 = meshBuilder.ConstructFruitMesh();
        // Changing the part after the first build only affects the second mesh; the expected x and
        // z values go from ±10 to ±100 while y stays -5.
        part.diameter = 100;
        var fruitMesh2 = meshBuilder.ConstructFruitMesh();
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(fruitMesh1.vertices[0].position == new Vector3(-10f, -5f, -10f) &&
                                    fruitMesh1.vertices[1].position == new Vector3(10f, -5f, -10f) &&
                                    fruitMesh2.vertices[0].position == new Vector3(-100f, -5f, -100f) &&
                                    fruitMesh2.vertices[1].position == new Vector3(100f, -5f, -100f), 
                                MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Two pappi on opposite sides of the only fruit part are expected to give two pappus
    /// submeshes.
    /// </summary>
    public virtual bool AFruitWithTwoPappiLeadsToTwoPappusMeshes()
    {
        PappusDefinition pappus = new PappusDefinition("basicPappus");
        PlantDefinition plant = CreatePlantWithSimpleFruit();
        FruitDefinition fruit = plant.fruit;
        ReleasablePartDefinition fruitPart = fruit.parts[0];
        fruitPart.children[ReleasablePartSide.North] = pappus;
        fruitPart.children[ReleasablePartSide.South] = pappus;
        //Must create a builder that can add subMeshes of PappusDefinitions
        PlantMeshBuilder meshBuilder = new PlantMeshBuilder(plant, new Array(), new System.Type[] {typeof(PappusDefinition)});
        meshBuilder.ConstructFruitMesh();
        // The pappus entry can be read because PappusDefinition was passed as the third
        // constructor argument above.
        var pappusMeshes = (QuadMesh[])RuntimeServices.Coerce(meshBuilder.subMeshes[typeof(PappusDefinition)], typeof(QuadMesh[]));
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(pappusMeshes.Length == 2, MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Roots are turned on with non-zero coverage and depth, so the plant object is expected to
    /// hold a Root child.
    /// </summary>
    public virtual bool CreatingGameObjectsForRootsLeadsToOneMainGameObjectWithMultipleChildren()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        plant.rootCoverage = 10;
        plant.rootDepth = 10;
        var builder = CreatePlantObjectBuilder(plant);
        var plantObject = builder.Run(true, false, false);
        var rootsCount = 0;
        GameObject rootsGameObject = null;
        // Counts children named Root, so a second root object would be caught as well as a missing
        // one; the object is kept so its own children can be counted.
        foreach(Transform childTransform in plantObject.transform)
        {
            if(childTransform.gameObject.name == "Root")
            {
                rootsCount += 1;
                rootsGameObject = childTransform.gameObject;
            }
        }
        assetBundleController.CloseAllBundles();
        // More than two children under the single root object is enough; the exact count is not
        // fixed.
        return AssertAndComplete(rootsCount == 1 && rootsGameObject.transform.childCount > 2, 
                                MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// ApplyMeshChangeToQuadMesh is static and changes the plane it is given. Only vertices 0 and 1
    /// are listed, so all other vertices should keep their positions.
    /// </summary>
    public virtual bool ApplyingAMovingMeshChangeMakesIndicesMove()
    {
        QuadMesh plane = QuadMesh.CreatePlane(10);
        MeshChange meshChange = new MeshChange();
        meshChange.changeType = MeshChangeType.Move;
        meshChange.indicesOfVerticesAffected = new int[]{0,1};
        meshChange.changeVector = new Vector3(0, 100, 0);
        PlantObjectBuilder.ApplyMeshChangeToQuadMesh(meshChange, plane);
        // The expected positions are the change vector added to the plane's corners, so vertices 0
        // and 1 must start at (-10, 0, -10) and (10, 0, -10). Unity's Vector3 == allows a tiny
        // tolerance, so float rounding passes.
        return AssertAndComplete(
            plane.vertices[0].position == new Vector3(-10, 100, -10) &&
            plane.vertices[1].position == new Vector3(10, 100, -10),
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// Same plane and vertices as the move test, but with a Scale change of (2, 1, 2).
    /// </summary>
    public virtual bool ApplyingAScalingMeshChangeMakesIndicesMoveAwayFromEachOther()
    {
        QuadMesh plane = QuadMesh.CreatePlane(10);
        MeshChange meshChange = new MeshChange();
        meshChange.changeType = MeshChangeType.Scale;
        meshChange.indicesOfVerticesAffected = new int[]{0,1};
        meshChange.changeVector = new Vector3(2, 1, 2);
        PlantObjectBuilder.ApplyMeshChangeToQuadMesh(meshChange, plane);
        // The expected results are (-30, 0, -30) and (40, 0, -20); y is unchanged because the y
        // scale factor is 1 and the plane lies at y 0.
        return AssertAndComplete(
            plane.vertices[0].position == new Vector3(-30, 0, -30) &&
            plane.vertices[1].position == new Vector3(40, 0, -20),
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// Static calculation on the first face of a size-10 plane; the expected spawn point is (0,
    /// -20, 0).
    /// </summary>
    public virtual bool CalculatingTheBodyPartSpawnPositionReturnsTheExpectedValue()
    {
        QuadMesh plane = QuadMesh.CreatePlane(10);
        QuadMeshFace face = plane.faces[0];
        Vector3 spawnPosition = PlantObjectBuilder.CalculateBodyPartSpawnPointForFace(face);
        return AssertAndComplete(spawnPosition == new Vector3(0, -20, 0), MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// The face is first turned to use Vector3.back as its normal, and then the same leaf is
    /// attached once with the third flag false and once with it true.
    /// </summary>
    public virtual bool KeepingTheUpsideOfABodyPartUpLeadsToTheCorrectVertexPositions()
    {
        PlantDefinition plant = CreatePlantWithSimpleFruit();
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        LeafDefinition leaf = new LeafDefinition(
            0,
            "BasicLeaf"
        );
        QuadMesh plane = QuadMesh.CreatePlane(10);
        QuadMeshFace face = plane.faces[0];
        // The second argument is passed as null.
        face.RotateUsingNormal(Vector3.back, null); 
        builder.AddBodyPartToFace(leaf, face, false, 0);
        // With the flag true the leaf is expected to be mirrored: mesh2's vertices have the x and
        // y signs of mesh1 flipped and the same z, e.g. (-0.1, 0.1, -0.4) becomes (0.1, -0.1,
        // -0.4).
        builder.AddBodyPartToFace(leaf, face, true, 0);
        var leafMeshes = (QuadMesh[])RuntimeServices.Coerce(builder.subMeshes[typeof(LeafDefinition)], typeof(QuadMesh[]));
        QuadMesh mesh1 = leafMeshes[0];
        QuadMesh mesh2 = leafMeshes[1];
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(
            UnityEngine.Vector3.Distance(mesh1.vertices[0].position , new Vector3(-0.1f, 0.1f, -0.4f)) < 0.1f &&
            UnityEngine.Vector3.Distance(mesh1.vertices[1].position , new Vector3(-0.2f, 0.1f, 0.3f)) < 0.1f &&
            UnityEngine.Vector3.Distance(mesh2.vertices[0].position , new Vector3(0.1f, -0.1f, -0.4f)) < 0.1f &&
            UnityEngine.Vector3.Distance(mesh2.vertices[1].position , new Vector3(0.2f, -0.1f, 0.3f)) < 0.1f,
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// The basic branch, with a leaf on its first part, is attached West on the third stem part, so
    /// connection areas are expected both on the stem and on the branch.
    /// </summary>
    public virtual bool BuildingAPlantLeadsToTheCorrectConnecationAreas()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        BranchDefinition branch = CreateABasicBranch();
        BranchPartDefinition branchPart = branch.parts[0] as BranchPartDefinition;
        LeafDefinition leaf = new LeafDefinition(0,
            "BasicLeaf"
        );
        branchPart.children[BranchPartSide.North] = leaf;
        // Stem index 2 is the top part, so the branch starts at height 30 to 45; the later
        // connection-area centres, with y around 39 and 54.5, lie along it.
        plant.stem[2].children[BranchPartSide.West] = branch;
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        builder.Run(false);
        // Connection areas are read in the order the builder stored them; the assertions rely on
        // that order (index 1 on the main stem, index 15 off it).
        ConnectionArea[] connectionAreas = builder.connectionAreas.ToArray();
        Vector3 connectionArea1Center     = connectionAreas[0].face.CalculateCenter();
        Vector3 connectionArea5Center     = connectionAreas[4].face.CalculateCenter();
        Vector3 connectionArea7Center     = connectionAreas[6].face.CalculateCenter();
        Vector3 connectionArea12Center     = connectionAreas[11].face.CalculateCenter();
        Vector3 connectionArea17Center     = connectionAreas[16].face.CalculateCenter();
        assetBundleController.CloseAllBundles();
        // Exactly 18 areas are expected. The fifth and seventh centres are mirror images in x at y
        // 22.5, which is the middle of the second stem part (15 to 30).
        return AssertAndComplete(
            connectionAreas.Length == 18 &&
            UnityEngine.Vector3.Distance(connectionArea1Center, new Vector3(-2.9f, 7.5f, 0)) < 0.1f &&
            UnityEngine.Vector3.Distance(connectionArea5Center, new Vector3(-0.7f, 22.5f, 0)) < 0.1f &&
            UnityEngine.Vector3.Distance(connectionArea7Center, new Vector3(0.7f, 22.5f, 0)) < 0.1f &&
            UnityEngine.Vector3.Distance(connectionArea12Center, new Vector3(0.7f, 39.0f, -2.2f)) < 0.1f  &&
            UnityEngine.Vector3.Distance(connectionArea17Center, new Vector3(-0.4f, 54.5f, -18.7f)) < 0.1f &&
            connectionAreas[1].isOnMainStem == true &&
            connectionAreas[15].isOnMainStem == false,
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// Leaves go on each of the three stem parts and on the first part of a branch at stem index 2,
    /// giving four leaf locations.
    /// </summary>
    public virtual bool BuildingAPlantLeadsToTheCorrectBodyPartLocations()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        LeafDefinition leaf = new LeafDefinition(0,
            "BasicLeaf"
        );
        plant.stem[0].children[BranchPartSide.North] = leaf;
        plant.stem[1].children[BranchPartSide.East] = leaf;
        plant.stem[2].children[BranchPartSide.South] = leaf;
        BranchDefinition branch = CreateABasicBranch();
        BranchPartDefinition branchPart = branch.parts[0] as BranchPartDefinition;
        branchPart.children[BranchPartSide.North] = leaf;
        plant.stem[2].children[BranchPartSide.West] = branch;
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        builder.Run(false);
        // Locations are stored per body-part type like submeshes; only leaves are requested here.
        var locations = builder.locationsOfBodyParts[typeof(LeafDefinition)] as Array;
        // ToBuiltin turns the untyped array into a typed PlantLocation array so the fields below
        // can be read.
        PlantLocation[] plantLocations = locations.ToBuiltin(typeof(PlantLocation)) as PlantLocation[];
        var stemLocationIndex1 = plantLocations[0].indices[0];
        var stemLocationIndex2 = plantLocations[2].indices[0];
        var branchLocationDirection1 = plantLocations[1].directions[0];
        var branchLocationDirection2 = plantLocations[3].directions[1];
        var branchLocationIndex = plantLocations[3].indices[0];
        assetBundleController.CloseAllBundles();
        // The stem leaves have one-entry paths (index 0, direction East for the second, index 2
        // for the third). The branch leaf's path starts at stem index 2 and its second direction
        // is North, its side on the branch part.
        return AssertAndComplete(
            plantLocations.Length == 4 && stemLocationIndex1 == 0 &&
            stemLocationIndex2 == 2 &&
            branchLocationDirection1 == BranchPartSide.East &&
            branchLocationDirection2 == BranchPartSide.North &&
            branchLocationIndex == 2,
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// The same builder is run before and after a fourth part is added to the stem.
    /// </summary>
    public virtual bool TheHighestPositionOfTheStemIsTheCorrectLocation()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        builder.Run(false);
        Vector3 highestPosition1 = builder.highestPositionOfStem;
        // A new array replaces plant.stem on the definition the builder holds; three parts of
        // height 15 give 45, and four give 60.
        plant.stem = new BranchPartDefinition[]{
            plant.stem[0],
            plant.stem[1],
            plant.stem[2],
            new BranchPartDefinition(
                15,
                new Vector2(0, 0),
                0.7f
            )
        };
        builder.Run(false);
        Vector3 highestPosition2 = builder.highestPositionOfStem;
        assetBundleController.CloseAllBundles();
        // Only the top height changes; x and z stay 0 because every stem part has a zero growth
        // offset.
        return AssertAndComplete(
            UnityEngine.Vector3.Distance(highestPosition1, new Vector3(0,45,0)) < 0.1f && 
            UnityEngine.Vector3.Distance(highestPosition2, new Vector3(0,60,0)) < 0.1f,
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// An empty branch is added West on the first stem part of the rich fixture, on top of the
    /// shared branch that already hangs on stem parts 2 and 4.
    /// </summary>
    public virtual bool TheFacesAtTheEndOfBranchesAreCorrectlyCalculated()
    {
        PlantDefinition plant = CreatePlantWithBranchesAndLeafs();
        // A branch with no parts; the first expected end face, centred at (0, 7.5, -4.5), sits at
        // mid-height of the first stem part, where this empty branch is attached.
        plant.stem[0].children[BranchPartSide.West] = new BranchDefinition();
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        builder.Run(false);
        QuadMeshFace[] facesAtEndOfBranches = builder.facesAtTheEndOfBranches.ToBuiltin(typeof(QuadMeshFace)) as QuadMeshFace[];
        Vector3 faceCenter1 = facesAtEndOfBranches[0].CalculateCenter();
        Vector3 faceCenter2 = facesAtEndOfBranches[1].CalculateCenter();
        // Three end faces are expected: one for each of the two attachments of the shared branch,
        // and one for the empty branch.
        AssertEquals(facesAtEndOfBranches.Length, 3);
        AssertSmallDistance(faceCenter1, new Vector3(0, 7.5f, -4.5f));
        AssertSmallDistance(faceCenter2, new Vector3(-22.5f, 46.7f, 0));
        assetBundleController.CloseAllBundles();
        return Complete(MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Uses the rich fixture unchanged, where the shared branch hangs North on stem index 1 and
    /// East on stem index 3.
    /// </summary>
    public virtual bool TheBranchLocationsAreCorrectlySaved()
    {
        PlantDefinition plant = CreatePlantWithBranchesAndLeafs();
        PlantMeshBuilder builder = CreatePlantMeshBuilder(plant, new System.Type[] {typeof(LeafDefinition)});
        builder.Run(false);
        // Branch locations are read in stored order, so the North attachment at index 1 comes
        // first and the one at index 3 comes second.
        PlantLocation[] branchLocations = builder.branchLocations.ToBuiltin(typeof(PlantLocation)) as PlantLocation[];
        var direction1 = branchLocations[0].directions[0];
        var index1     = branchLocations[1].indices[0];
        assetBundleController.CloseAllBundles();
        // The second location's first index, 3, is the stem index of the fourth part, where the
        // branch hangs East.
        return AssertAndComplete(
            direction1 == BranchPartSide.North &&
            index1 == 3,
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// Materials are generated by body-part type alone; the stem has no such parts, so the plant
    /// fixture only serves to build the object builder.
    /// </summary>
    public virtual bool MaterialGeneratedForBodyPartsHasTheCorrectColor()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        PlantObjectBuilder builder = CreatePlantObjectBuilder(plant);
        Material material1 = builder.GenerateMaterialForBodyPartType(typeof(StamenDefinition));
        Material material2 = builder.GenerateMaterialForBodyPartType(typeof(StigmaDefinition));
        Material material3 = builder.GenerateMaterialForBodyPartType(typeof(LeafDefinition));
        Color color1 = new Color(0.706f, 0.478f, 0.318f, 1f); //reddish-brown
        Color color2 = new Color(0.506f, 0.706f, 0.318f, 1f); //greenish-brown
        // Stamen and stigma must share one colour, and leaves must have the other; Color == in
        // Unity allows a tiny per-channel tolerance.
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(
            material1.color == color1 &&
            material2.color == color1 &&
            material3.color == color2,
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// Only the second Run flag is set. The plant object is expected to have two direct children
    /// named RootBone and MovementBone, and its renderer two bones.
    /// </summary>
    public virtual bool IncludingBonesAddsTwoBones()
    {
        PlantDefinition plant = CreatePlantDefinitionWithThreeBranchParts();
        PlantObjectBuilder builder = CreatePlantObjectBuilder(plant);
        // The renderer is read from the plant object itself, so the main mesh must be skinned
        // whenever this flag is set.
        var plantGameObject = builder.Run(false, true, false);

        bool rootBoneFound = false;
        bool movementBoneFound = false;
        // Children are matched by exact name; other children are ignored.
        foreach(Transform child in plantGameObject.transform)
        {
            if(child.name == "RootBone")
                rootBoneFound = true;
            else if(child.name == "MovementBone")
                movementBoneFound = true;
        }

        var skinnedMeshRenderer = plantGameObject.GetComponent<SkinnedMeshRenderer>();
        var numberOfBones = skinnedMeshRenderer.bones.Length;

        assetBundleController.CloseAllBundles();
        return AssertAndComplete(
            rootBoneFound == true &&
            movementBoneFound == true &&
            numberOfBones == 2,
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// Combines the rich fixture with a one-part fruit and one ovule on the first stem part, and
    /// turns on the first and second flags, then checks the two weights of vertices in the main
    /// mesh and in a leaf mesh.
    /// </summary>
    public virtual bool IncludingBonesAddsBoneWeightsToMeshAndSubmeshes()
    {
        FruitDefinition fruit = new FruitDefinition(10);
        ReleasablePartDefinition fruitPart = new ReleasablePartDefinition(10);
        fruit.parts = new ReleasablePartDefinition[]{
            fruitPart
        };
        PlantDefinition plant = CreatePlantWithBranchesAndLeafs();
        plant.fruit = fruit;
        OvuleDefinition ovule = new OvuleDefinition("basicOvule");
        // East on stem part 0 is free in the rich fixture, whose first leaf is on part 2, so the
        // ovule adds one attachment without replacing anything.
        plant.stem[0].children[BranchPartSide.East] = ovule;
        PlantObjectBuilder builder = CreatePlantObjectBuilder(plant);
        var plantGameObject = builder.Run(true, true, false);
        var skinnedMeshRenderer1 = plantGameObject.GetComponent<SkinnedMeshRenderer>();
        var mesh = skinnedMeshRenderer1.sharedMesh;
        // Each bone weight has two used weights; every expected pair sums to just under 1, for
        // example 0.928 + 0.071.
        var boneWeightOfFirstFruitVertex = mesh.boneWeights[10];
        var boneWeightOfLastFruitVertex = mesh.boneWeights[30];
        var boneWeightOfFirstOvuleVertex = mesh.boneWeights[50];

        // Find returns the first child named Leaf, so the leaf weights come from that one leaf
        // object.
        var leafObject = plantGameObject.transform.Find("Leaf").gameObject;
        var skinnedMeshRenderer2 = leafObject.GetComponent<SkinnedMeshRenderer>();
        var leafMesh = skinnedMeshRenderer2.sharedMesh;

        var boneWeightOfFirstLeafVertex = leafMesh.boneWeights[1];
        var boneWeightOfLastLeafVertex  = leafMesh.boneWeights[3];
        assetBundleController.CloseAllBundles();
        // Each expected weight is subtracted before AroundZero, so each value may be off by just
        // under 0.1 either way.
        return AssertAndComplete(
            AroundZero(boneWeightOfFirstFruitVertex.weight0 - 0.928f) &&
            AroundZero(boneWeightOfFirstFruitVertex.weight1 - 0.071f) &&
            AroundZero(boneWeightOfLastFruitVertex.weight0  - 0.714f) &&
            AroundZero(boneWeightOfLastFruitVertex.weight1  - 0.285f) &&
            AroundZero(boneWeightOfFirstOvuleVertex.weight0 - 0.767f) &&
            AroundZero(boneWeightOfFirstOvuleVertex.weight1 - 0.232f) &&
            AroundZero(boneWeightOfFirstLeafVertex.weight0  - 0.782f) &&
            AroundZero(boneWeightOfFirstLeafVertex.weight1  - 0.217f) &&
            AroundZero(boneWeightOfLastLeafVertex.weight0   - 0.795f) &&
            AroundZero(boneWeightOfLastLeafVertex.weight1   - 0.205f),
            MethodInfo.GetCurrentMethod()
        );
    }

    /// <summary>
    /// Two ovules are added to the rich fixture, which already has four leaves, and then meshes are
    /// collected from children matched by name.
    /// </summary>
    public virtual bool CollectMeshesFromChildrenWithNamesReturnTheCorrectAmountOfMeshes()
    {
        PlantDefinition plant = CreatePlantWithBranchesAndLeafs();
        BranchPartDefinition part = plant.stem[0];
        OvuleDefinition ovule = new OvuleDefinition("basicOvule");
        part.children[BranchPartSide.North] = ovule;
        part.children[BranchPartSide.South] = ovule;
        PlantObjectBuilder builder = CreatePlantObjectBuilder(plant);
        // Only the second Run flag is set, matching the bones test.
        var plantGameObject = builder.Run(false, true, false);
        
        // Only children named Leaf are asked for; four meshes are expected, one per leaf
        // attachment in the fixture (parts 2, 4, 6 and 7).
        var meshes = PlantObjectBuilder.CollectMeshesFromChildrenWithNames(
            plantGameObject,
            new string[]{
                "Leaf"
            }
        );

        AssertEquals(meshes.Length, 4);

        var meshes2 = PlantObjectBuilder.CollectMeshesFromChildrenWithNames(
            plantGameObject,
            new string[]{
                "Leaf",
                "Ovule"
            }
        );

        // Adding Ovule to the names adds the two ovule meshes: 4 + 2 = 6, so meshes from each
        // named group are summed.
        AssertEquals(meshes2.Length, 6);
        assetBundleController.CloseAllBundles();
        return Complete(MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Scales by 100, rounds to an integer and scales back: 0.123 becomes 12.3, then 12, then 0.12.
    /// </summary>
    public virtual float RoundTwoDecimals(float f)
    {
        return Mathf.Round(f * 100) / 100;
    }

    public virtual void Main(){}
}
