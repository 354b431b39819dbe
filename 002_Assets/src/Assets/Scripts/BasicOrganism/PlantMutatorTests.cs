/*
 * Exercises PlantMutator against a fixed example plant. Each test builds a fresh plant with
 * CreateExamplePlant and replaces the mutator's randomRangeInt and randomRangeFloat with
 * CallableDelegate lambdas that return constants, so every run is repeatable. It then applies one
 * mutation and compares the changed fields with worked-out values. GetTests wraps every test
 * method in a TestCallable so the TestCollectionObject base can run them as ICallable objects.
 * Each test reports through AssertAndComplete or Complete, passing its own MethodInfo.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang;

using System;
using System.Reflection;
using Random = UnityEngine.Random;


[System.Serializable]
public class PlantMutatorTests : TestCollectionObject {

    public PlantMutatorTests() {
    }

    /// <summary>
    /// The array order is the order the collection receives the tests; each test creates its own
    /// plant, so no test depends on another's mutations.
    /// </summary>
    public override ICallable[] GetTests() { return new ICallable[] {
        new TestCallable(CollectChildrenReturnsTheCorrectNumberOfChildren),
        new TestCallable(CollectBranchesReturnsTheCorrectNumberOfBranches),
        new TestCallable(CreateRandomVectorCanStartFromASuppliedVector),
        new TestCallable(ModifyWholeOrganismMakesTheCorrectModifications),
        new TestCallable(AddChildAddsTheCorrectChildToTheCorrectLocation),
        new TestCallable(CopyChildCopiesTheCorrectChildToTheCorrectLocation),
        new TestCallable(DeleteChildRemovesTheCorrectChild),
        new TestCallable(ModifyChildModifiesTheScaleCorrectly),
        new TestCallable(CopyStemGroesTheStemCorrectly),
        new TestCallable(DeleteStemMakesTheStemShorter),
        new TestCallable(ModifyBranchPartMakesTheCorrectModifications),
        new TestCallable(CopyBranchPartMakesTheCorrectModifications),
    };
    }

    /// <summary>
    /// Adapts a parameterless bool test method to ICallable; Call ignores its arguments and returns
    /// the test's result boxed as object.
    /// </summary>
    private class TestCallable : ICallable {
        private readonly Func<bool> test;

        public TestCallable(Func<bool> test) {
            this.test = test;
        }

        public object Call(object[] args) {
            return test();
        }
    }

    /// <summary>
    /// Builds a four-part side branch whose diameters taper from .9 to .4. The constructor
    /// arguments are height, displacement and diameter, as the ModifyBranchPart test reads them
    /// back (height 3, diameter .7, displacement (4, -2)). A non-null leaf puts the same leaf
    /// instance in both the North and South slots of the third part; with null the branch has no
    /// children.
    /// </summary>
    public virtual BranchDefinition CreateBasicBranch(LeafDefinition leaf) {
        BranchPartDefinition part1 = new BranchPartDefinition(3, new Vector2(3, 0), .9f);
        BranchPartDefinition part2 = new BranchPartDefinition(6, new Vector2(8, 3), .7f);
        BranchPartDefinition part3 = new BranchPartDefinition(6, new Vector2(4, -2), .6f);
        BranchPartDefinition part4 = new BranchPartDefinition(6, new Vector2(4, -2), .4f);

        if (leaf != null) {
            part3.children[BranchPartSide.North] = leaf;
            part3.children[BranchPartSide.South] = leaf;
        }

        BranchDefinition basicBranch = new BranchDefinition();
        basicBranch.parts = new BranchPartDefinition[] { part1, part2, part3, part4 }.ToList();

        return basicBranch;
    }

    /// <summary>
    /// Assembles the seven-part stem every test starts from: each part has height 15 and the
    /// diameters narrow from 4 to .85. The stem holds seven child entries: four point at one shared
    /// leaf and three at separate branches from CreateBasicBranch. Because the leaf is a single
    /// object, changing it through any slot changes it everywhere, including inside the branches.
    /// </summary>
    public virtual PlantDefinition CreateExamplePlant() {
        // Create some leaves
        LeafDefinition leaf = new LeafDefinition(0, "BasicLeaf");
        leaf.shapeParameters["width"] = 0.3f;
        leaf.shapeParameters["length"] = 0;
        // ModifyChildModifiesTheScaleCorrectly expects 3 as the starting scale of the child it
        // inspects.
        leaf.scale = 3;

        // Create a simple branch
        BranchDefinition basicBranch1 = CreateBasicBranch(leaf);
        BranchDefinition basicBranch2 = CreateBasicBranch(leaf);
        BranchDefinition basicBranch3 = CreateBasicBranch(leaf);

        BranchPartDefinition part1 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
        BranchPartDefinition part2 = new BranchPartDefinition(15, new Vector2(3, 2), 3.2f);
        BranchPartDefinition part3 = new BranchPartDefinition(15, new Vector2(-1, 0), 2.05f);
        BranchPartDefinition part4 = new BranchPartDefinition(15, new Vector2(0, -4), 1.65f);
        BranchPartDefinition part5 = new BranchPartDefinition(15, new Vector2(1, 0), 1.32f);
        BranchPartDefinition part6 = new BranchPartDefinition(15, new Vector2(1, 3), 1.05f);
        BranchPartDefinition part7 = new BranchPartDefinition(15, new Vector2(3, -1), .85f);

        // Only part1 and part3 are left without children, which the AddChild and CopyChild tests
        // rely on: stem[0] North and stem[2] East start free.
        part2.children[BranchPartSide.East] = leaf;
        part2.children[BranchPartSide.North] = basicBranch1;
        part4.children[BranchPartSide.East] = basicBranch2;
        part5.children[BranchPartSide.East] = basicBranch3;
        part4.children[BranchPartSide.North] = leaf;
        part6.children[BranchPartSide.West] = leaf;
        part7.children[BranchPartSide.North] = leaf;

        // The argument 5 is read back as plant.diameter in the ModifyWholeOrganism test.
        PlantDefinition plant = new PlantDefinition(5);
        plant.stem = new BranchPartDefinition[] {part1, part2, part3, part4, part5, part6, part7};
        // Bark true, root depth 1 and root coverage 1 are the starting values the
        // ModifyWholeOrganism expectations count from.
        plant.bark = true;
        plant.rootDepth = 1;
        plant.rootCoverage = 1;

        return plant;

    }

    /// <summary>
    /// Expects 7, the number of entries placed directly on the stem parts; the six leaf slots
    /// inside the three branches are not part of that figure.
    /// </summary>
    public virtual bool CollectChildrenReturnsTheCorrectNumberOfChildren() {
        PlantDefinition plant = CreateExamplePlant();
        return AssertAndComplete((PlantMutator.CollectChildrenOfPlantDefinition(plant).Count == 7), MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Expects 3, one for each CreateBasicBranch result attached to the stem.
    /// </summary>
    public virtual bool CollectBranchesReturnsTheCorrectNumberOfBranches() {
        PlantDefinition plant = CreateExamplePlant();
        return AssertAndComplete((PlantMutator.CollectBranchesOfPlantDefinition(plant).Count == 3), MethodInfo.GetCurrentMethod());
    }

    public virtual bool CreateRandomVectorCanStartFromASuppliedVector() {
        PlantMutator mutator = new PlantMutator();
        mutator.randomRangeFloat = new CallableDelegate((from, to) => 4);

        // With the float source fixed at 4, both components of the supplied vector should rise by
        // 4: (1, -10) becomes (5, -6) and (100, 0) becomes (104, 4).
        return AssertAndComplete(mutator.CreateRandomVector2(new Vector2(1, -10)) == new Vector2(5, -6) && mutator.CreateRandomVector2(new Vector2(100, 0)) == new Vector2(104, 4), MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Calls ModifyWholeOrganism four times on one plant, switching the integer constant between
    /// calls (1, 2, 2, 3) and inspecting a different property after each. The expected trace is
    /// diameter 5 to 6, bark staying true, and root coverage 1 to 3 to 5, adding 2 twice. Root
    /// depth should hold at 1, then reach 4 (1 + 3).
    /// </summary>
    public virtual bool ModifyWholeOrganismMakesTheCorrectModifications() {
        PlantDefinition plant = CreateExamplePlant();
        float diameter1 = plant.diameter;

        PlantMutator plantMutator = new PlantMutator();
        plantMutator.randomRangeFloat = new CallableDelegate((from, to) => -0.2f);
        // Both caps of 10 lie above the largest expected values, coverage 5 and depth 4.
        plantMutator.maximumRootCoverage = 10;
        plantMutator.maximumRootDepth = 10;

        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 1);
        plantMutator.ModifyWholeOrganism(plant);

        float diameter2 = plant.diameter;
        bool bark1      = plant.bark;

        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 2);
        plantMutator.ModifyWholeOrganism(plant);

        bool bark2      = plant.bark;
        int coverage1   = plant.rootCoverage;

        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 2);
        plantMutator.ModifyWholeOrganism(plant);

        int coverage2   = plant.rootCoverage;
        int depth1      = plant.rootDepth;

        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 3);
        plantMutator.ModifyWholeOrganism(plant);

        int depth2      = plant.rootDepth;

        AssertEquals(diameter1, 5.0f);
        AssertEquals(diameter2, 6.0f);

        AssertEquals(bark1, true);
        AssertEquals(bark2, true);

        AssertEquals(depth1, 1);
        AssertEquals(depth2, 4);
        AssertEquals(coverage1, 3);
        AssertEquals(coverage2, 5);

        return Complete(MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Checks two placements, after first confirming both target slots are empty. With the integer
    /// source at 0, a leaf should appear in the North slot of the first branch's first part. With
    /// the source returning each range's lower bound, a branch should appear in stem[0]'s North
    /// slot.
    /// </summary>
    public virtual bool AddChildAddsTheCorrectChildToTheCorrectLocation() {
        PlantDefinition plant = CreateExamplePlant();

        BranchDefinition firstBranch    = PlantMutator.CollectBranchesOfPlantDefinition(plant) [0] as BranchDefinition;
        BranchPartDefinition part1      = firstBranch.parts[0] as BranchPartDefinition;
        bool bp1Flag                    = part1.children.ContainsKey(BranchPartSide.North);
        bool plantFlag                  = plant.stem[0].children.ContainsKey(BranchPartSide.North);

        PlantMutator plantMutator = new PlantMutator();
        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 0);
        plantMutator.AddChild(plant);

        // Whatever was added was LeafDefinition
        Type childType1 = part1.children[BranchPartSide.North].GetType();

        // The lambda returns from converted to an int, so every requested range resolves to its
        // lower bound.
        plantMutator.randomRangeInt = new CallableDelegate((from, to) => Convert.ToInt32(from));
        plantMutator.AddChild(plant);
        // Whatever was added was a BranchDefinition
        Type childType2 = plant.stem [0].children[BranchPartSide.North].GetType();

        return AssertAndComplete(!bp1Flag && !plantFlag && childType1 == typeof(LeafDefinition) && childType2 == typeof(BranchDefinition), MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Takes the third collected child and runs CopyChild with the integer source at 2. It expects
    /// that same child, compared through object.Equals, in stem[2]'s East slot, which was empty
    /// before.
    /// </summary>
    public virtual bool CopyChildCopiesTheCorrectChildToTheCorrectLocation() {
        PlantDefinition plant = CreateExamplePlant();
        var child = PlantMutator.CollectChildrenOfPlantDefinition(plant) [2];
        bool bp2Flag = plant.stem [2].children.ContainsKey(BranchPartSide.East);

        PlantMutator plantMutator = new PlantMutator();
        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 2);
        plantMutator.CopyChild(plant);

        return AssertAndComplete(!bp2Flag && object.Equals(plant.stem [2].children[BranchPartSide.East], child), MethodInfo.GetCurrentMethod());
    }

    public virtual bool DeleteChildRemovesTheCorrectChild() {
        PlantDefinition plant = CreateExamplePlant();

        // Overwrites stem[1]'s North slot, replacing basicBranch1 with a fresh leaf, so the plant
        // still has seven children; DeleteChild with the integer source at 1 should empty that
        // slot and leave six.
        plant.stem [1].children[BranchPartSide.North] = new LeafDefinition(0, "basicLeaf");
        bool bp2Flag1 = plant.stem [1].children.ContainsKey(BranchPartSide.North);

        PlantMutator plantMutator = new PlantMutator();
        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 1);
        plantMutator.DeleteChild(plant);
        bool bp2Flag2 = plant.stem [1].children.ContainsKey(BranchPartSide.North);

        int childrenCount = PlantMutator.CollectChildrenOfPlantDefinition(plant).Count;

        return AssertAndComplete(bp2Flag1 && !bp2Flag2 && childrenCount == 6, MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Reads the third collected child, whose starting scale is 3, and expects 5 after ModifyChild
    /// with the integer source at 2.
    /// </summary>
    public virtual bool ModifyChildModifiesTheScaleCorrectly() {
        PlantDefinition plant = CreateExamplePlant();
        BodyPartDefinition testChild = PlantMutator.CollectChildrenOfPlantDefinition(plant) [2] as BodyPartDefinition;

        float size1 = testChild.scale;
        PlantMutator plantMutator = new PlantMutator();
        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 2);
        plantMutator.ModifyChild(plant);

        float size2 = testChild.scale;

        return AssertAndComplete(size1 == 3 && size2 == 5, MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// CopyStem with integer 1 and float 2 should grow the stem from 7 to 8 parts. The new last
    /// part should have diameter .75 against the old one's .85, and displacement (2, 2) instead of
    /// (3, -1). It should also have a South child where the old last part had a North one.
    /// </summary>
    public virtual bool CopyStemGroesTheStemCorrectly() {
        PlantDefinition plant = CreateExamplePlant();

        int length1     = plant.stem.Length;
        float diameter1 = plant.stem [length1 - 1].diameter;
        bool sflag1     = plant.stem [length1 - 1].children.ContainsKey(BranchPartSide.South);
        bool nflag1     = plant.stem [length1 - 1].children.ContainsKey(BranchPartSide.North);
        var disp1       = plant.stem [length1 - 1].displacement;

        PlantMutator plantMutator = new PlantMutator();
        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 1);
        plantMutator.randomRangeFloat = new CallableDelegate((from, to) => 2);
        plantMutator.CopyStem(plant);

        int length2     = plant.stem.Length;
        float diameter2 = plant.stem [length2 - 1].diameter;
        bool sflag2     = plant.stem [length2 - 1].children.ContainsKey(BranchPartSide.South);
        bool nflag2     = plant.stem [length2 - 1].children.ContainsKey(BranchPartSide.North);
        var disp2       = plant.stem [length2 - 1].displacement;


        return AssertAndComplete(
            length1 == 7 && length2 == 8 && diameter1 == .85f && diameter2 == .75f &&
            !sflag1 && nflag1 && sflag2 && !nflag2 &&
            disp1 == new Vector2(3, -1) && disp2 == new Vector2(2, 2), MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// DeleteStem runs without either random source being replaced, so the test checks only the
    /// length drop from 7 to 6, not which part was removed.
    /// </summary>
    public virtual bool DeleteStemMakesTheStemShorter() {
        PlantDefinition plant = CreateExamplePlant();
        int length1 = plant.stem.Length;

        PlantMutator plantMutator = new PlantMutator();
        plantMutator.DeleteStem(plant);

        int length2 = plant.stem.Length;

        return AssertAndComplete(length1 == 7 && length2 == 6, MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Runs ModifyBranchPart three times with the float source at 2, and each target should change
    /// by 2. Integer 0 should raise the first branch's first-part height from 3 to 5. Integer 1
    /// should raise the second branch's second-part diameter from 0.7 to 2.7. Integer 2 should move
    /// the third branch's third-part displacement from (4, -2) to (6, 0).
    /// </summary>
    public virtual bool ModifyBranchPartMakesTheCorrectModifications() {
        PlantDefinition plant = CreateExamplePlant();
        BranchDefinition firstBranch    = PlantMutator.CollectBranchesOfPlantDefinition(plant) [0] as BranchDefinition;
        BranchPartDefinition part1      = firstBranch.parts[0] as BranchPartDefinition;

        float x     = part1.height;
        PlantMutator plantMutator = new PlantMutator();
        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 0);
        plantMutator.randomRangeFloat = new CallableDelegate((from, to) => 2);

        plantMutator.ModifyBranchPart(plant);

        float xx        = part1.height;

        BranchDefinition secondBranch   = PlantMutator.CollectBranchesOfPlantDefinition(plant) [1] as BranchDefinition;
        BranchPartDefinition part2      = secondBranch.parts[1] as BranchPartDefinition;

        float y         = part2.diameter;
        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 1);

        plantMutator.ModifyBranchPart(plant);
        float yy        = part2.diameter;

        BranchDefinition thirdBranch    = PlantMutator.CollectBranchesOfPlantDefinition(plant) [2] as BranchDefinition;
        BranchPartDefinition part3      = thirdBranch.parts[2] as BranchPartDefinition;

        var z       = part3.displacement;
        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 2);

        plantMutator.ModifyBranchPart(plant);
        var zz      = part3.displacement;

        return AssertAndComplete(x == 3 && xx == 5 && y == 0.7f && yy == 2.7f && z == new Vector2(4, -2) && zz == new Vector2(6, 0), MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// With the integer source at 2, CopyBranchPart should lengthen the third branch from four
    /// parts to five; the branch object is fetched before the call and its parts list is counted
    /// again afterwards.
    /// </summary>
    public virtual bool CopyBranchPartMakesTheCorrectModifications() {
        PlantDefinition plant = CreateExamplePlant();
        BranchDefinition thirdBranch    = PlantMutator.CollectBranchesOfPlantDefinition(plant) [2] as BranchDefinition;
        int numberOfBranchParts1        = thirdBranch.parts.Count;

        PlantMutator plantMutator = new PlantMutator();
        plantMutator.randomRangeInt = new CallableDelegate((from, to) => 2);
        plantMutator.CopyBranchPart(plant);

        int numberOfBranchParts2        = thirdBranch.parts.Count;
        return AssertAndComplete(numberOfBranchParts1 == 4 && numberOfBranchParts2 == 5, MethodInfo.GetCurrentMethod());
    }
}
