using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

//Runs one scenario. It lives on an object in the PlantEditor scene and persists from there, passing the player between the
//plant editor, the world and the animal editor, saving the game, unlocking tools as milestones complete and following the
//scenario's tutorial. The OverallController finds it by name, injects the bundles and the callbacks, and destroys it on leaving.
//It is found by its scene's controllers by name too: "PlantEditorController", "AnimalEditorController" and "WorldController".
[Serializable]
public class SaveGameController : MonoBehaviour
{
	public int debugScenarioWithIndex; //the scenario to play when the PlantEditor scene is played directly
	
	[HideInInspector]
	public List<AssetBundle> scenarioBundles;
	[HideInInspector]
	public Hashtable bodyPartBundles;
	
	//what is unlocked, and what has been introduced already (saved with the game)
	[HideInInspector]
	public bool sculptingToolsAreUnlocked;
	[HideInInspector]
	public bool complexBodypartsAreUnlocked;
	[HideInInspector]
	public bool senseBodyPartsAreUnlocked;
	[HideInInspector]
	public bool bodyPartTabsAreUnlocked;
	[HideInInspector]
	public bool mainObjectiveHasBeenShown;
	[HideInInspector]
	public bool soilInfoIntroduced;
	[HideInInspector]
	public bool environmentTabIntroduced;
	
	//tutorial state read from a save game, applied by SetScenario
	[HideInInspector]
	public int loadedTutorialPhaseIndex;
	[HideInInspector]
	public int loadedTutorialStepIndex;
	[HideInInspector]
	public bool loadedTutorialPhaseCompleted;
	
	[HideInInspector]
	public ScenarioDefinition currentScenario;
	[HideInInspector]
	public TutorialController tutorialController;
	[HideInInspector]
	public TimeLine timeLine;
	[HideInInspector]
	public PlantEditorController plantEditorController;
	[HideInInspector]
	public AnimalEditorController animalEditorController;
	[HideInInspector]
	public WorldController worldController;
	
	//callbacks, injected by the OverallController
	[HideInInspector]
	public Action openPlantEditorCallBack;
	[HideInInspector]
	public Action openAnimalEditorCallBack;
	[HideInInspector]
	public Action openWorldCallBack;
	[HideInInspector]
	public Action stopPlaying;
	[HideInInspector]
	public Action saveGameCallBack;
	[HideInInspector]
	public Action<PlantDefinition> createPlantCallBack;
	[HideInInspector]
	public Action<AnimalDefinition> createAnimalCallBack;
	
	//scene flow
	[HideInInspector]
	public string openedScene = string.Empty; //the scene whose controllers have been set up
	[HideInInspector]
	public OrganismDefinition organismToEdit; //opened in the next editor (redesign or mutation), null for a new design
	[HideInInspector]
	public bool organismToEditIsMutation;
	[HideInInspector]
	public OrganismDefinition organismToPlace; //carried around in the world when it opens
	[HideInInspector]
	public List<string> unlockedShapeNames = new List<string>(); //shapes the player has been told are unlocked
	
	public virtual void Start()
	{
		//when the player comes back to the plant editor, its scene brings another save game controller: keep the first one
		if(FindObjectsOfType(typeof(SaveGameController)).Length > 1)
		{
			// This returns before DontDestroyOnLoad, so only the first controller persists.
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this); //so the scenario persists between the editors and the world
		
		var plantEditor = GameObject.Find("PlantEditorController");
		if(plantEditor != null) plantEditorController = plantEditor.GetComponent(typeof(PlantEditorController)) as PlantEditorController;
		
		//the scene is played directly: there is no overall controller to set the scenario
		if(FindObjectOfType(typeof(OverallController)) == null && scenarioBundles != null) SetScenario(debugScenarioWithIndex);
	}
	
	public virtual void Update()
	{
		//set up the controllers of a scene once it has loaded (this runs before their first Update)
		if(currentScenario == null || Application.loadedLevelName == openedScene) return;
		
		// This must be read before openedScene is overwritten. On the scenario's first scene,
		// openedScene is still empty, so OpenPlantEditor skips the steps that SetScenario already
		// did.
		bool openedBefore = openedScene != string.Empty;
		// This is set before opening the scene, so each loaded scene is set up exactly once.
		openedScene = Application.loadedLevelName;
		
		if(GameObject.Find("WorldController") != null) OpenWorld();
		else if(GameObject.Find("AnimalEditorController") != null) OpenAnimalEditor();
		else OpenPlantEditor(openedBefore);
	}
	
	public virtual void SetScenario(int scenarioIndex)
	{
		// The sandbox config is a separate bundle, loaded from the Scenarios folder.
		if(scenarioIndex == 999) //the sandbox: its own config (a bundle the AssetBundleController leaves out) in scenario 0's world, everything unlocked, no objectives
		{
			var sandboxBundle = AssetBundle.LoadFromFile(Path.Combine(Path.Combine(Application.dataPath, "Resources/Scenarios/"), ScenarioDefinition.ScenarioIndexToName(scenarioIndex)));
			currentScenario = ScenarioDefinition.ParsedJsonToScenario(SimpleJSON.JSON.Parse(sandboxBundle.LoadAsset<TextAsset>("config.json").text) as SimpleJSON.JSONClass);
			// The config text has already been read, so the bundle can be unloaded. Passing false
			// keeps the loaded assets.
			sandboxBundle.Unload(false);
			currentScenario.index = 999;
			currentScenario.sandBoxModus = true;
			// With no milestones, nothing unlocks through milestones. The sandbox unlocks through
			// sandBoxModus instead.
			currentScenario.milestones = new MilestoneDefinition[0];
		}
		else currentScenario = new ScenarioImporter().ImportAllScenarios(scenarioBundles, false)[scenarioIndex];
		
		tutorialController = TutorialController.GetTutorialControllerByName(currentScenario.tutorialName);
		if(tutorialController != null && tutorialController.phases != null)
		{
			tutorialController.currentPhaseIndex = loadedTutorialPhaseIndex;
			// The loaded indices must exist in this tutorial's phases and steps, or this throws. A
			// new game uses phase 0, step 0.
			tutorialController.phases[loadedTutorialPhaseIndex].currentStepIndex = loadedTutorialStepIndex;
			tutorialController.phases[loadedTutorialPhaseIndex].completed = loadedTutorialPhaseCompleted;
			if(mainObjectiveHasBeenShown) tutorialController.phases[loadedTutorialPhaseIndex].startWithPause = false; //a loaded game shows no main objective to wait for
		}
		
		if(currentScenario.bodyPartTabsEnabled || currentScenario.sandBoxModus) bodyPartTabsAreUnlocked = true;
		UpdateUnlocks();
		
		// The rest needs a plant editor in the current scene.
		if(plantEditorController == null) return;
		UpdateUnlockedFunctionalityForThePlantEditor();
		
		if(!mainObjectiveHasBeenShown && !currentScenario.sandBoxModus)
		{
			plantEditorController.ShowMainObjectiveView(currentScenario.objective.GetFullTextualDescription());
			// This is set so the main objective shows once per game, and it is saved with it.
			mainObjectiveHasBeenShown = true;
		}
		ShowTutorialStepIfInScene(TutorialScene.PlantEditor);
	}
	
	public virtual void UpdateUnlocks()
	{
		// These are OR-ed with the current values, so an unlock is never taken back. This keeps a
		// flag that was loaded or set by debug mode.
		sculptingToolsAreUnlocked = sculptingToolsAreUnlocked || CheckWhetherSculptingToolsAreAlreadyUnlocked();
		complexBodypartsAreUnlocked = complexBodypartsAreUnlocked || CheckWhetherComplexPlantBodyPartsAreAlreadyUnlocked();
		senseBodyPartsAreUnlocked = senseBodyPartsAreUnlocked || CheckWhetherSenseBodyPartsAreAlreadyUnlocked();
	}
	
	public virtual bool CheckWhetherSculptingToolsAreAlreadyUnlocked()
	{
		return CheckWhetherMilestoneThatUnlocksIsCompleted(UnlockType.SculptingTools);
	}
	
	public virtual bool CheckWhetherComplexPlantBodyPartsAreAlreadyUnlocked()
	{
		return CheckWhetherMilestoneThatUnlocksIsCompleted(UnlockType.Branches);
	}
	
	public virtual bool CheckWhetherSenseBodyPartsAreAlreadyUnlocked()
	{
		return CheckWhetherMilestoneThatUnlocksIsCompleted(UnlockType.SenseBodyParts);
	}
	
	public virtual bool CheckWhetherMilestoneThatUnlocksIsCompleted(UnlockType unlockType)
	{
		foreach(MilestoneDefinition milestone in currentScenario.milestones)
			if(milestone.completed && System.Array.IndexOf(milestone.unlocks, unlockType) != -1) return true;
		return false;
	}
	
	public virtual void UpdateUnlockedFunctionalityForThePlantEditor()
	{
		// The sandbox unlocks tools in the editor without changing the saved flags.
		plantEditorController.sculptingToolsAreUnlocked = sculptingToolsAreUnlocked || currentScenario.sandBoxModus;
		plantEditorController.complexBodyPartsAreUnlocked = complexBodypartsAreUnlocked || currentScenario.sandBoxModus;
		plantEditorController.bodyPartsAreUnlocked = bodyPartTabsAreUnlocked;
		plantEditorController.environmentToolsEnabled = currentScenario.environmentFeaturesEnabled;
		plantEditorController.edibilityFeaturesEnabled = currentScenario.edibilityFeaturesEnabled;
		plantEditorController.sexualPlantOrgansEnabled = currentScenario.sexualPlantOrgansEnabled;
		plantEditorController.sandBoxModus = currentScenario.sandBoxModus;
		plantEditorController.uiView.SetEnvironmentTabActivity(currentScenario.environmentFeaturesEnabled);
		plantEditorController.uiView.SetEdibilityTabActivity(currentScenario.edibilityFeaturesEnabled);
		// The tabs are only ever made visible here, never hidden.
		if(bodyPartTabsAreUnlocked) plantEditorController.uiView.SetBodyPartTabsVisibility(true, complexBodypartsAreUnlocked || currentScenario.sandBoxModus, currentScenario.sexualPlantOrgansEnabled);
		if(plantEditorController.initialized) plantEditorController.UpdateUnlockedFunctionality(); //otherwise its initialization does
	}
	
	public virtual void OpenPlantEditor(bool openedBefore)
	{
		// The scene must contain a "PlantEditorController", since Update calls this for any scene
		// without a world or animal editor.
		plantEditorController = GameObject.Find("PlantEditorController").GetComponent(typeof(PlantEditorController)) as PlantEditorController;
		
		plantEditorController.plantReady = new CallableDelegate(PlantIsReady);
		plantEditorController.cancelEditor = new CallableDelegate(CancelEditor);
		plantEditorController.unlockBodyPartTabsCallBack = new CallableDelegate(delegate() { bodyPartTabsAreUnlocked = true; });
		plantEditorController.metTutorialCondition = new CallableDelegate(delegate(string stepName) { MetTutorialCondition(stepName); });
		BindEditorCallBacks(plantEditorController);
		plantEditorController.existingPlantSpecies = GetSpecies(false);
		plantEditorController.allExistingSpecies = GetAllSpecies();
		// timeLine stays null until the world has been opened once.
		plantEditorController.cancelButtonAvailable = timeLine != null; //there is a world to return to
		plantEditorController.uiView.SetCancelButtonActivity(plantEditorController.cancelButtonAvailable);
		
		if(!openedBefore) return; //the scenario's first scene: the overall controller announced it, and SetScenario set it up
		
		if(openPlantEditorCallBack != null) openPlantEditorCallBack();
		UpdateUnlocks();
		UpdateUnlockedFunctionalityForThePlantEditor();
		// A redesign passes null as the second argument, and a mutation passes the same definition
		// again.
		if(organismToEdit != null) plantEditorController.ChangePlantBeingEdited(organismToEdit as PlantDefinition, organismToEditIsMutation ? organismToEdit as PlantDefinition : null);
		ShowTutorialStepIfInScene(TutorialScene.PlantEditor);
	}
	
	public virtual void OpenAnimalEditor()
	{
		animalEditorController = GameObject.Find("AnimalEditorController").GetComponent(typeof(AnimalEditorController)) as AnimalEditorController;
		
		animalEditorController.animalReady = new CallableDelegate(AnimalIsReady);
		animalEditorController.cancelEditor = new CallableDelegate(CancelEditor);
		BindEditorCallBacks(animalEditorController);
		animalEditorController.existingAnimalSpecies = GetSpecies(true);
		animalEditorController.allExistingSpecies = GetAllSpecies();
		UpdateUnlocks(); //milestones may have been completed in the world since
		animalEditorController.senseBodyPartsAreUnlocked = senseBodyPartsAreUnlocked || currentScenario.sandBoxModus;
		animalEditorController.sandBoxModus = currentScenario.sandBoxModus;
		
		if(openAnimalEditorCallBack != null) openAnimalEditorCallBack();
		animalEditorController.UpdateUnlockedFunctionality();
		if(organismToEdit != null) animalEditorController.ChangeAnimalBeingEdited(organismToEdit as AnimalDefinition, organismToEditIsMutation ? organismToEdit as AnimalDefinition : null);
	}
	
	public virtual void BindEditorCallBacks(AbstractEditorController editorController)
	{
		// args[0] is the shape name.
		editorController.checkIfShapeNameIsJustUnlocked = new CallableDelegate(delegate(object[] args) { return CheckIfShapeNameIsJustUnlocked(args[0] as string); });
	}
	
	public virtual object CheckIfShapeNameIsJustUnlocked(string shapeName)
	{
		// This returns true only the first time a shape name is asked about.
		if(unlockedShapeNames.Contains(shapeName)) return false;
		unlockedShapeNames.Add(shapeName);
		return true;
	}
	
	public virtual void OpenWorld()
	{
		worldController = GameObject.Find("WorldController").GetComponent(typeof(WorldController)) as WorldController;
		worldController.view.scenarioBundles = scenarioBundles;
		if(openWorldCallBack != null) openWorldCallBack(); //the overall controller hands the bundles to the world's views
		
		// This must be read before a time line is created below.
		bool firstVisit = timeLine == null;
		worldController.currentScenario = currentScenario;
		// The time line lives on this persistent controller, so the world carries over between the
		// editors.
		if(firstVisit) timeLine = worldController.CreateEmptyTimeLine();
		//a loaded time line has neither the scenario's events nor mutators, and holds today only (the days before it are empty states): the world animates from today
		timeLine.events = currentScenario.events;
		// Mutators are prepared once per time line, and only with evolution.
		if(timeLine.evolution && timeLine.plantMutator == null) timeLine.PrepareMutators(worldController.bodyPartBundles);
		// When the state before today is empty, it is replaced by today, so the first animated
		// step goes from today to today. For example, a loaded line of 5 states gets state 3 set
		// to today, and the animation starts without showing an empty world.
		if(timeLine.line.Count > 1 && (timeLine.line[timeLine.line.Count - 2] as WorldState).areas == null) timeLine.line[timeLine.line.Count - 2] = timeLine.today;
		worldController.SetTimeLine(timeLine);
		worldController.SetScenario(currentScenario);
		worldController.CollectAllObjectives();
		
		worldController.createPlant = new CallableDelegate(delegate() { OpenEditor("PlantEditor", null, false); });
		worldController.createAnimal = new CallableDelegate(delegate() { OpenEditor("AnimalEditor", null, false); });
		worldController.redesignPlant = new CallableDelegate(delegate() { OpenEditor("PlantEditor", worldController.organismToEdit, false); });
		worldController.redesignAnimal = new CallableDelegate(delegate() { OpenEditor("AnimalEditor", worldController.organismToEdit, false); });
		worldController.mutateFruit = new CallableDelegate(delegate() { OpenEditor("PlantEditor", worldController.organismToEdit, true); });
		worldController.mutateBaby = new CallableDelegate(delegate() { OpenEditor("AnimalEditor", worldController.organismToEdit, true); });
		worldController.goToMainMenu = new CallableDelegate(delegate() { if(stopPlaying != null) stopPlaying(); });
		worldController.save = new CallableDelegate(SaveGame);
		worldController.metTutorialCondition = new CallableDelegate(delegate(string stepName) { MetTutorialCondition(stepName); });
		worldController.enterDebugModus = new CallableDelegate(EnterDebugModus);
		
		if(firstVisit) worldController.view.StartCameraIntroAnimation();
		//the first milestone is shown once the first organism has been placed (and Done pressed)
		worldController.firstMilestoneNeedsToBeShown = !currentScenario.sandBoxModus && timeLine.today.allPlantSpecies.Count + timeLine.today.allAnimalSpecies.Count == 0;
		// organismToEditIsMutation still holds the value set by OpenEditor.
		if(organismToPlace is PlantDefinition) worldController.StartCarryingAroundPlant(organismToPlace as PlantDefinition, !firstVisit, !organismToEditIsMutation);
		else if(organismToPlace is AnimalDefinition) worldController.StartCarryingAroundAnimal(organismToPlace as AnimalDefinition, !firstVisit, !organismToEditIsMutation);
		// Both are cleared so that a later visit neither places nor edits the same organism again.
		organismToPlace = null;
		organismToEdit = null;
		
		//a world step of the tutorial follows the first milestone's alert, or shows now
		string stepName = GetTutorialStepNameInScene(TutorialScene.World);
		if(worldController.firstMilestoneNeedsToBeShown) worldController.tutorialStepToShow = stepName;
		else if(stepName != string.Empty) worldController.ShowTutorial(stepName);
	}
	
	public virtual void OpenEditor(string sceneName, OrganismDefinition organism, bool mutation)
	{
		organismToEdit = organism;
		organismToEditIsMutation = mutation;
		// Update sees the new loadedLevelName after the load and sets the scene up.
		Application.LoadLevel(sceneName);
	}
	
	public virtual void PlantIsReady()
	{
		// OpenWorld picks this up once the World scene has loaded.
		organismToPlace = plantEditorController.plantDefinition;
		if(createPlantCallBack != null) createPlantCallBack(plantEditorController.plantDefinition);
		Application.LoadLevel("World");
	}
	
	public virtual void AnimalIsReady()
	{
		organismToPlace = animalEditorController.animalDefinition;
		if(createAnimalCallBack != null) createAnimalCallBack(animalEditorController.animalDefinition);
		Application.LoadLevel("World");
	}
	
	public virtual void CancelEditor()
	{
		// Nothing is carried, and OpenWorld clears organismToEdit.
		organismToPlace = null;
		Application.LoadLevel("World");
	}
	
	public virtual SpeciesDefinition[] GetSpecies(bool animals)
	{
		// Before the world has been opened there are no species.
		if(timeLine == null) return new SpeciesDefinition[0];
		var species = animals ? timeLine.today.allAnimalSpecies : timeLine.today.allPlantSpecies;
		return species.ToBuiltin(typeof(SpeciesDefinition)) as SpeciesDefinition[];
	}
	
	public virtual SpeciesDefinition[] GetAllSpecies()
	{
		var plantSpecies = GetSpecies(false);
		var animalSpecies = GetSpecies(true);
		// Plants come first, then animals. For example, 3 plants and 2 animals give animals at
		// indices 3 and 4.
		var allSpecies = new SpeciesDefinition[plantSpecies.Length + animalSpecies.Length];
		plantSpecies.CopyTo(allSpecies, 0);
		animalSpecies.CopyTo(allSpecies, plantSpecies.Length);
		return allSpecies;
	}
	
	//tutorial: the next phase begins once the tools its steps point at are unlocked (so the current step is one to show, as a loaded game
	//shows it), and a step shows in the scene its phase belongs to
	public virtual string GetTutorialStepNameInScene(TutorialScene scene)
	{
		if(tutorialController == null || tutorialController.phases == null) return string.Empty;
		// The last phase is never advanced past, which keeps currentPhaseIndex + 1 inside phases.
		if(tutorialController.phases[tutorialController.currentPhaseIndex].completed && tutorialController.currentPhaseIndex < tutorialController.phases.Length - 1)
		{
			string nextStepName = tutorialController.phases[tutorialController.currentPhaseIndex + 1].stepNames[0];
			// A phase whose first step is "displacement" waits for the sculpting tools, and one
			// starting with "branch" waits for the complex body parts. Until then, the completed
			// phase stays current. At most one phase is advanced per call.
			if((nextStepName != "displacement" || sculptingToolsAreUnlocked) && (nextStepName != "branch" || complexBodypartsAreUnlocked)) tutorialController.currentPhaseIndex++;
		}
		if(tutorialController.phases[tutorialController.currentPhaseIndex].scene != scene) return string.Empty;
		return tutorialController.GetCurrentStepName();
	}
	
	public virtual void ShowTutorialStepIfInScene(TutorialScene scene)
	{
		string stepName = GetTutorialStepNameInScene(scene);
		if(stepName == string.Empty) return;
		
		// Only the first step of a phase can start with a pause.
		bool startWithPause = tutorialController.phases[tutorialController.currentPhaseIndex].startWithPause && tutorialController.phases[tutorialController.currentPhaseIndex].currentStepIndex == 0;
		if(scene == TutorialScene.PlantEditor) plantEditorController.ShowTutorial(stepName, startWithPause && plantEditorController.mainObjectiveView.active); //the pause waits for the main objective's Let's go
		else if(scene == TutorialScene.World) worldController.ShowTutorial(stepName);
	}
	
	public virtual void MetTutorialCondition(string stepName)
	{
		if(stepName == "environmentTab") environmentTabIntroduced = true;
		if(stepName == "cellInfoButton") soilInfoIntroduced = true;
		// The two flags above are set whenever their step is met, even out of order. Only the
		// current step completes the tutorial.
		if(tutorialController == null || stepName != tutorialController.GetCurrentStepName()) return;
		
		TutorialPhase phase = tutorialController.phases[tutorialController.currentPhaseIndex];
		phase.CompleteStep();
		if(phase.scene == TutorialScene.PlantEditor) plantEditorController.StopShowingTutorial();
		else if(phase.scene == TutorialScene.World) worldController.StopShowingTutorial();
		// This shows the phase's next step, or the next phase's first step if it belongs to the
		// same scene.
		ShowTutorialStepIfInScene(phase.scene);
	}
	
	public virtual void EnterDebugModus() //everything unlocked
	{
		Debug.Log("Entering debug modus: all tools unlocked");
		sculptingToolsAreUnlocked = true;
		complexBodypartsAreUnlocked = true;
		senseBodyPartsAreUnlocked = true;
		bodyPartTabsAreUnlocked = true;
		worldController.animalEditorUnlocked = true;
		worldController.uiView.SetCreateAnimalButtonActiveness(true);
	}
	
	public virtual void SaveProgress()
	{
		// This only records the scenario if its index is the highest passed.
		new ProgressController().SavePassedLevelIfHighest(currentScenario.index);
	}
	
	//writes the keys the overall controller reads when the game is loaded, and today's state of the world
	public virtual void SaveGame()
	{
		UpdateUnlocks(); //milestones may have been completed in the world since
		// These defaults are written when the scenario has no tutorial.
		int phaseIndex = 0;
		int stepIndex = 0;
		bool phaseCompleted = false;
		if(tutorialController != null && tutorialController.phases != null)
		{
			phaseIndex = tutorialController.currentPhaseIndex;
			stepIndex = tutorialController.phases[phaseIndex].currentStepIndex;
			phaseCompleted = tutorialController.phases[phaseIndex].completed;
		}
		
		string milestonesCompleted = string.Empty;
		foreach(MilestoneDefinition milestone in currentScenario.milestones)
			milestonesCompleted += (milestonesCompleted == string.Empty ? string.Empty : ",") + "\"" + JSONTools.BoolToJSON(milestone.completed) + "\"";
		
		// Every value, including the numbers, is written as a quoted string.
		string json = "{\"scenarioIndex\":\"" + currentScenario.index + "\"" +
			",\"sculptingToolsAreUnlocked\":\"" + JSONTools.BoolToJSON(sculptingToolsAreUnlocked) + "\"" +
			",\"complexBodypartsAreUnlocked\":\"" + JSONTools.BoolToJSON(complexBodypartsAreUnlocked) + "\"" +
			",\"senseBodyPartsAreUnlocked\":\"" + JSONTools.BoolToJSON(senseBodyPartsAreUnlocked) + "\"" +
			",\"bodyPartTabsAreUnlocked\":\"" + JSONTools.BoolToJSON(bodyPartTabsAreUnlocked) + "\"" +
			",\"mainObjectiveHasBeenShown\":\"" + JSONTools.BoolToJSON(mainObjectiveHasBeenShown) + "\"" +
			",\"soilInfoIntroduced\":\"" + JSONTools.BoolToJSON(soilInfoIntroduced) + "\"" +
			",\"environmentTabIntroduced\":\"" + JSONTools.BoolToJSON(environmentTabIntroduced) + "\"" +
			",\"tutorialPhaseIndex\":\"" + phaseIndex + "\"" +
			",\"tutorialStepIndex\":\"" + stepIndex + "\"" +
			",\"tutorialPhaseCompleted\":\"" + JSONTools.BoolToJSON(phaseCompleted) + "\"" +
			",\"milestones_completed\":[" + milestonesCompleted + "]}";
		
		// Both files are overwritten on each save, so there is a single save slot.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "scenario.save"), json);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "timeline.save"), timeLine.CreateJsonRepresentation());
		
		if(saveGameCallBack != null) saveGameCallBack();
	}
}
