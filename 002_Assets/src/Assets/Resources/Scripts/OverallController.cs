using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Hash = Boo.Lang.Hash;
using Runtime = Boo.Lang.Runtime;
using UnityRuntimeServices = UnityScript.Lang.UnityRuntimeServices;

/// <summary>
/// Lives across scene loads as the single owner of pings, error reports, and the callbacks and
/// asset bundles handed to each scene's controller.
/// </summary>
[Serializable]
public class OverallController : MonoBehaviour
{
	public AssetBundleController assetBundleController;
	public string pointerURL;
	public string versionFileLocation = "Resources/version_number.txt";
	public string bodyPartsFolderLocation = "Resources/BodyParts/";
	public string pingURL = "ping.php";
	public string reportErrorURL = "report_error.php";
	[HideInInspector]
	public string correspondingURL;
	[HideInInspector]
	public int version; //in 0.0 format
	[HideInInspector]
	public int subversion;
	[HideInInspector]
	public string systemID;
	[HideInInspector]
	public int sessionID;
	
	[HideInInspector]
	public bool debugModus;
	
	[HideInInspector]
	public bool debugDontPing;
	[HideInInspector]
	public bool debugNoIntro;
	[HideInInspector]
	public bool debugUseFakeCorrespondingURL;
	[HideInInspector]
	public string debugCorrespondingURL = "localhost:8000";
	[HideInInspector]
	public bool debugResetSteamAchievements;
	
	
	[HideInInspector]
	public bool loadSceneNextFrame;
	[HideInInspector]
	public bool loadSaveGame;
	[HideInInspector]
	public bool inGame;
	
	[HideInInspector]
	public MainMenuController mainMenuController;
	[HideInInspector]
	public SaveGameController saveGameController;
	[HideInInspector]
	public WorldController worldController;
	[HideInInspector]
	public PlantEditorController plantEditorController;
	[HideInInspector]
	public AnimalEditorController animalEditorController;
	
	[HideInInspector]
	public int currentScenarioIndex;
	
	/// <summary>
	/// Only the first instance survives a scene that brings another one along, and only that
	/// instance runs the setup below.
	/// </summary>
	public virtual void Start()
	{
		//if there is still an overall controller run in the previous scene, remove this instance
		if(GameObject.FindGameObjectsWithTag("OverallController").Length > 1)
		{
			Destroy(gameObject);
		} 
		else
		{
			DontDestroyOnLoad(this); //so the overall controller will persist between scenes
		
		
		
			// With debugModus forced false here, the block below always clears every debug flag,
			// so the values set just after it take effect only when this line is changed.
			debugModus = false;
		
		

			debugDontPing = false;
			debugUseFakeCorrespondingURL = true;
			debugNoIntro = true;
			debugResetSteamAchievements = true;
			
			
			if(!debugModus)
			{
				debugDontPing = false;
				debugUseFakeCorrespondingURL = false;
				debugNoIntro = false;
				debugResetSteamAchievements = false;
			}


					
			correspondingURL = "http://www.sapling-server.example/thesapling/";
			inGame = false;
			// Version must be read before the first Ping, which puts version.subversion into every
			// URL.
			ReadVersion();
			// Set before GetSessionID, which mixes this ID into the session hash.
			systemID = SystemInfo.deviceUniqueIdentifier;
			sessionID = GetSessionID();
			LoadScene ();
			// From here on every logged error or exception is posted to reportErrorURL.
			Application.RegisterLogCallback (this.SendCrashReport);
			// StartGame is the only ping sent synchronously, so Start waits for this request to
			// finish.
			Ping( PingType.StartGame ); //the game has started running
			Ping( PingType.StartMainMenu  );
			

			
			// Reachable only when debugModus is true, since otherwise this flag was cleared above.
			if(debugResetSteamAchievements) SteamEvents.Reset();
		}
	}
	
	/// <summary>
	/// Scene changes are requested by setting loadSceneNextFrame. LoadScene runs here on a later
	/// frame, after a level change made in the same frame as the request has taken effect.
	/// </summary>
	public virtual void Update()
	{
		if(loadSceneNextFrame)
		{
			LoadScene();
			loadSceneNextFrame = false;
		}
	}
	
	/// <summary>
	/// Reads "major.minor" from a file under Application.dataPath. "2.5" gives version 2 and
	/// subversion 5, and "2.05" also gives subversion 5, because each part is parsed as a whole
	/// integer. A missing file or a string without a dot throws.
	/// </summary>
	public virtual void ReadVersion() //Reads a string from the specified file, and converts it to a version number, that we will need later
	{
		StreamReader reader = new StreamReader( Path.Combine( Application.dataPath, versionFileLocation) );
		string versionString = reader.ReadToEnd();
		reader.Close();
		
		//versionString is in this format: sprintf("%i.%01.0f", $version, $subversion) --> 2 delen, delen moeten opgesplit worden
		
		version = int.Parse( versionString.Split(new char[] {'.'}) [0]); //get the first element of the tuple
		subversion = int.Parse( versionString.Split(new char[] {'.'}) [1]); //get the second element of the tuple
		
	}
	
	/// <summary>
	/// Hash of the 12-hour clock time to the second plus the device ID, for example "03:14:07"
	/// followed by the ID. The same device starting at the same clock second, even twelve hours
	/// apart, gets the same ID.
	/// </summary>
	public virtual int GetSessionID()
	{
		var timeString = System.DateTime.Now.ToString("hh:mm:ss");
		string sessionString;
		// systemID is still null when this is called before Start assigns it, as in the tests, and
		// then only the time is hashed.
		if(systemID != null) sessionString = timeString + systemID;
		else sessionString = timeString;
		
		
		return sessionString.GetHashCode(); //just return the hash code of the string above
	}
	
	/// <summary>
	/// Asynchronous requests return string.Empty at once and their response is never read.
	/// Synchronous requests return the body text, or null when WWW reports an error.
	/// </summary>
	public virtual string HTTPGET(string url, bool asynchronous)
	{
		var www = new WWW(url);
		string returnValue;
		
		if(asynchronous)
			 returnValue = string.Empty;
		else
		{
			// Spins until the request finishes, with no time limit, and blocks the caller
			// meanwhile.
			while(true)
			{
				if(www.isDone)
					break;
			}
			
			
			// WWW reports success as a null or empty error, so both are accepted.
			if(www.error == null || www.error == string.Empty)
			{
				returnValue = www.text;
			} else
			{
				Debug.Log("WWW Error: " + www.error + ".");
				returnValue = null;
			}
		}
		
		return returnValue;
	}
	/// <summary>
	/// The request is started and its result is never read. Keys and values are cast with as
	/// string, so only string entries keep their text.
	/// </summary>
	public virtual void HTTPPost(string url, Hashtable data)
	{
		var form = new WWWForm();
		
		string stringValue = null;
		foreach( DictionaryEntry entry in data)
		{
			stringValue = entry.Value as string;
			form.AddField (entry.Key as string, stringValue);
		}
		
		var www = new WWW(url,form);
	}
		
	/// <summary>
	/// Sends one GET unless debugDontPing is set. With StartScenario and arg "2", the query is
	/// ?session_id=...&amp;version=2.5&amp;ping_type=start_scenario&amp;ping_args=2.
	/// </summary>
	public virtual void Ping( PingType pingType, params string[] args )
	{
		if(debugDontPing) return;
		
		//send the correspondingURL that contains information like sesion_id and version parameters. Depending on the pingType, we will also send data.
		string baseURL;

		
		if(debugUseFakeCorrespondingURL) baseURL = debugCorrespondingURL;
		else baseURL = correspondingURL;
		
		string fullyQualifiedURL = baseURL + "/" + pingURL + "?session_id=" + sessionID + "&version=" + version + "." + subversion + "&ping_type=";

		//If args.Length > 0 the ping was of a certain type. Get the first argument for the debug log.
		
		if(args.Length > 0)
			Debug.Log(pingType + " " + args[0]);
		else
			Debug.Log(pingType);
		
		
		// The strings appended here, not the enum names, are what goes into ping_type.
		switch ( pingType )
		{
			
			//game events
			case PingType.StartGame:					fullyQualifiedURL += "start_game"; 					break; // the player has started the game
			case PingType.StartScenario:				fullyQualifiedURL += "start_scenario"; 				break; // the player started a scenario
			case PingType.StartMainMenu:				fullyQualifiedURL += "start_main_menu"; 			break; // the player is in the main menu
			case PingType.LoadGame:						fullyQualifiedURL += "load_game"; 					break; // the player loaded a game
			case PingType.SaveGame:						fullyQualifiedURL += "save_game"; 					break; // the player saved a game
			case PingType.OpenPlantEditor:				fullyQualifiedURL += "open_plant_editor"; 			break; // the player is building plants
			case PingType.OpenAnimalEditor:				fullyQualifiedURL += "open_animal_editor"; 			break; // the player is building animals
			case PingType.OpenWorld:						fullyQualifiedURL += "open_world"; 					break; // the player is viewing plants and animals
			
			//world events
			case PingType.CreatePlant:					fullyQualifiedURL += "create_plant"; 				break; // the player created and saves a plant
			case PingType.CreateAnimal:					fullyQualifiedURL += "create_animal"; 				break; // the player created and save an animal
			case PingType.ToggleSpeciesListView:			fullyQualifiedURL += "toggle_species_list_view"; 	break; // the player opens the species list view
			case PingType.ToggleObjectiveListView:		fullyQualifiedURL += "toggle_objective_list_view"; 	break; // the player opens the objective list view
			case PingType.AchieveMilestone:				fullyQualifiedURL += "achieve_milestone"; 			break; // the player achieves a milestone
			case PingType.InvestigateSpecies:			fullyQualifiedURL += "investigate_species"; 		break; // the player investigates an species
			case PingType.ExterminateSpecies:			fullyQualifiedURL += "exterminate_species"; 		break; // the player exterminate a species
			
			case PingType.ClickGeneralTab:				fullyQualifiedURL += "click_general_tab"; 			break; // the player clicked the general tab
			case PingType.ClickIncomeTab:				fullyQualifiedURL += "click_income_tab"; 			break; // the player clicked the income tab
			case PingType.ClickEnergyTab:				fullyQualifiedURL += "click_energy_tab"; 			break; // the player clicked the energy tab
			case PingType.ClickEnvironmentTab:			fullyQualifiedURL += "click_environment_tab";	 	break; // the player clicked the environment tab
			
			case PingType.DeadLinePassed:				fullyQualifiedURL += "deadline_passed"; 			break; // the deadline has passed
			case PingType.TimeJump:					fullyQualifiedURL += "time_jump"; 				break; // the player jumped the time
			case PingType.ToggleRandomMutations:		fullyQualifiedURL += "random_mutations"; 			break; // the player toggled random mutations
			case PingType.ToggleSoilInfo:				fullyQualifiedURL += "toggle_soil_info"; 			break; // the player toggled soil info
			case PingType.ToggleInstinctView:			fullyQualifiedURL += "toggle_instinct_view"; 		break; // the player toggled instinc view
			case PingType.Redesign:					fullyQualifiedURL += "redesign"; 					break; // the player redesigned the plant/animal after having saved
		}
		
		
		fullyQualifiedURL += "&ping_args=";
		
		foreach(string arg in args)
			fullyQualifiedURL += arg + ",";
		// Args are joined with commas and the final comma is dropped, so "3" and "red" become
		// "3,red".
		fullyQualifiedURL = fullyQualifiedURL.Substring( 0, fullyQualifiedURL.Length -1); //remove the last character
		
		// Only StartGame waits for the server; all other pings run asynchronously.
		HTTPGET(fullyQualifiedURL, (pingType != PingType.StartGame));
	}
	
	/// <summary>
	/// Works out the current scene from which controller object exists: main menu first, then save
	/// game, otherwise the plant editor. A scene with none of the three makes the final lookup
	/// throw on null.
	/// </summary>
	public virtual void LoadScene()
	{
		var mainMenu = GameObject.Find("MainMenuController");
		SimpleJSON.JSONNode parsed = null;
		
		if(mainMenu != null)
		{
			mainMenuController = mainMenu.GetComponent(typeof(MainMenuController)) as MainMenuController;
			InjectFunctionsIntoMainMenuController();
			
			// inGame is true only when returning from a scenario, so the intro plays only on the
			// first main menu visit of a run.
			if(!inGame && !debugNoIntro)
				mainMenuController.ShowIntro();
			else
				mainMenuController.StartWithoutShowingIntro();
			// The load button is enabled only when a save file exists.
			mainMenuController.loadingAvailable = File.Exists( Path.Combine(Application.persistentDataPath, "scenario.save" ));
			
			mainMenuController.uiView.SetLoadButtonAvailability(mainMenuController.loadingAvailable);
			
			inGame = false;
			return;
		}
		
		var saveGame = GameObject.Find("SaveGameController");


		
		//Any functions that are contained in CallBack variables should be injected!!!
		
		
		if(saveGame != null)
		{
			// A loaded save overrides the scenario index chosen in the menu, and it must be read
			// before SetScenario uses that index.
			if(loadSaveGame)
			{
				var reader = new StreamReader( Path.Combine(Application.persistentDataPath, "scenario.save"));
				var json = reader.ReadToEnd();
				reader.Close();
				
				parsed = SimpleJSON.JSON.Parse(json);
				currentScenarioIndex = int.Parse(parsed["scenarioIndex"]);
			}
		
			saveGameController = saveGame.GetComponent(typeof(SaveGameController)) as SaveGameController;
			saveGameController.scenarioBundles = assetBundleController.scenarioBundles;
			saveGameController.bodyPartBundles = assetBundleController.bodyPartBundles;
			
			if(loadSaveGame)
			{
				saveGameController.sculptingToolsAreUnlocked = JSONTools.JSONToBool(parsed["sculptingToolsAreUnlocked"]);
				saveGameController.complexBodypartsAreUnlocked = JSONTools.JSONToBool(parsed["complexBodypartsAreUnlocked"]);
				saveGameController.senseBodyPartsAreUnlocked = JSONTools.JSONToBool(parsed["senseBodyPartsAreUnlocked"]);
				
				saveGameController.mainObjectiveHasBeenShown = JSONTools.JSONToBool(parsed["mainObjectiveHasBeenShown"]);
				saveGameController.soilInfoIntroduced = JSONTools.JSONToBool(parsed["soilInfoIntroduced"]);
				saveGameController.environmentTabIntroduced = JSONTools.JSONToBool(parsed["environmentTabIntroduced"]);
				
				
				saveGameController.loadedTutorialPhaseIndex = int.Parse(parsed["tutorialPhaseIndex"]);
				saveGameController.loadedTutorialStepIndex = int.Parse(parsed["tutorialStepIndex"]);
				saveGameController.loadedTutorialPhaseCompleted = JSONTools.JSONToBool(parsed["tutorialPhaseCompleted"]);
			}
			//determine what scenario to load
			saveGameController.SetScenario(currentScenarioIndex);

			// inGame stays true until the main menu loads again, which then skips the intro.
			inGame = true;
			
			//inject the functions that may be contained in the callbacks
			InjectFunctionsIntoSaveGameController();
			
			//load the current scenario
			if(loadSaveGame)
			{
				
				// These save fields are applied after injection, which has already run
				// openPlantEditorCallBack once.
				saveGameController.bodyPartTabsAreUnlocked = JSONTools.JSONToBool(parsed["bodyPartTabsAreUnlocked"]);
			
				var milestonesCompleted = parsed["milestones_completed"];
				int i = 0;
				// Saved milestone flags match the scenario's milestones by position. A saved list
				// longer than the milestones array throws.
				foreach(object value in (IEnumerable)milestonesCompleted)
				{
					if(JSONTools.JSONToBool(value)) saveGameController.currentScenario.milestones[i].SetComplete(); //if milestone is marked as complete, set it on complete
					i++;
				}
				
				if(saveGameController.bodyPartTabsAreUnlocked) saveGameController.plantEditorController.uiView.SetBodyPartTabsVisibility(true, saveGameController.complexBodypartsAreUnlocked, false);
				saveGameController.UpdateUnlockedFunctionalityForThePlantEditor();
				
				// The tutorial resumes only when the tutorial controller exists and has at least
				// one phase.
				if(saveGameController.tutorialController != null && saveGameController.tutorialController.phases.Length > 0)
					saveGameController.plantEditorController.ShowTutorial( saveGameController.tutorialController.GetCurrentStepName(), saveGameController.tutorialController.phases[saveGameController.tutorialController.currentPhaseIndex].startWithPause );
				
				// The timeline lives in its own file beside scenario.save and is rebuilt against
				// the scenario just set.
				saveGameController.timeLine = TimeLine.JsonFileToTimeLine( Path.Combine(Application.persistentDataPath, "timeline.save" ), saveGameController.currentScenario, assetBundleController.bodyPartBundles, bodyPartsFolderLocation);
				
				// Only loaded saves send LoadGame, because a new scenario was already reported as
				// StartScenario by the menu callback.
				Ping( PingType.LoadGame  );
			}
				

			return;
		}
		
		var plantEditor = GameObject.Find("PlantEditorController");
		plantEditorController = plantEditor.GetComponent(typeof(PlantEditorController)) as PlantEditorController;
		InjectFunctionIntoPlantEditorController();
	}
	
	/// <summary>
	/// Menu callbacks only set flags; the matching LoadScene runs from Update one frame later.
	/// </summary>
	public virtual void InjectFunctionsIntoMainMenuController()
	{
		mainMenuController.startScenarioCallBack = new CallableDelegate(delegate( int scenarioIndex ) {
			currentScenarioIndex = scenarioIndex;
			loadSceneNextFrame = true;
			loadSaveGame = false;
			
			// The index is sent as text, so 2 becomes "2".
			Ping( PingType.StartScenario, scenarioIndex+string.Empty ); //the player started a scenario (scenario id)
		});
		mainMenuController.loadSaveGameCallBack = new CallableDelegate(delegate(){
			loadSceneNextFrame = true;
			loadSaveGame = true;
		});

		mainMenuController.scenarioBundles = assetBundleController.scenarioBundles;
		mainMenuController.uiView.scenarioBundles = assetBundleController.scenarioBundles;
	}
	
	/// <summary>
	/// Callbacks are set only once per SaveGameController, guarded by openPlantEditorCallBack being
	/// null. The bundle assignment at the end runs every time.
	/// </summary>
	public virtual void InjectFunctionsIntoSaveGameController()
	{
		if(saveGameController.openPlantEditorCallBack == null)
		{
			saveGameController.openPlantEditorCallBack = delegate{
			Ping(PingType.OpenPlantEditor); //the player is building plants
		
			var plantEditor = GameObject.Find("PlantEditorController");
			plantEditorController = plantEditor.GetComponent(typeof(PlantEditorController)) as PlantEditorController;
			InjectFunctionIntoPlantEditorController();};
			
			saveGameController.openAnimalEditorCallBack = delegate{
			Ping( PingType.OpenAnimalEditor  ); //the player is on the animal editor screen
		
			//locate the animal editor, and subscribe the callback functions to the necessary events
			var animalEditor = GameObject.Find("AnimalEditorController");
			animalEditorController =  animalEditor.GetComponent(typeof(AnimalEditorController)) as AnimalEditorController;
			InjectFunctionsIntoAnimalEditorController();
			};
			
			saveGameController.createPlantCallBack = delegate(PlantDefinition plantCreated){
			Ping( PingType.CreatePlant, plantCreated.CreateMinifiedDescription() ); //the player created a plant
		};
			
			saveGameController.createAnimalCallBack = delegate(AnimalDefinition animalCreated){
			Ping(PingType.CreateAnimal, animalCreated.CreateMinifiedDescription() ); //the player created an animal

			// A colour of 0.15 or 0.85 unlocks the achievement; 0.2 and 0.8 themselves do not.
			if(animalCreated.color < 0.2f || animalCreated.color > 0.8f) SteamEvents.UnlockAchive("UnbelievableUltra"); //unlock the achievment when the player has chosen an unusual colour
		};

			
			saveGameController.openWorldCallBack = delegate{
			Ping( PingType.OpenWorld ); //the player is in the world
		
			var worldController = GameObject.Find("WorldController");
			this.worldController = worldController.GetComponent(typeof(WorldController)) as WorldController;
			
			InjectFunctionIntoWorldController();
			
			var musicObject = GameObject.Find("MainMenuMusic");
			if(musicObject != null) Destroy(musicObject); //Destroy the music that is playing on the main menu if it is still there. The next scene will start its own music
			};
			
			saveGameController.stopPlaying = delegate{
			Ping( PingType.StartMainMenu  ); //the player is in the main menu
		
			Destroy(saveGameController.gameObject);
			Application.LoadLevel("MainMenu");
			loadSceneNextFrame = true; //we still have to load the scene
			};
			
			saveGameController.saveGameCallBack = delegate{Ping( PingType.SaveGame  );};
			
			// Called right away so the plant editor in the current scene is wired up and pinged as
			// soon as the scenario starts.
			saveGameController.openPlantEditorCallBack();
		}
		
		saveGameController.scenarioBundles = assetBundleController.scenarioBundles;
	}
	
	/// <summary>
	/// Every world callback is replaced rather than added to, so calling this again on the same
	/// controller leaves no duplicates.
	/// </summary>
	public virtual void InjectFunctionIntoWorldController()
	{
		worldController.toggleSpeciesListViewCallBack = new CallableDelegate(delegate( bool active ) {
			if(active)
				Ping( PingType.ToggleSpeciesListView, "true" ); //the player opened the species list view
			else
				Ping( PingType.ToggleSpeciesListView, "false" ); //the player closed the species list view
		});
		
		worldController.toggleObjectiveListViewCallBack = new CallableDelegate(delegate( bool active ) {
			if(active)
				Ping( PingType.ToggleObjectiveListView, "true" ); //the player opened the species list view
			else
				Ping( PingType.ToggleObjectiveListView, "false" ); //the player closed the species list view
		});
		worldController.investigateSpeciesCallBack = new CallableDelegate(delegate(){
		Ping( PingType.InvestigateSpecies  ); //the player entered the 'investigate mode'
		});
		worldController.stopInvestigatingSpecies = new CallableDelegate(delegate(){
		Ping( PingType.StopInvestigatingSpecies  ); //the player exit the 'investigate mode'
		});
		worldController.exterminateSpeciesCallBack = new CallableDelegate(delegate(){
		Ping( PingType.ExterminateSpecies ); //the player entered the 'exctermininate mode'
		});
		
		worldController.achieveMilestoneCallBack = new CallableDelegate(delegate(string milestoneName)
		{
			// Only the first space-separated word is sent, so "3 Grow trees" sends "3"; a name
			// without spaces is sent whole.
			var milestoneNumber = milestoneName.Split(new char[] {' '})[0];
			Ping( PingType.AchieveMilestone , milestoneNumber); //the player achieved a milestone
		});
		worldController.deadlinePassedCallBack = new CallableDelegate(delegate(bool objectiveAchieved)
		{
			// Converting the bool to text gives "True" or "False", capitalised unlike the "true"
			// and "false" that the toggle pings send.
			Ping( PingType.DeadLinePassed , objectiveAchieved+string.Empty); // the deadline for the scenario is passed
		
			if(objectiveAchieved)
			{
				if(worldController.currentScenario.index == 0) //scenario 0 = tutorial
					SteamEvents.UnlockAchive("SweetSuccess"); //unlock the achievement
					
				else if(worldController.currentScenario.index == 3) //scenario 3 = sandbox
					SteamEvents.UnlockAchive("CoolCompletionist");
			}
		});
		worldController.retryCallBack = new CallableDelegate(delegate(){
		Ping( PingType.StartScenario , currentScenarioIndex+string.Empty); //the player started a scenario (the same scenario so entered 'retry')
		
		Destroy(saveGameController.gameObject);
		Application.LoadLevel("PlantEditor");
		
		loadSceneNextFrame = true; //we still have to load the scene
		});
		worldController.nextScenarioCallBack = new CallableDelegate(delegate(){
			saveGameController.SaveProgress(); //Unlock the nect scenario for the player

			currentScenarioIndex++; //if the player started a new scenario, delete the history, and start playing a new scenario
			Ping( PingType.StartScenario , currentScenarioIndex+string.Empty); //the player started a scenario (there will be a new index, because it is a new level)
		
			Destroy(saveGameController.gameObject);
			Application.LoadLevel("PlantEditor");
		
			loadSceneNextFrame = true; //we still have to load the scene
		});
		
		worldController.timeJumpCallBack = new CallableDelegate(delegate(){
		Ping( PingType.TimeJump ); //the player jumped the timestep
		});
		
		worldController.toggleRandomMutationsCallBack = new CallableDelegate(delegate(bool active) {
			if(active)
				Ping( PingType.ToggleRandomMutations, "true" ); //the player toggled Random Mutations
			else
				Ping( PingType.ToggleRandomMutations, "false" ); //the player toggled Random Mutations
		});
		
		worldController.toggleSoilInfoCallBack = new CallableDelegate(delegate(bool active) {
			if(active)
				Ping( PingType.ToggleSoilInfo, "true" ); //the player toggled Soil Info
			else
				Ping( PingType.ToggleSoilInfo, "false" ); //the player toggled Soil Info
		});
		worldController.redesignCallBack = new CallableDelegate(delegate(){
			Ping( PingType.Redesign  ); //the player wants to redesign the plant or animal they have
		});
		
		worldController.setWorldViewModusCallBack = new CallableDelegate(delegate(string modus) {
			Ping( PingType.SetWorldViewModus , modus); //the player changed the modus
		});
		
		worldController.animalGetsEatenCallBack = new CallableDelegate(delegate(){
		SteamEvents.UnlockAchive("CourageousCarnivores"); //an animal has been eaten
		});
		
		worldController.playedALongTimeCallBack = new CallableDelegate(delegate(){
			if(worldController.currentScenario.sandBoxModus)
				SteamEvents.UnlockAchive("AdventurousArchitect"); //the player plays the sandbox mode for a long time
		});
		
		// Each view and importer keeps its own reference to the shared bundle arrays, so each one
		// needs this assignment.
		worldController.bodyPartBundles = assetBundleController.bodyPartBundles;
		worldController.view.bodyPartBundles = assetBundleController.bodyPartBundles;
		worldController.view.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		worldController.speciesListView.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		worldController.uiView.scenarioBundles = assetBundleController.scenarioBundles;
	}
	
	/// <summary>
	/// Assignment rather than += keeps one handler per tab when the editor is injected again.
	/// </summary>
	public virtual void InjectFunctionIntoPlantEditorController()
	{
		plantEditorController.clickGeneralTabCallBack = new CallableDelegate(delegate(){Ping( PingType.ClickGeneralTab  ); }); //the player clicked the general tab
		plantEditorController.clickIncomeTabCallBack = new CallableDelegate(delegate(){ Ping( PingType.ClickIncomeTab ); }); //the player clicked the income tab
		plantEditorController.clickEnergyTabCallBack = new CallableDelegate(delegate(){ Ping( PingType.ClickEnergyTab ); }); //the player clicked the energy tab
		plantEditorController.clickEnvironmentTabCallBack = new CallableDelegate(delegate(){ Ping( PingType.ClickEnvironmentTab ); }); //the player clicked the tab environment
		
		plantEditorController.bodyPartBundles = assetBundleController.bodyPartBundles;
		plantEditorController.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		plantEditorController.view.bodyPartBundles = assetBundleController.bodyPartBundles;
		plantEditorController.view.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		plantEditorController.uiView.bodyPartBundles = assetBundleController.bodyPartBundles;
	}
	
	public virtual void InjectFunctionsIntoAnimalEditorController()
	{
		animalEditorController.toggleInstinctViewCallBack = new CallableDelegate(delegate(bool active) {
			if(active)
				Ping( PingType.ToggleInstinctView, "true" ); //the player opened the species list view
			else
				Ping( PingType.ToggleInstinctView, "false" ); //the player closed the species list view
		});
		
		animalEditorController.bodyPartBundles = assetBundleController.bodyPartBundles;
		animalEditorController.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		animalEditorController.view.bodyPartBundles = assetBundleController.bodyPartBundles;
		animalEditorController.view.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		animalEditorController.uiView.bodyPartBundles = assetBundleController.bodyPartBundles;
	}
	
	/// <summary>
	/// Registered as the log callback, so every logged Error or Exception is posted while warnings
	/// and plain logs are ignored. The message and stack trace are joined without a separator.
	/// </summary>
	public virtual void SendCrashReport( string logString, string stackTrace, LogType type)
	{
		if(type == LogType.Error || type == LogType.Exception)
		{
			
			
			string baseURL;
				
			if(debugUseFakeCorrespondingURL) baseURL = debugCorrespondingURL;
			else baseURL = correspondingURL;
			
			// All values are strings, so the as string cast in HTTPPost keeps them; sessionID
			// becomes text by concatenation.
			HTTPPost( baseURL + "/" + reportErrorURL,
				new Hash{
					{ "session_id",  string.Empty + sessionID },
					{ "version",  version + "." + subversion },
					{ "errorlog",  logString + stackTrace }
			});
		}
	}
}
