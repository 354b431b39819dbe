/*
 * Unit tests for plant definitions. They build one fixed example plant, change it through
 * PlantDefinition's API and check the result: child placement and lookup by PlantLocation,
 * cloning, counting branches and body parts, removing empty branches, and the cached minified
 * description. GetTests wraps each test method in a TestCallable so the base collection can run
 * them through ICallable. Each test builds a fresh plant from CreateExamplePlant, so changes made
 * in one test do not reach the others. The checks report through the inherited AssertAndComplete,
 * AssertEquals and Complete, and each passes its own MethodBase.
 */
using Boo.Lang;
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class PlantDefinitionTests : TestCollectionObject
{
	/// <summary>
	/// Adapts a parameterless bool test to ICallable; Call ignores its arguments and returns the
	/// test's result as a boxed bool.
	/// </summary>
	private class TestCallable : ICallable
	{
		private readonly Func<bool> test;

		public TestCallable (Func<bool> test)
		{
			this.test = test;
		}

		public object Call (object[] args)
		{
			return test ();
		}
	}

	public override ICallable[] GetTests ()
	{
		// Ten tests, listed in the order they are handed to the runner.
		return new ICallable[] {
			new TestCallable (AddingAChildOnALocationReallyAddsTheBranchThere),
			new TestCallable (CloningAPlantLeadsToThExactSamePlant),
			new TestCallable (GettingAChildReturnsTheCorrectChild),
			new TestCallable (CloningPartsLeadsToTheCorrectTypesAndStats),
			new TestCallable (CreatePlantLocationOfChildCreatesTheCorrectPlantLocation),
			new TestCallable (TheCorrectMinifiedDescriptionIsCalculated),
			new TestCallable (GetAllBranchesReturnsAllBranches),
			new TestCallable (GetAllBodyPartsGetsAllBodyParts),
			new TestCallable (CleanEmptyBranchesRemovesAllEmptyBranches),
			new TestCallable (MinifiedDescriptionsAreCached)
		};
	}

	/// <summary>
	/// Builds a branch of four parts. When a leaf is given, the same leaf instance is attached to
	/// both the North and South sides of the third part; with null the branch has no children at
	/// all.
	/// </summary>
	public virtual BranchDefinition CreateBasicBranch (LeafDefinition leaf)
	{
		var firstBranch = new BranchPartDefinition (3, new Vector2 (3, 0), 0.9f);

		var cap2 = new BranchPartDefinition (6, new Vector2 (8, 3), 0.7f);
		var cap16 = new BranchPartDefinition (6, new Vector2 (4, -2), 0.6f);
		var cap17 = new BranchPartDefinition (6, new Vector2 (4, -2), 0.4f);
		if (leaf != null) {
			cap16.children [BranchPartSide.North] = leaf;
			cap16.children [BranchPartSide.South] = leaf;
		}

		var branch = new BranchDefinition ();

		branch.parts = new [] {
			firstBranch,
			cap2,
			cap16,
			cap17
		}.ToList ();
		return branch;
	}

	public virtual PlantDefinition CreateExamplePlant ()
	{
		// The tests in this collection expect these exact leaf values. The minified description
		// strings depend on them, so changing any of them means updating those strings as well.
		var leafOne = new LeafDefinition (0, "BasicLeaf");
		leafOne.shapeParameters ["width"] = 0.3f;
		leafOne.shapeParameters ["length"] = 0;
		leafOne.scale = 3;

		// One branch instance, attached below at twoCap North and at fourCap East, so one object
		// appears at two places in the tree.
		var branchNine = CreateBasicBranch (leafOne);

		var emptyCap = new BranchPartDefinition (15, new Vector2 (0, 0), 4);
		var twoCap = new BranchPartDefinition (15, new Vector2 (3, 2), 3.2f);
		var threeCap = new BranchPartDefinition (15, new Vector2 (-1, 0), 2.05f);
		var fourCap = new BranchPartDefinition (15, new Vector2 (0, -4), 1.65f);
		var fiveCap = new BranchPartDefinition (15, new Vector2 (1, 0), 1.32f);
		var sixCap = new BranchPartDefinition (15, new Vector2 (1, 3), 1.05f);
		var sevenCap = new BranchPartDefinition (15, new Vector2 (3, -1), 0.85f);

		twoCap.children [BranchPartSide.East] = leafOne;
		twoCap.children [BranchPartSide.North] = branchNine;

		fourCap.children [BranchPartSide.East] = branchNine;
		fourCap.children [BranchPartSide.North] = leafOne;

		sixCap.children [BranchPartSide.West] = leafOne;

		sevenCap.children [BranchPartSide.North] = leafOne;

		// Seven stem parts, indexed 0 to 6. Index 0 (emptyCap) has no children, index 1 (twoCap)
		// has two, and index 3 (fourCap) holds the branch on its East side.
		var plant =  new PlantDefinition (5);
		plant.stem = new [] {
			emptyCap,
			twoCap,
			threeCap,
			fourCap,
			fiveCap,
			sixCap,
			sevenCap
		};
		plant.bark = true;
		plant.rootDepth = 10;
		plant.rootCoverage = 10;

		return plant;
	}

	public virtual bool AddingAChildOnALocationReallyAddsTheBranchThere ()
	{
		var plant = CreateExamplePlant ();

		var cap1 = CreateBasicBranch (null);
		// Stem part 0 has no North child in the example, so the test expects null here. Because of
		// the as cast, a child of another type would also read as null.
		var childPrior = plant.stem [0].children [BranchPartSide.North] as BranchDefinition;
		plant.AddChildOnLocation (cap1, new PlantLocation (new[] { 0 }, new[] { BranchPartSide.North }));
		var childPost = plant.stem [0].children [BranchPartSide.North] as BranchDefinition;

		return AssertAndComplete (childPrior == null && childPost != null, System.Reflection.MethodBase.GetCurrentMethod ());
	}

	public virtual bool CloningAPlantLeadsToThExactSamePlant ()
	{
		var plant = CreateExamplePlant ();
		var otherPlant = plant.Clone () as PlantDefinition;

		var rows = otherPlant.stem.Length;
		var thingsOnANode = otherPlant.stem [1].children.Count;
		// Stem index 6 is sevenCap, whose North child is leafOne, so the clone must keep the leaf
		// type at that place.
		var leafOrNot = otherPlant.stem [6].children [BranchPartSide.North].GetType ();
		var coverage = otherPlant.rootCoverage;

		return AssertAndComplete (rows == 7 &&
		                          thingsOnANode == 2 &&
		                          leafOrNot == typeof(LeafDefinition) &&
		                          coverage == 10,
		                          System.Reflection.MethodBase.GetCurrentMethod ());
	}

	public virtual bool CloningPartsLeadsToTheCorrectTypesAndStats ()
	{
		var leaf = new LeafDefinition (0, "test");
		leaf.sunLightCaught = 3;
		leaf.waterLoss = 4;

		// Checks that the clone keeps the leaf's runtime type and copies its sunLightCaught and
		// waterLoss values.
		var otherLeaf = leaf.Clone () as LeafDefinition;

		var ovule = new OvuleDefinition ("test");

		var branch = CreateBasicBranch (leaf);
		var bodypart = new BranchPartDefinition (10, Vector2.zero, 10);

		return AssertAndComplete (branch.Clone ().GetType () == typeof(BranchDefinition) &&
		                          bodypart.Clone ().GetType () == typeof(BranchPartDefinition) &&
		                          otherLeaf.GetType () == typeof(LeafDefinition) &&
		                          otherLeaf.sunLightCaught == 3 &&
		                          otherLeaf.waterLoss == 4 &&
		                          ovule.Clone ().GetType () == typeof(OvuleDefinition),
		                          System.Reflection.MethodBase.GetCurrentMethod ());
	}

	public virtual bool GettingAChildReturnsTheCorrectChild ()
	{
		var plant = CreateExamplePlant ();

		var threeEastLocation = new PlantLocation (new[] { 3 }, new[] { BranchPartSide.East });
		var sixNorthLocation = new PlantLocation (new[] { 6 }, new[] { BranchPartSide.North });
		// A two-level path: index 3 East reaches branchNine on fourCap, then part index 2 of that
		// branch (cap16) North reaches the leaf placed there by CreateBasicBranch.
		var threeEastTwoNorthLocation = new PlantLocation (new[] {
			3,
			2
		}, new[] {
			BranchPartSide.East,
			BranchPartSide.North
		});

		var shouldBeABranch = plant.GetChildOnLocation (threeEastLocation);
		var shouldBeALeaf = plant.GetChildOnLocation (sixNorthLocation);
		var shouldBeALeafToo = plant.GetChildOnLocation (threeEastTwoNorthLocation);

		return AssertAndComplete (shouldBeABranch.GetType () == typeof(BranchDefinition) &&
		                          shouldBeALeaf.GetType () == typeof(LeafDefinition) &&
		                          shouldBeALeafToo.GetType () == typeof(LeafDefinition),
		                          System.Reflection.MethodBase.GetCurrentMethod ());
	}

	public virtual bool CreatePlantLocationOfChildCreatesTheCorrectPlantLocation ()
	{
		var location = new PlantLocation (new[] { 3 }, new[] { BranchPartSide.East });
		// Extends a one-level location by one step, so the new index and direction are expected at
		// position 1 of their arrays.
		var out_location = PlantDefinition.CreatePlantLocationOfChild (location, 5, BranchPartSide.East);

		return AssertAndComplete (out_location.indices [1] == 5 &&
		                          out_location.directions [1] == BranchPartSide.East,
		                          System.Reflection.MethodBase.GetCurrentMethod ());
	}

	public virtual bool TheCorrectMinifiedDescriptionIsCalculated ()
	{

		var baseD = CreateExamplePlant ();

		// The same expected string as the first check in MinifiedDescriptionsAreCached. Any change
		// to the example plant must update both.
		AssertEquals (baseD.CreateMinifiedDescription (), "1,10,10s15,0,0,4nnnns15,3,2,3.2bp3,3,0,0.9nnnnp6,8,3,0.7nnnnp6,4,-2,0.6l0,3nl0,3np6,4,-2,0.4nnnnqnnl0,3s15,-1,0,2.05nnnns15,0,-4,1.65l0,3nnbp3,3,0,0.9nnnnp6,8,3,0.7nnnnp6,4,-2,0.6l0,3nl0,3np6,4,-2,0.4nnnnqs15,1,0,1.32nnnns15,1,3,1.05nl0,3nns15,3,-1,0.85l0,3nnn");

		return Complete (System.Reflection.MethodBase.GetCurrentMethod ());
	}

	public virtual bool GetAllBranchesReturnsAllBranches ()
	{
		var plant = CreateExamplePlant ();

		var shouldBeAtNorth = CreateBasicBranch (null);
		var shouldBeAtWest = CreateBasicBranch (null);
		var shouldBeAtSouth = CreateBasicBranch (null);

		// Before these additions, branchNine already sits at two places in the example plant. The
		// expected total of five rests on that as well as on the calls here.
		plant.AddChildOnLocation (shouldBeAtNorth, new PlantLocation (new[] { 0 }, new[] { BranchPartSide.North }));
		plant.AddChildOnLocation (shouldBeAtWest, new PlantLocation (new[] { 1 }, new[] { BranchPartSide.West }));
		plant.AddChildOnLocation (shouldBeAtWest, new PlantLocation (new[] { 2 }, new[] { BranchPartSide.South }));

		var allBranches = plant.GetAllBranches ();

		return AssertAndComplete (allBranches.Length == 5, System.Reflection.MethodBase.GetCurrentMethod ());
	}

	public virtual bool GetAllBodyPartsGetsAllBodyParts ()
	{
		var plant = CreateExamplePlant ();

		var branchedOut = plant.GetAllBodyParts ();

		return AssertAndComplete (branchedOut.Length == 4, System.Reflection.MethodBase.GetCurrentMethod ());
	}

	public virtual bool CleanEmptyBranchesRemovesAllEmptyBranches ()
	{
		var plant = CreateExamplePlant ();
		// Two BranchDefinitions with no parts set. Together with the two places that hold
		// branchNine, they make the count of four checked below.
		plant.stem [0].children [BranchPartSide.West] = new BranchDefinition ();
		plant.stem [0].children [BranchPartSide.East] = new BranchDefinition ();
		AssertEquals(plant.GetAllBranches ().Length, 4);
		plant.CleanEmptyBranches ();
		// After cleaning, only the two places holding branchNine are expected to remain.
		AssertEquals(plant.GetAllBranches ().Length, 2);

		return Complete (System.Reflection.MethodBase.GetCurrentMethod ());
	}

	public virtual bool MinifiedDescriptionsAreCached ()
	{
		var plant = CreateExamplePlant ();

		AssertEquals (plant.CreateMinifiedDescription (), "1,10,10s15,0,0,4nnnns15,3,2,3.2bp3,3,0,0.9nnnnp6,8,3,0.7nnnnp6,4,-2,0.6l0,3nl0,3np6,4,-2,0.4nnnnqnnl0,3s15,-1,0,2.05nnnns15,0,-4,1.65l0,3nnbp3,3,0,0.9nnnnp6,8,3,0.7nnnnp6,4,-2,0.6l0,3nl0,3np6,4,-2,0.4nnnnqs15,1,0,1.32nnnns15,1,3,1.05nl0,3nns15,3,-1,0.85l0,3nnn");

		// Built with the same values as leafOne but as a separate instance. Once the cache is
		// cleared, its description appears at stem part 0.
		var leaf = new LeafDefinition (0, "BasicLeaf");
		leaf.shapeParameters ["width"] = 0.3f;
		leaf.shapeParameters ["length"] = 0;
		leaf.scale = 3;

		plant.stem [0].children [BranchPartSide.West] = leaf;

		// Expected to be unchanged even though stem part 0 now has a West leaf, which shows the
		// earlier result was returned from the cache.
		AssertEquals (plant.CreateMinifiedDescription (), "1,10,10s15,0,0,4nnnns15,3,2,3.2bp3,3,0,0.9nnnnp6,8,3,0.7nnnnp6,4,-2,0.6l0,3nl0,3np6,4,-2,0.4nnnnqnnl0,3s15,-1,0,2.05nnnns15,0,-4,1.65l0,3nnbp3,3,0,0.9nnnnp6,8,3,0.7nnnnp6,4,-2,0.6l0,3nl0,3np6,4,-2,0.4nnnnqs15,1,0,1.32nnnns15,1,3,1.05nl0,3nns15,3,-1,0.85l0,3nnn");

		// Clearing the cache field forces the next call to build the description again from the
		// current tree.
		plant.cachedMinifiedDescription = null;

		// Compared with the first expected string, only the part for stem part 0 differs, because
		// the leaf added on its West side is now included.
		AssertEquals (plant.CreateMinifiedDescription (), "1,10,10s15,0,0,4nl0,3nns15,3,2,3.2bp3,3,0,0.9nnnnp6,8,3,0.7nnnnp6,4,-2,0.6l0,3nl0,3np6,4,-2,0.4nnnnqnnl0,3s15,-1,0,2.05nnnns15,0,-4,1.65l0,3nnbp3,3,0,0.9nnnnp6,8,3,0.7nnnnp6,4,-2,0.6l0,3nl0,3np6,4,-2,0.4nnnnqs15,1,0,1.32nnnns15,1,3,1.05nl0,3nns15,3,-1,0.85l0,3nnn");

		return Complete (System.Reflection.MethodBase.GetCurrentMethod ());
	}
}
