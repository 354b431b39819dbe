/*
 * Unit tests for WorldArea and WorldCell: cloning, filling, list updates, particle bookkeeping,
 * and index arithmetic on the cell grid. The expected values imply ten cells per row, with index =
 * row × 10 + column and neighbours at ±1, ±10, ±9 and ±11. Helper methods build a small plant
 * definition, an animal definition and an area with the same plant in cells 55, 60 and 65.
 * GetTests wraps each test method in TestCall so the collection can hand them out as Boo
 * callables. Each test returns its result through AssertAndComplete or Complete from
 * TestCollectionObject.
 */
using UnityEngine;
using System.Reflection;

[System.Serializable]
public class WorldAreaTests : TestCollectionObject {
	
	public WorldAreaTests() {}
	
	public override Boo.Lang.ICallable[] GetTests() {
		return new Boo.Lang.ICallable[]{new TestCall(CloningAWorldCellLeadsToTheSameCell), 
		new TestCall(CloningAWorldAreaLeadsToTheSameArea), 
		new TestCall(AfterFillingCellsNoCellsAreEmpty), 
		new TestCall(UpdatingListsLeadsToTheCorrectLists), 
		new TestCall(SteppingInWindDirectionLeadsToTheCorrectIndices), 
		new TestCall(AddingAndRemovingParticlesToWorldCellsLeadsToTheCorrectNumberOfParticles), 
		new TestCall(ConvertingCoordinateSystemLeadsToCorrectCoordinate), 
		new TestCall(FindCellWithNoAnimalsReturnsTheCorrectIndex), 
		new TestCall(DistanceBetweenTwoCellsIsCorrectlyCalculated), 
		new TestCall(MovingToACellActuallyGetsYouCloser)};
	}

	/// <summary>
	/// Adapts a Func&lt;bool&gt; to ICallable; Call ignores its arguments and returns the boxed
	/// result.
	/// </summary>
	private class TestCall : Boo.Lang.ICallable {
		private readonly System.Func<bool> test;

		public TestCall(System.Func<bool> test) {
			this.test = test;
		}

		public object Call(object[] args) {
			return test();
		}
	}

	public virtual PlantDefinition CreateSimplePlantDefinition() {
		LeafDefinition leaf = new LeafDefinition(0, "basicLeaf");
		BranchPartDefinition branch1 = new BranchPartDefinition(15, new Vector2(0, 0), 0.8f);
		BranchPartDefinition branch2 = new BranchPartDefinition(15, new Vector2(0, 0), 0.7f);
		BranchPartDefinition branch3 = new BranchPartDefinition(15, new Vector2(0, 0), 0.7f);
		// The same leaf instance is attached on the North side of all three branch parts.
		branch1.children[BranchPartSide.North] = leaf;
		branch2.children[BranchPartSide.North] = leaf;
		branch3.children[BranchPartSide.North] = leaf;
		return new PlantDefinition(5) {stem = new BranchPartDefinition[]{branch1, branch2, branch3}, rootDepth = 10, rootCoverage = 10};
	}

	public virtual AnimalDefinition CreateSimpleAnimal() {
		var definition = new AnimalDefinition();
		// Three torso parts, each created with the arguments (0, 2), carry a limb and several
		// mouths on different sides.
		definition.torso = new TorsoPartDefinition[]{new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2)};
		definition.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
		definition.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0, "basicMouth");
		definition.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "carnivore");
		definition.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
		definition.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "carnivore");
		return definition;
	}

	public virtual WorldArea CreateSimpleWorldArea() {
		var plantDefinition = CreateSimplePlantDefinition();
		
		var livingPlant = new LivingPlant(plantDefinition, 0, 0, 0, 0, 1, false);
		WorldArea worldArea = new WorldArea();
		worldArea.FillCells();
		// One LivingPlant object fills three cells; cell 58 stays empty, which
		// CloningAWorldAreaLeadsToTheSameArea relies on.
		worldArea.cells[55].plant = livingPlant;
		worldArea.cells[60].plant = livingPlant;
		worldArea.cells[65].plant = livingPlant;
		worldArea.UpdateLists();
		return worldArea;
	}

	public virtual bool CloningAWorldCellLeadsToTheSameCell(){
		var worldCell = new WorldCell(0, 0, 0, 0, 0);
		var plantDefinition = CreateSimplePlantDefinition();
		var livingPlant = new LivingPlant(plantDefinition, 0, 0, 0, 0, 1, false);
		worldCell.plant = livingPlant;
		var fruit = new LivingFruit(plantDefinition);
		// The same fruit instance is added twice, and the check expects two particles on the
		// original cell.
		worldCell.AddParticle(fruit);worldCell.AddParticle(fruit);
		var newCell = worldCell.Clone();

		// The plant check uses reference equality, so the cloned cell must keep the very same
		// plant object.
		return AssertAndComplete(newCell.bottomLevel && newCell.plant == livingPlant && worldCell.particles.Length == 2, MethodBase.GetCurrentMethod());
	}

    public virtual bool CloningAWorldAreaLeadsToTheSameArea(){
    	WorldArea worldArea = CreateSimpleWorldArea();
        worldArea.ownDepth = 3;
        var theClone = worldArea.Clone();

		return AssertAndComplete(theClone.ownDepth == 3 && theClone.cells[55].plant != null && theClone.cells[58].plant == null && theClone.cells[60].plant != null, MethodBase.GetCurrentMethod());
    }

	public virtual bool AfterFillingCellsNoCellsAreEmpty(){
		WorldArea worldArea = new WorldArea();
		WorldArea worldArea2 = new WorldArea(); 
		worldArea2.FillCells();

		var emptyCellInFilled = false;
		foreach(WorldCell cell in worldArea2.cells){if (cell == null){emptyCellInFilled = true; break;}}
		// An area that was never filled must still have a cells array, with nulls at the sampled
		// indices.
		return AssertAndComplete(worldArea.cells[20] == null && worldArea.cells[40] == null && worldArea.cells[60] == null && !emptyCellInFilled, MethodBase.GetCurrentMethod());
	}

	public virtual bool UpdatingListsLeadsToTheCorrectLists(){
		var plantDefinition = CreateSimplePlantDefinition();
		var livingPlant = new LivingPlant(plantDefinition, 0, 0, 0, 0, 1, false);
		WorldArea worldArea = new WorldArea();
		worldArea.FillCells();
		worldArea.cells[55].plant = livingPlant;
		worldArea.cells[55].AddParticle(new LivingFruit(plantDefinition));
		worldArea.cells[60].plant = livingPlant;
		worldArea.cells[65].plant = livingPlant;
		worldArea.cells[66].AddParticle(new LivingFruit(plantDefinition));
		worldArea.UpdateLists();
		// The plant list counts per cell, so one plant object in three cells gives 3, and the
		// fruits in cells 55 and 66 give 2 particles.
		return AssertAndComplete(worldArea.allPlants.Length == 3 && worldArea.allParticles.Length == 2, MethodBase.GetCurrentMethod());
	}

	public virtual bool SteppingInWindDirectionLeadsToTheCorrectIndices(){
		int eIndex = WorldArea.StepFromCellWithIndexInDirection(1, WindDirection.East);
		int seIndex = WorldArea.StepFromCellWithIndexInDirection(34, WindDirection.SouthEast);
		int swIndex = WorldArea.StepFromCellWithIndexInDirection(56, WindDirection.SouthWest);
		int nIndex = WorldArea.StepFromCellWithIndexInDirection(44, WindDirection.North);
		// With ten cells per row, East is +1, SouthEast is +11 (34 to 45), SouthWest is +9 (56 to
		// 65) and North is −10 (44 to 34).
		return AssertAndComplete(eIndex == 2 && seIndex == 45 && swIndex == 65 && nIndex == 34, MethodBase.GetCurrentMethod());
	}

	public virtual bool AddingAndRemovingParticlesToWorldCellsLeadsToTheCorrectNumberOfParticles(){
		var worldCell = new WorldCell(0, 0, 0, 0, 0);
		var plantDefinition = CreateSimplePlantDefinition();

		var fruit1 = new LivingFruit(plantDefinition);
		var fruit2 = new LivingFruit(plantDefinition);
		var fruit3 = new LivingFruit(plantDefinition);
		var fruit4 = new LivingFruit(plantDefinition);
		var fruit5 = new LivingFruit(plantDefinition);
		var fruit6 = new LivingFruit(plantDefinition);
		worldCell.AddParticle(fruit1);
		worldCell.AddParticle(fruit2);
		
		int testLength = worldCell.particles.Length;
		// Removing one of two fruits leaves 1. Re-adding it plus four more gives 6, and removing
		// fruit4 leaves 5.
		worldCell.RemoveParticle(fruit1);
		
		int testLengthAfterRemove = worldCell.particles.Length;
		worldCell.AddParticle(fruit1);
		worldCell.AddParticle(fruit3);worldCell.AddParticle(fruit4);worldCell.AddParticle(fruit5);worldCell.AddParticle(fruit6);
		worldCell.RemoveParticle(fruit4);
		int testLength2 = worldCell.particles.Length;
		return AssertAndComplete(testLength == 2 && testLengthAfterRemove == 1 && testLength2 == 5, MethodBase.GetCurrentMethod());
	}

	public virtual bool ConvertingCoordinateSystemLeadsToCorrectCoordinate(){
		// Row and column are each halved with integer division and rejoined with a row width of 5.
		// For 33, row 3 and column 3 become 1 and 1, giving 1×5+1 = 6. For 78, 7 and 8 become 3
		// and 4, giving 19.
		AssertEquals(WorldArea.ConvertFromMaxTenCoordinateSystemToMaxFiveCoordinateSystem(33), 6);
		AssertEquals(WorldArea.ConvertFromMaxTenCoordinateSystemToMaxFiveCoordinateSystem(18), 4);
		AssertEquals(WorldArea.ConvertFromMaxTenCoordinateSystemToMaxFiveCoordinateSystem(78), 19);
		AssertEquals(WorldArea.ConvertFromMaxTenCoordinateSystemToMaxFiveCoordinateSystem(93), 21);
		AssertEquals(WorldArea.ConvertFromMaxTenCoordinateSystemToMaxFiveCoordinateSystem(99), 24);
		return Complete(MethodBase.GetCurrentMethod());
	}

	public virtual bool FindCellWithNoAnimalsReturnsTheCorrectIndex(){
		var worldArea = CreateSimpleWorldArea();
        var animal = new LivingAnimal(CreateSimpleAnimal(), false);
        worldArea.cells[44].animal = animal;
        worldArea.cells[45].animal = animal;
        worldArea.cells[46].animal = animal;
        worldArea.cells[54].animal = animal;
        worldArea.cells[55].animal = animal;
        worldArea.cells[56].animal = animal;
        worldArea.cells[64].animal = animal;
        worldArea.cells[65].animal = animal;
        // Every neighbour of 55 except 66 holds an animal. The method is expected to return the
        // cell object itself, not its index.
        AssertEquals(worldArea.FindCellWithNoAnimalsAdjacentToCellWithIndex(55), worldArea.cells[66]);
		return Complete(MethodBase.GetCurrentMethod());
	}

	public virtual bool DistanceBetweenTwoCellsIsCorrectlyCalculated(){
		AssertApproximately(WorldArea.DistanceBetweenTwoCells(1, 2), 1);
		// Distances are Euclidean between (row, column) pairs. From 0 to 99 is 9√2 ≈ 12.728, and
		// from 10 at (1,0) to 55 at (5,5) is √41 ≈ 6.403.
		AssertApproximately(WorldArea.DistanceBetweenTwoCells(0, 99), 12.72792f);
		AssertApproximately(WorldArea.DistanceBetweenTwoCells(33, 44), 1.414214f);
		AssertApproximately(WorldArea.DistanceBetweenTwoCells(10, 55), 6.403124f);
		AssertApproximately(WorldArea.DistanceBetweenTwoCells(55, 10), 6.403124f);//same as above, just for testing
		return Complete(MethodBase.GetCurrentMethod());
	}

	public virtual bool MovingToACellActuallyGetsYouCloser(){
		// All calls pass 1 as the third argument. False moves one step toward the target and true
		// moves one step away.
		AssertEquals(WorldArea.MoveInDirectionOfCell(1, 3, 1, false), 2);
        AssertEquals(WorldArea.MoveInDirectionOfCell(1, 3, 1, true), 0);
        AssertEquals(WorldArea.MoveInDirectionOfCell(1, 5, 1, false), 2);
        AssertEquals(WorldArea.MoveInDirectionOfCell(1, 5, 1, true), 0);

        AssertEquals(WorldArea.MoveInDirectionOfCell(10, 30, 1, false), 20);
        AssertEquals(WorldArea.MoveInDirectionOfCell(10, 30, 1, true), 0);
        AssertEquals(WorldArea.MoveInDirectionOfCell(10, 50, 1, false), 20);
        AssertEquals(WorldArea.MoveInDirectionOfCell(10, 50, 1, true), 0);

        // From 20 at (2,0) toward 52 at (5,2), both row and column increase, giving 31. Moving
        // away gives 10, because the column cannot go below 0.
        AssertEquals(WorldArea.MoveInDirectionOfCell(20, 52, 1, false), 31);
        AssertEquals(WorldArea.MoveInDirectionOfCell(20, 52, 1, true), 10);
        AssertEquals(WorldArea.MoveInDirectionOfCell(23, 55, 1, true), 12);
        AssertEquals(WorldArea.MoveInDirectionOfCell(52, 20, 1, false), 41);
        // From 52 at (5,2) away from 20, row and column both grow to (6,3), giving 63. From 0 away
        // from 55, the cell cannot move and stays 0.
        AssertEquals(WorldArea.MoveInDirectionOfCell(52, 20, 1, true), 63);
        AssertEquals(WorldArea.MoveInDirectionOfCell(0, 55, 1, true), 0);
        return Complete(MethodBase.GetCurrentMethod());
	}
}
