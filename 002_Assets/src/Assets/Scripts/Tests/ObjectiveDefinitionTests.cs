/*
 * Self-checks for objective and milestone logic, run through a TestCollectionObject. GetTests
 * wraps each bool-returning test in a TestCallable. Each test builds objectives, milestones or a
 * small world by hand, then reports through AssertAndComplete, or through AssertEquals followed by
 * Complete. CreateSimplePlantDefinition and CreateSimpleTimeLine supply the fixtures for the
 * goal-species test.
 */
using System;
using System.Reflection;
using SimpleJSON;

[Serializable]
public class ObjectiveDefinitionTests : TestCollectionObject
{
	/// <summary>
	/// Adapts a parameterless bool test to the ICallable interface the collection returns; Call
	/// ignores its arguments and returns the test's result boxed.
	/// </summary>
	private sealed class TestCallable : Boo.Lang.ICallable
	{
		private readonly Func<bool> test;
		public TestCallable(Func<bool> test)
		{
			this.test = test;
		}
		public object Call(object[] args)
		{
			return this.test();
		}
	}
	public ObjectiveDefinitionTests()
	{
	}
	public override Boo.Lang.ICallable[] GetTests()
	{
		// Lists the five tests in the order they are handed to the collection; a new test needs
		// its own TestCallable entry here.
		return new Boo.Lang.ICallable[]{new TestCallable(this.ObjectivesAreUpdatedCorrectly), new TestCallable(this.ObjectivesBuildTheCorrectNumberDescriptions), new TestCallable(this.UpdateWhetherCompletedOnlyReturnsTrueWhenSomethingChanges), new TestCallable(this.CorrectTextualDescriptionsAreGiven), new TestCallable(this.GoalSpeciesCheckAcceptsTheCorrectSpecies)};
	}
	/// <summary>
	/// Three stem parts each carry the same leaf instance on their north side, and only the third
	/// also has ovules, on its south and west sides.
	/// </summary>
	public virtual PlantDefinition CreateSimplePlantDefinition()
	{
		LeafDefinition leafDefinition = new LeafDefinition(0, "basicLeaf");
		leafDefinition.sunLightCaught = 2;
		leafDefinition.minimumTemperature = -100;
		leafDefinition.maximumTemperature = 100;
		leafDefinition.windResistance = 100;
		OvuleDefinition ovuleDefinition = new OvuleDefinition("basicOvule");
		BranchPartDefinition branchPartDefinition = new BranchPartDefinition(15, new UnityEngine.Vector2(0f, 0f), 0.8f);
		BranchPartDefinition branchPartDefinition2 = new BranchPartDefinition(15, new UnityEngine.Vector2(0f, 0f), 0.7f);
		BranchPartDefinition branchPartDefinition3 = new BranchPartDefinition(15, new UnityEngine.Vector2(0f, 0f), 0.7f);
		branchPartDefinition.children[BranchPartSide.North] = leafDefinition;
		branchPartDefinition2.children[BranchPartSide.North] = leafDefinition;
		branchPartDefinition3.children[BranchPartSide.North] = leafDefinition;
		branchPartDefinition3.children[BranchPartSide.South] = ovuleDefinition;
		branchPartDefinition3.children[BranchPartSide.West] = ovuleDefinition;
		PlantDefinition plantDefinition = new PlantDefinition(5);
		plantDefinition.stem = new BranchPartDefinition[]{
			branchPartDefinition,
			branchPartDefinition2,
			branchPartDefinition3
		};
		plantDefinition.rootDepth = 10;
		plantDefinition.rootCoverage = 10;
		return plantDefinition;
	}
	/// <summary>
	/// Places one plant in cell 55 of a filled area and refreshes its lists, then clones that area.
	/// Today therefore holds two areas, and the second is a copy taken after UpdateLists ran.
	/// </summary>
	public virtual TimeLine CreateSimpleTimeLine()
	{
		PlantDefinition definition = this.CreateSimplePlantDefinition();
		LivingPlant plant = new LivingPlant(definition, 0, 0.7f, 1, 1, 1, false);
		// The single area passed to the constructor is replaced below by the two prepared areas.
		TimeLine timeLine = new TimeLine(new WorldArea[]{new WorldArea()});
		WorldArea area = new WorldArea();
		area.FillCells();
		area.cells[55].plant = plant;
		area.UpdateLists();
		WorldArea area2 = area.Clone();
		timeLine.today.areas = new WorldArea[]{area, area2};
		return timeLine;
	}
	/// <summary>
	/// Expects 2 of 4 to be unmet, 3 of 3 to be met, and 3 of 3 to be unmet once currentTime 10 is
	/// past deadline 5; the nested conditions pass only if all three hold.
	/// </summary>
	public virtual bool ObjectivesAreUpdatedCorrectly()
	{
		ObjectiveDefinition objectiveDefinition = new ObjectiveDefinition();
		objectiveDefinition.requiredNumber = 4;
		objectiveDefinition.currentNumber = 2;
		objectiveDefinition.UpdateWhetherThisObjectiveIsCurrentlyMet();
		ObjectiveDefinition objectiveDefinition2 = new ObjectiveDefinition();
		objectiveDefinition2.requiredNumber = 3;
		objectiveDefinition2.currentNumber = 3;
		objectiveDefinition2.UpdateWhetherThisObjectiveIsCurrentlyMet();
		ObjectiveDefinition objectiveDefinition3 = new ObjectiveDefinition();
		objectiveDefinition3.requiredNumber = 3;
		objectiveDefinition3.currentNumber = 3;
		objectiveDefinition3.currentTime = 10;
		objectiveDefinition3.deadline = 5;
		objectiveDefinition3.UpdateWhetherThisObjectiveIsCurrentlyMet();
		bool condition;
		if (!objectiveDefinition.currentlyMet)
		{
			condition = objectiveDefinition2.currentlyMet;
		}
		else
		{
			condition = false;
		}
		if (condition)
		{
			condition = !objectiveDefinition3.currentlyMet;
		}
		else
		{
			condition = false;
		}
		return this.AssertAndComplete(condition, MethodBase.GetCurrentMethod());
	}
	/// <summary>
	/// An unmet objective shows current/required, as "2/4 ". A met one shows required/required, so
	/// 3 of 6 marked met reads "6/6 ". Both expected strings end in a space.
	/// </summary>
	public virtual bool ObjectivesBuildTheCorrectNumberDescriptions()
	{
		ObjectiveDefinition objectiveDefinition = new ObjectiveDefinition();
		objectiveDefinition.requiredNumber = 4;
		objectiveDefinition.currentNumber = 2;
		ObjectiveDefinition objectiveDefinition2 = new ObjectiveDefinition();
		objectiveDefinition2.requiredNumber = 6;
		objectiveDefinition2.currentNumber = 3;
		objectiveDefinition2.currentlyMet = true;
		bool condition;
		if (objectiveDefinition.GetNumberDescription() == "2/4 ")
		{
			condition = (objectiveDefinition2.GetNumberDescription() == "6/6 ");
		}
		else
		{
			condition = false;
		}
		return this.AssertAndComplete(condition, MethodBase.GetCurrentMethod());
	}
	/// <summary>
	/// UpdateWhetherCompleted must report a change only once. It should give false while the
	/// objective is unmet, true on the call where it becomes met, and false when called again with
	/// nothing changed.
	/// </summary>
	public virtual bool UpdateWhetherCompletedOnlyReturnsTrueWhenSomethingChanges()
	{
		ObjectiveDefinition objectiveDefinition = new ObjectiveDefinition();
		objectiveDefinition.currentlyMet = false;
		MilestoneDefinition milestoneDefinition = new MilestoneDefinition();
		milestoneDefinition.objectives = new ObjectiveDefinition[]{objectiveDefinition};
		bool newlyCompletedWhileObjectiveNotMet = milestoneDefinition.UpdateWhetherCompleted();
		objectiveDefinition.currentlyMet = true;
		bool newlyCompletedOnceObjectiveMet = milestoneDefinition.UpdateWhetherCompleted();
		bool newlyCompletedAgain = milestoneDefinition.UpdateWhetherCompleted();
		bool condition;
		if (!newlyCompletedWhileObjectiveNotMet && newlyCompletedOnceObjectiveMet)
		{
			condition = !newlyCompletedAgain;
		}
		else
		{
			condition = false;
		}
		return this.AssertAndComplete(condition, MethodBase.GetCurrentMethod());
	}
	/// <summary>
	/// One objective is reused while its type and goal-species fields change, so each pair of
	/// expected strings also depends on values set earlier. After deadline -1, goalSpeciesAge 100
	/// and measurementTime 10 are set, the expected texts drop the age phrase and name year 10
	/// instead of a deadline.
	/// </summary>
	public virtual bool CorrectTextualDescriptionsAreGiven()
	{
		ObjectiveDefinition objectiveDefinition = new ObjectiveDefinition();
		objectiveDefinition.currentNumber = 2;
		objectiveDefinition.requiredNumber = 3;
		objectiveDefinition.deadline = 300;
		objectiveDefinition.objectiveType = ObjectiveType.NumberOfSpeciesThatAreACenturyOld;
		this.AssertEquals(objectiveDefinition.GetTextualUpdate(), "2/3 species active at the same time for at least 100 years");
		this.AssertEquals(objectiveDefinition.GetFullTextualDescription(), "Make sure that 3 species have been alive at the same time for a century, before the year 300.");
		objectiveDefinition.objectiveType = ObjectiveType.NumberOfGoalSpecies;
		objectiveDefinition.goalSpeciesRequireLeaves = true;
		objectiveDefinition.goalSpeciesAge = 123;
		objectiveDefinition.goalSpeciesRequireLocationWithIndex = 2;
		objectiveDefinition.goalSpeciesLocationName = "in Seatle";
		this.AssertEquals(objectiveDefinition.GetTextualUpdate(), "2/3  leaved species active for at least 123 years in Seatle");
		this.AssertEquals(objectiveDefinition.GetFullTextualDescription(), "Make sure that 3 species with leaves survive 123 years in Seatle, before the year 300.");
		objectiveDefinition.deadline = -1;
		objectiveDefinition.goalSpeciesAge = 100;
		objectiveDefinition.measurementTime = 10;
		this.AssertEquals(objectiveDefinition.GetTextualUpdate(), "2/3  leaved species active in Seatle");
		this.AssertEquals(objectiveDefinition.GetFullTextualDescription(), "Make sure that 3 species with leaves are still alive in Seatle in the year 10.");
		return this.Complete(MethodBase.GetCurrentMethod());
	}
	/// <summary>
	/// Adds two species to today's list: index 0 is a plant with leaves and index 1 is an animal
	/// without. Only species 1 is recorded in area 1. The test then checks the leaf, animal and
	/// location requirements alone and combined.
	/// </summary>
	public virtual bool GoalSpeciesCheckAcceptsTheCorrectSpecies()
	{
		TimeLine timeLine = this.CreateSimpleTimeLine();
		ObjectiveDefinition objectiveDefinition = new ObjectiveDefinition();
		objectiveDefinition.goalSpeciesRequireLeaves = true;
		ObjectiveDefinition objectiveDefinition2 = new ObjectiveDefinition();
		objectiveDefinition2.goalSpeciesIsAnimal = true;
		SpeciesDefinition speciesDefinition = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		speciesDefinition.numberOfLivingOrganisms = 5;
		speciesDefinition.hasLeaves = true;
		speciesDefinition.isAnimal = false;
		SpeciesDefinition speciesDefinition2 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		speciesDefinition2.numberOfLivingOrganisms = 5;
		speciesDefinition2.hasLeaves = false;
		speciesDefinition2.isAnimal = true;
		WorldState today = timeLine.today;
		today.allPlantSpecies.Push(speciesDefinition);
		today.allPlantSpecies.Push(speciesDefinition2);
		// Area 1's species index list holds only 1, so the objectives requiring location index 1
		// match species 1 and not species 0.
		today.allIndicesOfSpeciesPerArea[1] = new UnityScript.Lang.Array(new int[]{
			1
		});
		this.AssertEquals(ObjectiveDefinition.CheckWhetherSpeciesMatchesObjectiveGoalSpecies(0, objectiveDefinition, timeLine), true);
		this.AssertEquals(ObjectiveDefinition.CheckWhetherSpeciesMatchesObjectiveGoalSpecies(0, objectiveDefinition2, timeLine), false);
		this.AssertEquals(ObjectiveDefinition.CheckWhetherSpeciesMatchesObjectiveGoalSpecies(1, objectiveDefinition, timeLine), false);
		this.AssertEquals(ObjectiveDefinition.CheckWhetherSpeciesMatchesObjectiveGoalSpecies(1, objectiveDefinition2, timeLine), true);
		ObjectiveDefinition objectiveDefinition3 = new ObjectiveDefinition();
		objectiveDefinition3.goalSpeciesRequireLocationWithIndex = 1;
		this.AssertEquals(ObjectiveDefinition.CheckWhetherSpeciesMatchesObjectiveGoalSpecies(0, objectiveDefinition3, timeLine), false);
		this.AssertEquals(ObjectiveDefinition.CheckWhetherSpeciesMatchesObjectiveGoalSpecies(1, objectiveDefinition3, timeLine), true);
		ObjectiveDefinition objectiveDefinition4 = new ObjectiveDefinition();
		objectiveDefinition4.goalSpeciesRequireLocationWithIndex = 1;
		objectiveDefinition4.goalSpeciesRequireLeaves = true;
		this.AssertEquals(ObjectiveDefinition.CheckWhetherSpeciesMatchesObjectiveGoalSpecies(0, objectiveDefinition4, timeLine), false);
		this.AssertEquals(ObjectiveDefinition.CheckWhetherSpeciesMatchesObjectiveGoalSpecies(1, objectiveDefinition4, timeLine), false);
		// Changing the flag on a species already in the list makes the combined check pass, so the
		// check reads the species object as it is at call time.
		speciesDefinition2.hasLeaves = true;
		this.AssertEquals(ObjectiveDefinition.CheckWhetherSpeciesMatchesObjectiveGoalSpecies(1, objectiveDefinition4, timeLine), true);
		return this.Complete(MethodBase.GetCurrentMethod());
	}
}
