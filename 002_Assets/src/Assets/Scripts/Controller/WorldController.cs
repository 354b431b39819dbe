/*
 * Connects the simulation timeline to the 3D world view and the UI panels, and turns mouse, key
 * and hover input into game actions. Start binds delegates on the input controller, the UI buttons
 * and the view once. Update then shows a new world state every stateInterval seconds, runs
 * notifications and objectives, lets the timeline live one more day, and blends animations between
 * states. Most input handlers read and write the shared hoveredButton field: cursorEntered
 * handlers set it and the left-button-down handler dispatches on it. Update reads timeLine.today
 * without a null check, so a timeline must be assigned before the first frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang;
using System.Linq;
using System.IO;
using System.Collections;
using UnityEngine.UI;
using System;

[System.Serializable]
public class WorldController : MonoBehaviour {
	
	//and a pointer to the single view that controls the screen (for now, later we might have more individual views)
	public TimeLine timeLine;
	/// <summary>
	/// The 3D world view. It shows states, moves the camera, renders heat maps and draws the
	/// organism being carried, and it reports back through callbacks set in SpecifyCallBackActions.
	/// </summary>
	public WorldView view;
	public WorldUIView uiView;
	public SpeciesListView speciesListView;
	public DemographicsGraphView demographicsGraphView; 
	public ObjectiveListView objectiveListView;
	public SuccessView successView;
	public DropDownView createPlantDropDownView;
	public DropDownView createAnimalDropDownView;
	public DropDownView soilInfoDropDownView;
	public DropDownView worldViewDropDownView;
	public CellMeetsRequirementsPanelView cellMeetsRequirementsPanelView;
	public EnvironmentDetailPanelView environmentDetailPanelView;
	public SpeciesLegendView speciesLegendPanelView;
	public EscMenuView escMenuView;
	public AlertViewController alertViewController;
	/// <summary>
	/// Its mouse, key and button delegate fields are filled by the Bind methods, and Update polls
	/// its movement and scroll getters each frame.
	/// </summary>
	public AbstractUserInputController userInputController;
	public Conductor musicConductor;
	public AudioClip mileStoneCompletedSound;
	public AudioClip scenarioVictorySound;
	public SoundEffectController soundEffectController;
	
	//time speed state
	public float stateInterval = 3.0f; //a new state will be composed every 3 seconds
	/// <summary>
	/// Time.time at which the last state was shown. Update shows the next one once intervalTimer +
	/// stateInterval &lt;= Time.time, so with 10.0 and 3.0 the next state appears at 13.0.
	/// </summary>
	public float intervalTimer = 0.0f;
	/// <summary>
	/// Used only while paused, when intervalTimer is moved up to the current time whenever this
	/// many seconds have passed.
	/// </summary>
	public float objectVisibilityUpdateInterval = 1.0f;
	/// <summary>
	/// Passed to MakeSureCameraIsHighAboveTerrain whenever the species list or objective list
	/// opens.
	/// </summary>
	public float minimumCameraHeightDuringStatisticView = 12.0f;
	public TimeSpeedModus timeSpeedModus = TimeSpeedModus.Normal;
	/// <summary>
	/// Equals the number of TimeSpeedModus values. NextTimeSpeedModus uses it to wrap back to index
	/// 0.
	/// </summary>
	public int numberOfTimeSpeedModi = System.Enum.GetValues(typeof(TimeSpeedModus)).Length;
	/// <summary>
	/// Indexed by (int)timeSpeedModus in UpdateAppearanceAndSoundForTimeSpeedModus, so it needs an
	/// entry for every enum value. Index 3 gives a new state every 0.1 seconds.
	/// </summary>
	public float[] stateIntervalPerModus = new float[]{0.0f, 3.0f, 1.0f, 0.1f}; //don't forget to also change this manually if the amount of time speed modi changes
	/// <summary>
	/// Copied into nrOfDaysToDoInCurrentTimeJump when the time jump button is pressed. The debug
	/// key 4 jumps this many days in one call.
	/// </summary>
	public int numberOfDaysToJumpAhead;
	/// <summary>
	/// -1 means the night cycle follows the day count. Any higher value makes Update colour the
	/// night cycle with this fixed state, and debug key 2 raises it by one.
	/// </summary>
	public int debugNightCycleFixedState = -1;
	
	//detail view
	public DetailModus detailModus = DetailModus.NoDetail;
	/// <summary>
	/// After a zoom, Update counts frames up to this limit and then stops counting.
	/// </summary>
	public int numberOfUpdatesAfterZoomToRecord = 100;
	/// <summary>
	/// The frame count at which detail explanations are recomputed after a zoom. With 5, the
	/// refresh runs on the fifth frame without scrolling after the last zoom.
	/// </summary>
	public int numberOfUpdatesAfterLastCameraZoomBeforeDetailExplanationRefresh = 5;
	
	//notifications
	public int onlyNotificationsAboveNrOfSpeciesInSandBoxMode = 5;
	
	//performance
	public int nrOfDaysToJumpPerFrame = 5;
	
	//delegates
	public ICallable createPlant;
	public ICallable createAnimal;
	public ICallable redesignPlant;
	public ICallable redesignAnimal;
	public ICallable mutateFruit;
	public ICallable mutateBaby;
	public ICallable goToMainMenu;
	public ICallable metTutorialCondition;
	public ICallable save;
	
	//species list view state
	[HideInInspector] public ICallable toggleSpeciesListViewCallBack;
	
	//objective list view state
	[HideInInspector] public ICallable toggleObjectiveListViewCallBack;
	
	//demographics graph state
	public int[] possibleScopesForDemographicsGraph = new int[]{10, 50, 100, 500, 1000, 5000, 10000};
	
	//callbacks
	[HideInInspector] public ICallable investigateSpeciesCallBack;
	[HideInInspector] public ICallable stopInvestigatingSpecies; 
	[HideInInspector] public ICallable exterminateSpeciesCallBack;
	[HideInInspector] public ICallable achieveMilestoneCallBack;
	[HideInInspector] public ICallable deadlinePassedCallBack;
	[HideInInspector] public ICallable retryCallBack;
	[HideInInspector] public ICallable nextScenarioCallBack;
	[HideInInspector] public ICallable timeJumpCallBack;
	[HideInInspector] public ICallable toggleRandomMutationsCallBack;
	[HideInInspector] public ICallable toggleSoilInfoCallBack;
	[HideInInspector] public ICallable redesignCallBack;
	[HideInInspector] public ICallable setWorldViewModusCallBack;
	[HideInInspector] public ICallable animalGetsEatenCallBack;
	[HideInInspector] public ICallable playedALongTimeCallBack;
	[HideInInspector] public ICallable enterDebugModus;
	
	//helper vars
	public float sceneFadeOutTime = 0.3f;
	/// <summary>
	/// A manually added organism must be older than this before it can be mutated. It is also the
	/// age threshold passed to GetNaturallyOccurringOrganisms.
	/// </summary>
	public int naturalSpeciesAgeThreshold = 50;
	
	//state vars
	public bool highlightingDisabled;
	/// <summary>
	/// Gates the whole number-key handler. It is also set to true when the letter sequence in
	/// BindAllKeyActions is typed.
	/// </summary>
	[HideInInspector] public bool allowCheatButtons = true;
	/// <summary>
	/// Reset to false after each tick. Update then calls PrepareForShowingState until it returns
	/// true, so the view prepares the coming state across frames.
	/// </summary>
	[HideInInspector] public bool nextStateIsPrepared = false;
	/// <summary>
	/// Written by Pause and read by Resume. Resume turns a stored Paused into Normal, so it never
	/// leaves time paused.
	/// </summary>
	[HideInInspector] public TimeSpeedModus timeSpeedModusBeforeExternalPause;
	/// <summary>
	/// Days still to skip in the current time jump. Update counts it down and clamps it to 0 when
	/// the jump finishes.
	/// </summary>
	[HideInInspector] public int nrOfDaysToDoInCurrentTimeJump = 0;
	/// <summary>
	/// Together with areaIndexOfOrganismInFocus, locates the focused organism in today's areas. -1
	/// in either index means nothing is in focus. GetAnimalInFocus can rewrite this cell index when
	/// the animal moves.
	/// </summary>
	[HideInInspector] public int cellIndexOfOrganismInFocus = -1;
	[HideInInspector] public int areaIndexOfOrganismInFocus = -1;
	/// <summary>
	/// True while the right or middle mouse button is held. Mouse movement then rotates the camera,
	/// and detail explanations are not refreshed on state ticks.
	/// </summary>
	[HideInInspector] public bool rotatingCamera;
	[HideInInspector] public bool movingCameraHorizontally;
	/// <summary>
	/// Reset by ZoomCamera and counted up in Update frames without scrolling, until
	/// numberOfUpdatesAfterZoomToRecord.
	/// </summary>
	[HideInInspector] public int updatesSinceLastCameraZoom;
	/// <summary>
	/// Vector3.zero means no arrow key is held. Otherwise Update moves the camera by this vector
	/// every frame.
	/// </summary>
	[HideInInspector] public Vector3 movingCameraInDirection = Vector3.zero;
	/// <summary>
	/// The control under the cursor, set by cursorEntered handlers and cleared by cursorLeft
	/// handlers. The left-button-down handler compares it against each known button to choose an
	/// action.
	/// </summary>
	[HideInInspector] public HoverToDelegate hoveredButton;
	/// <summary>
	/// Row index within the current species list page, or -1. Add page * numberOfSpeciesPerPage to
	/// get the index into the species arrays.
	/// </summary>
	[HideInInspector] public int indexOfHoveredSpecies = -1;
	/// <summary>
	/// Absolute species index stored when the exterminate button is clicked and used once the alert
	/// is confirmed.
	/// </summary>
	[HideInInspector] public int indexOfSpeciesToExterminate = -1;
	/// <summary>
	/// While this or animalCarryingAround is set, the game is in placement mode. Mouse movement
	/// drags the organism, releasing the button tries to drop it, and world hover highlighting is
	/// skipped.
	/// </summary>
	[HideInInspector] public PlantDefinition plantCarryingAround;
	[HideInInspector] public AnimalDefinition animalCarryingAround;
	[HideInInspector] public bool includeRedesignButton;
	/// <summary>
	/// Index into possibleScopesForDemographicsGraph. It wraps at both ends.
	/// </summary>
	[HideInInspector] public int indexOfScopeForDemographicsGraph;
	/// <summary>
	/// Absolute species index shown in the demographics graph, so scope changes can reload the same
	/// species.
	/// </summary>
	[HideInInspector] public int indexOfLastSpeciesInDemographicsGraph;
	[HideInInspector] public ScenarioDefinition currentScenario;
	/// <summary>
	/// The main objective followed by the first objective of each milestone, built by
	/// CollectAllObjectives. UpdateAllObjectives does nothing while this is null.
	/// </summary>
	[HideInInspector] public ObjectiveDefinition[] allObjectives;
	/// <summary>
	/// Either the species list or the objective list. Opening one deactivates the other through
	/// this reference.
	/// </summary>
	[HideInInspector] public IUIView currentlyActiveView;
	/// <summary>
	/// Set by species row cursorLeft handlers and resolved at the end of Update, so moving from a
	/// row onto its option buttons does not clear the row highlight.
	/// </summary>
	[HideInInspector] public bool cursorNoLongerDetectedAboveClickableArea;
	/// <summary>
	/// When true, pressing the done button after placing an organism shows the next milestone
	/// alert.
	/// </summary>
	[HideInInspector] public bool firstMilestoneNeedsToBeShown;
	/// <summary>
	/// Time.time after which delayingFunction runs once. -1 means nothing is pending.
	/// </summary>
	[HideInInspector] public float delayedFunctionUntil = -1;
	/// <summary>
	/// Passed to TimeLine.PrepareMutators when evolution is turned on.
	/// </summary>
	[HideInInspector] public Hashtable bodyPartBundles;
	/// <summary>
	/// Makes the mouse release that belongs to the current click be ignored, so an organism picked
	/// up by a click is not dropped by the same click's release.
	/// </summary>
	[HideInInspector] public bool ignoreFirstReleasedMouseButton;
	/// <summary>
	/// Stats for the organism being placed, computed in StartCarryingAroundPlant and used for the
	/// requirement checks on the cell under the cursor.
	/// </summary>
	[HideInInspector] public PlantStatsCalculator plantStatsCalculatorForPlantBeingCarried;
	/// <summary>
	/// Set in sandbox mode or when a completed milestone's first unlock is the animal editor. Until
	/// then the create animal button does nothing.
	/// </summary>
	[HideInInspector] public bool animalEditorUnlocked;
	/// <summary>
	/// Set through the timeline's lockCreation callback. It blocks the create, copy, redesign and
	/// mutate actions.
	/// </summary>
	[HideInInspector] public bool lockCreation;
	[HideInInspector] public bool redesigningFromSpeciesListView;
	/// <summary>
	/// A clone of the organism being mutated or redesigned, read by the editor scenes that the
	/// delayed hooks open.
	/// </summary>
	[HideInInspector] public OrganismDefinition organismToEdit;
	[HideInInspector] public ICallable delayingFunction;
	/// <summary>
	/// Letters typed so far, appended on every letter key press and compared as a whole against a
	/// fixed sequence.
	/// </summary>
	[HideInInspector] public string cheatCode = string.Empty;
	[HideInInspector] public UnityScript.Lang.Array availableShapeNamesForHoveredSpecies = new UnityScript.Lang.Array();
	/// <summary>
	/// Processes each new state and produces the notifications shown to the player.
	/// </summary>
	[HideInInspector] public Notificator notificator;
	/// <summary>
	/// A tutorial step name shown after the new milestone alert is dismissed, then cleared by
	/// ShowTutorial.
	/// </summary>
	[HideInInspector] public string tutorialStepToShow = string.Empty;

	/// <summary>
	/// Clears placement state, then binds all input and view callbacks once. The binding methods
	/// dereference the views and the input controller right away, so those references must be set
	/// in the inspector before Start runs.
	/// </summary>
	public virtual void Start() {
		
		this.plantCarryingAround = null;
		this.animalCarryingAround = null;
		// Created here so StartCarryingAroundPlant can call Calculate on it without checking for
		// null.
		plantStatsCalculatorForPlantBeingCarried = new PlantStatsCalculator();
		
		BindAllMouseActions();
		BindAllKeyActions();
		BindAllUIButtonActions();
		
		SpecifyCallBackActions();
		
		//all the scenarios need at least a generic notificator
		this.notificator = new Notificator(0);
	}
	
	/// <summary>
	/// Each frame runs, in this order: one step of any time jump, a state tick when the interval
	/// has passed, animation blending between states, mouse-driven camera and placement handling,
	/// keyboard camera movement and zoom, the deferred species-row hover check, and any delayed
	/// function that is due.
	/// </summary>
	public virtual void Update ()
	{
		//perform time jump if there are any days to do
		if (this.nrOfDaysToDoInCurrentTimeJump > 0) {
			// A jump advances several days per frame. The waiting view shows the days left and a
			// click plays as each step goes by.
			timeLine.JumpAhead(nrOfDaysToJumpPerFrame);
			this.nrOfDaysToDoInCurrentTimeJump -= nrOfDaysToJumpPerFrame;
			this.uiView.nrOfDaysToDoInCurrentTimeJump = this.nrOfDaysToDoInCurrentTimeJump;
			this.uiView.UpdateNrOfDaysInTimeJumpWaitingView();
			// Days were skipped, so the view is told its last shown state is not the day before
			// the next one.
			this.view.lastWorldStateWasYesterday = false;
			this.view.weatherView.MoveToRandomState();
			this.soundEffectController.Click();
			
			//see if we're done jumping ahead
			if (this.uiView != null && this.nrOfDaysToDoInCurrentTimeJump <= 0) {
				this.nrOfDaysToDoInCurrentTimeJump = 0;
				this.uiView.ToggleTimeJumpWaitingView(false);
				if (this.timeJumpCallBack != null) this.timeJumpCallBack.Call(new object[0]);
			}
		}
		
		//see if we should calculate the next time state
		bool timeForNextState = this.intervalTimer + this.stateInterval <= Time.time;
		if (this.timeSpeedModus != TimeSpeedModus.Paused && timeForNextState) {
			// The timer is reset before showing the state, so the blending fraction counts from
			// this moment.
			this.intervalTimer = Time.time;
			this.view.ShowState(this.timeLine.today);
			
			// ShowState can create new world objects, and they get hover handlers right away so
			// they can be highlighted and clicked.
			AddHoverActionsToNewlyGeneratedGameObjects(this.view.gameObjectsNewlyGenerated.ToBuiltin(typeof(GameObject)) as GameObject[]);
			VisualizeTheDeadAndDamaged();
			UpdateColorsOfAbstractedForms();
			
			// The night cycle normally follows the number of states in the timeline. A fixed debug
			// state overrides it.
			if (this.debugNightCycleFixedState > -1) this.view.UpdateColorsForNightCycle(this.debugNightCycleFixedState);
			else this.view.UpdateColorsForNightCycle(timeLine.line.Count);
			if (this.uiView != null) this.uiView.UpdateTimeIndicators(timeLine.line.Count);
		
			// In plant detail mode the focused cell may hold an animal instead, so
			// GetAnimalInFocus is tried as a fallback. When neither is found the detail view
			// closes. While rotating, the age and explanations are left as they are.
			if (this.detailModus == DetailModus.Plant) {
				LifeForm plantInFocus = GetPlantInFocus();
				if (plantInFocus == null) plantInFocus = GetAnimalInFocus();
				if (plantInFocus != null && !this.rotatingCamera) {
					this.uiView.UpdateAgeOfOrganismInFocus(plantInFocus.age);
					UpdateDetailExplanations(false);
				}
				else if (plantInFocus == null) SwitchToNoDetailModus();
			}
			else if (this.detailModus == DetailModus.Animal) {
				LivingAnimal animalInFocus = GetAnimalInFocus();
				if (animalInFocus != null && !rotatingCamera) {
					UpdateDetailExplanations(false);
					this.uiView.UpdateAgeOfOrganismInFocus(animalInFocus.age);
				}
				else if (animalInFocus == null) SwitchToNoDetailModus();
			}
			else if (this.demographicsGraphView.active && this.indexOfScopeForDemographicsGraph == 0) UpdateDemographicalGraph();
			
			if (this.notificator != null) {
				
				//process the new state (to retrieve notifications and clear status lists)
				this.notificator.ProcessNewState(
					this.timeLine.today.allPlantSpecies.ToBuiltin(typeof(SpeciesDefinition)) as SpeciesDefinition[],
					this.timeLine.today.allAnimalSpecies.ToBuiltin(typeof(SpeciesDefinition)) as SpeciesDefinition[],
					this.timeLine.today.deathCausesPerPlantSpecies,
					this.timeLine.today.deathCausesPerAnimalSpecies
				);
				
				//now see if there is any news to share with the player
				AbstractNotification latestNotification = this.notificator.GetLatestNotification();
				if (latestNotification != null) ShowNotification(latestNotification);
			}
			
			//pass life in the virtual world and showing that by updated
			this.timeLine.LiveADay();
			if (this.currentScenario != null && !this.currentScenario.sandBoxModus) UpdateAllObjectives();
			this.nextStateIsPrepared = false;
		}
		else if (this.timeSpeedModus == TimeSpeedModus.Paused && this.intervalTimer + this.objectVisibilityUpdateInterval <= Time.time) this.intervalTimer = Time.time;
		
		//prepare for the next state display to make it smooth
		else if (!this.nextStateIsPrepared) this.nextStateIsPrepared = this.view.PrepareForShowingState(this.timeLine.today);
		
		//move animations of the last state if necessary
		if (!timeForNextState && this.timeLine.line.Count > 1) {
			
			//calculate how far we are between the last and current state (if thats an actual today state, e.g. the positions have been calculated)
			float timeBetweenTwoStatesInTotal = this.stateInterval;
			float timeBetweenTwoStatesPast = Time.time - this.intervalTimer;
			// The fraction of the interval that has passed. With stateInterval 3 and 1.5 seconds
			// since the last tick, this is 0.5.
			float timeSinceLastState = timeBetweenTwoStatesPast / timeBetweenTwoStatesInTotal;
			// The entry before today in the timeline is the state the animations start from.
			WorldState lastState = this.timeLine.line[this.timeLine.line.Count - 2] as WorldState;
			
			//have the view manually update the animations that are playing
			this.view.UpdateAnimationsBetweenWorldStates(timeSinceLastState, lastState);
		}
		
		//conditionals to be executed every update frame
		float horizontalMouseMovement = this.userInputController.GetHorizontalMouseMovement();
		float verticalMouseMovement = this.userInputController.GetVerticalMouseMovement();
		float zoomDirection = this.userInputController.GetScrollMovement();
		
		//can't rotate and move the camera simultaniously
		if (horizontalMouseMovement != 0 || verticalMouseMovement != 0) {
			
			//if the player is trying to rotate the camera
			if (this.rotatingCamera) {
				
				//rotate in that direction
				this.view.RotateCamera(horizontalMouseMovement, verticalMouseMovement);
			}
			
			//if the player is carrying an organism around, it should move with the cursor too
			else if (this.plantCarryingAround != null || this.animalCarryingAround != null) {
				
				//see where the carried organism will drop if it gets dropped now
				int areaIndex = this.view.CarriedOrganismLocationToAreaIndex();
				int cellIndex = this.view.CarriedOrganismLocationToCellIndex();
				
				//find out if the location beneath the organism is already occupied by another plant (if it is a plant ofcourse)
				bool locationBeneathCarriedOrganismIsAvailable;
				// Only a plant can be blocked, by another plant on the target cell, and only a
				// plant updates the requirements panel. Animals are always shown as placeable.
				if (this.plantCarryingAround != null) {
					locationBeneathCarriedOrganismIsAvailable = this.timeLine.today.areas[areaIndex].cells[cellIndex].plant == null;
					UpdateCellMeetsRequirementsPanel();
				}
				else locationBeneathCarriedOrganismIsAvailable = true;

				//move the carried organism to the mouse position while taking into account the organism is available there or not for red color
				this.view.MoveOrganismCarryingAroundToCursor(userInputController.GetCursorPosition(), locationBeneathCarriedOrganismIsAvailable);
			}
			
			//if the user has been moving the camera (while not carrying an organism around)
			else if (this.movingCameraHorizontally && !objectiveListView.active) {
				// Dragging the camera leaves any detail view.
				if (detailModus != DetailModus.NoDetail) SwitchToNoDetailModus();
				
				//find out what y coord the camera should move at
				float moveHeightFactor = 2;
				
				//update the camera position, inverted for natural scroll direction in a RTS like world
				this.view.MoveCameraRelative(new Vector3(-horizontalMouseMovement, 0, -verticalMouseMovement), moveHeightFactor);
				
				//change active preset button index according to this movement
				this.uiView.SelectCameraPresetButtonWithIndex(this.view.GetPresetClosestToCamera());
			}
			
			//if the user is looking for info about the soil conditions
			else if (this.environmentDetailPanelView.active) {
				
				//find coords on plane from cursor position
				Vector3 cellPlaneCoordinates = this.view.CursorPositionToTerrainCoordinates(this.userInputController.GetCursorPosition());
				// Vector3.zero from the terrain lookup is treated as no terrain under the cursor,
				// and the panel shows all zeros.
				if (cellPlaneCoordinates == Vector3.zero) this.environmentDetailPanelView.UpdateView(0, 0, 0, 0, 0);
				else {
					
					//find out the cell index
					int areaIndex = this.view.PlaneCoordinatesToAreaIndex(cellPlaneCoordinates);
					int cellIndex = this.view.PlaneCoordinatesToCellIndex(cellPlaneCoordinates);
					// Indexes today's cell that the environment panel should show.
					WorldCell cell = this.timeLine.today.areas[areaIndex].cells[cellIndex];
					
					//update the panel with that index
					this.environmentDetailPanelView.UpdateView(
						PlantStats.ProportionToTemperature(cell.temperature),
						cell.windStrength * 5, //let's interpret it as a value from 0 to 20 (as it happens in the simulation code)
						cell.deepGroundWater * 5, //let's interpret it as a value from 0 to 10 (as it happens in the simulation code)
						cell.shallowGroundWater * 5, //let's interpret it as a value from 0 to 10 (as it happens in the simulation code)
						cell.softness * 5 //let's interpret it as a value from 0 to 10 (as it happens in the simulation code)
					);
					
					//highlight the tile it regards
					this.view.UpdateGroundLocationMarking(cellPlaneCoordinates);
				}
			}
		}
		
		//if the user is trying to move the camera over the horizontal plane by using the on screen arrows
		if (this.movingCameraInDirection != Vector3.zero) this.view.MoveCameraRelative(this.movingCameraInDirection, 1);
		
		//if the user has scrolled the camera in or out
		if (zoomDirection != 0) {
			ZoomCamera(zoomDirection);
			// Scrolling also moves the objective list slider while that list is open.
			if (this.objectiveListView.active) this.objectiveListView.MoveSlider(zoomDirection);
		}
		
		//if we are busy with the detail explanations, check if they should be shown again
		else if (this.updatesSinceLastCameraZoom < this.numberOfUpdatesAfterZoomToRecord) {
			this.updatesSinceLastCameraZoom++;
			if (this.updatesSinceLastCameraZoom == this.numberOfUpdatesAfterLastCameraZoomBeforeDetailExplanationRefresh) {
				if (GetPlantInFocus() != null || GetAnimalInFocus() != null) UpdateDetailExplanations(false);
			}
		}
		
		// A row's cursorLeft only sets this flag, and the decision waits until here. Because &&
		// binds tighter than ||, the highlight is cleared when the hovered button is none of the
		// first four option buttons, or at any time in select modus.
		if (this.cursorNoLongerDetectedAboveClickableArea) {
			this.cursorNoLongerDetectedAboveClickableArea = false;
			if (this.speciesListView.currentSpeciesOptionButtons.Length > 1 &&
				this.hoveredButton != this.speciesListView.currentSpeciesOptionButtons[0] &&
				this.hoveredButton != this.speciesListView.currentSpeciesOptionButtons[1] &&
				this.hoveredButton != this.speciesListView.currentSpeciesOptionButtons[2] &&
				this.hoveredButton != this.speciesListView.currentSpeciesOptionButtons[3] ||
				this.speciesListView.selectSpeciesModus //you know the options are always there in select modus
			) {
				this.indexOfHoveredSpecies = -1;
				this.speciesListView.AllClickableAreasBackToNormal();
			}
		}
		
		//see if we need to execute a function after a delay
		if (this.delayedFunctionUntil != -1 && Time.time > this.delayedFunctionUntil) {
			this.delayingFunction.Call(new object[0]);
			this.delayedFunctionUntil = -1;
		}
	}
	
	/// <summary>
	/// Sets up the scene for a scenario: model, soil textures, night colours, camera presets, then
	/// sandbox or milestone state. It dereferences this.timeLine and the views, so a timeline must
	/// already be assigned.
	/// </summary>
	public virtual void SetScenario (ScenarioDefinition scenario)
	{
		this.currentScenario = scenario;
		
		//load in appropriate model
		this.view.LoadWorldModel(scenario.index);
		
		//create textures based on the quantifying soil variable matrices
		this.view.CreateSoftnessTexture(scenario.softness0, scenario.softness1, scenario.softness2);
		this.view.CreateShallowGroundwaterTexture(scenario.shallowGroundWater0, scenario.shallowGroundWater1, scenario.shallowGroundWater2);
		this.view.CreateDeepGroundwaterTexture(scenario.deepGroundWater0, scenario.deepGroundWater1, scenario.deepGroundWater2);
		this.view.CreateTemperatureTexture(scenario.temperature0, scenario.temperature1, scenario.temperature2);
		this.view.CreateWindStrengthTexture(scenario.windStrength0, scenario.windStrength1, scenario.windStrength2);
		
		//update decoration(alas this might not have been needed if there was a nice universal time line with entire history)
		if (this.timeLine.line == null) this.view.UpdateColorsForNightCycle(0);
		else this.view.UpdateColorsForNightCycle(this.timeLine.line.Count);
		
		this.uiView.SetCellInfoButtonActiveness(scenario.environmentFeaturesEnabled);
		
		//ui
		this.uiView.ShowCameraPresetButtons(scenario.index, scenario.cameraPresetButtonPositions, scenario.cameraPresetButtonSizes);
		// The preset buttons are created by ShowCameraPresetButtons, so hover actions can only be
		// bound after that call.
		AddActionsToCameraPresetButtons(this.uiView.cameraPresetButtons);
		
		// Sandbox mode unlocks animals right away and limits notifications to worlds with more
		// species than the threshold.
		if (scenario.sandBoxModus) {
			this.animalEditorUnlocked = true;
			this.notificator = new Notificator(this.onlyNotificationsAboveNrOfSpeciesInSandBoxMode);
			this.uiView.SetCreateAnimalButtonActiveness(true);
			this.uiView.SetSandBoxModus(true);
		}
		else {
			
			//want to know if the user can unlock the animal species yet?
			foreach(MilestoneDefinition milestone in scenario.milestones) {
				if (!milestone.completed) break;
				if (milestone.unlocks[0] == UnlockType.AnimalEditor) {
					this.animalEditorUnlocked = true;
					break;
				}
			}
			// The create animal button is shown only when creation is not locked.
			if (this.animalEditorUnlocked && !this.lockCreation) this.uiView.SetCreateAnimalButtonActiveness(true);
			
			UpdateObjectiveText();
		}
		
		this.successView.lastScenario = this.currentScenario.lastScenario;
	}
	
	/// <summary>
	/// Stores the timeline and wires its callbacks back into this controller, so a timeline loaded
	/// or created later gets the same behaviour.
	/// </summary>
	public virtual void SetTimeLine (TimeLine timeLine)
	{
		this.timeLine = timeLine;
		
		//add callbacks
		this.timeLine.lockCreation = new CallableDelegate(delegate() {
			this.lockCreation = true;
			this.uiView.lockCreation = true;
			this.speciesListView.lockCreation = true;
			this.uiView.SetCreatePlantButtonActiveness(false);
			this.uiView.SetCreateAnimalButtonActiveness(false);
		});
		// eventIndex indexes timeLine.events. The event sets the light level and cloud visibility,
		// plays a sound when its sound location is non-empty, and shows a notification.
		this.timeLine.eventOccurs = new CallableDelegate(delegate(int eventIndex) {
			this.view.ActivateEventRelatedObjects(eventIndex);
			MeteoriteEvent meteoriteEvent = this.timeLine.events[eventIndex];
			this.view.SetSunLightFactor(meteoriteEvent.sunLightFactor);
			this.view.weatherView.SetActivity(!meteoriteEvent.hideWhiteClouds);
			if (meteoriteEvent.soundEffectLocation != string.Empty) this.soundEffectController.PlaySoundWithName(meteoriteEvent.soundEffectLocation);
			
			//add notification
			ShowNotification(new SunLightFactorNotification(meteoriteEvent.sunLightFactor * 100));
			
		});
		// Forwards timeline events to this controller's optional hooks, which may be set after
		// SetTimeLine.
		this.timeLine.animalGetsEatenCallBack = new CallableDelegate(delegate() {
			if (this.animalGetsEatenCallBack != null) this.animalGetsEatenCallBack.Call(new object[0]);
		});
		this.timeLine.playedALongTimeCallBack = new CallableDelegate(delegate() {
			if (this.playedALongTimeCallBack != null) this.playedALongTimeCallBack.Call(new object[0]);
		});
		
		this.view.lastWorldStateWasYesterday = false;
		
		//update UI representation for this modus
		this.uiView.SetRandomMutationsModus(this.timeLine.evolution);
	}
	
	/// <summary>
	/// Cycles through the speed modes in enum order and wraps to index 0 after the last one.
	/// </summary>
	public virtual void NextTimeSpeedModus() {
		int index = (int) this.timeSpeedModus;
		index++;
		if (index == this.numberOfTimeSpeedModi) index = 0;
		this.timeSpeedModus = (TimeSpeedModus) index;
		UpdateAppearanceAndSoundForTimeSpeedModus();
	}

	/// <summary>
	/// The int is cast to the enum unchecked. The pause, normal and fast buttons pass 0, 1 and 3.
	/// </summary>
	public virtual void SetTimeSpeedModusIndex (int modus)
	{
		this.timeSpeedModus = (TimeSpeedModus) modus;
		UpdateAppearanceAndSoundForTimeSpeedModus();
	}

	/// <summary>
	/// Remembers the mode even when already paused. Resume then maps that stored Paused to Normal,
	/// so Resume always restarts time.
	/// </summary>
	public virtual void Pause() {
		this.timeSpeedModusBeforeExternalPause = this.timeSpeedModus;
		if (this.timeSpeedModus == TimeSpeedModus.Paused) return;
		this.timeSpeedModus = TimeSpeedModus.Paused;
		UpdateAppearanceAndSoundForTimeSpeedModus();
	}

	public virtual void Resume() {
		if (this.timeSpeedModusBeforeExternalPause == TimeSpeedModus.Paused) this.timeSpeedModus = TimeSpeedModus.Normal;
		else this.timeSpeedModus = this.timeSpeedModusBeforeExternalPause;
		UpdateAppearanceAndSoundForTimeSpeedModus();
	}
	
	/// <summary>
	/// Resets intervalTimer, so any speed change restarts the wait for the next state. It also
	/// loads the interval for the mode and syncs the music, the UI and the view.
	/// </summary>
	public virtual void UpdateAppearanceAndSoundForTimeSpeedModus() {
		if (this.musicConductor != null) {
			// The bass effect is faded in while paused and faded out in every other mode.
			if (this.timeSpeedModus == TimeSpeedModus.Paused) this.musicConductor.FadeInHighBassEffect();
			else this.musicConductor.FadeOutHighBassEffect();
		}
		this.intervalTimer = Time.time;
		this.stateInterval = this.stateIntervalPerModus[(int) this.timeSpeedModus];
		if (this.uiView != null) this.uiView.SetTimeSpeedModus(this.timeSpeedModus);
		if (this.view != null) { 
			// The second argument tells the view whether either list view is open.
			this.view.SetTimeSpeed(this.timeSpeedModus, (this.speciesListView.active || this.objectiveListView.active));
		}
	}

	/// <summary>
	/// Binds all mouse buttons. A left press is dispatched by priority: a hovered species row
	/// first, then a hovered button, then an open drop-down item, and finally organisms in the
	/// world or the start of a camera drag.
	/// </summary>
	public virtual void BindAllMouseActions() {
		
		this.userInputController.leftButtonDownDetected = new CallableDelegate(delegate(Vector3 position) {
			
			//see where the player pressed
			if (this.indexOfHoveredSpecies != -1) {
				
				//see which organism the player is trying to use right now
				int page = this.speciesListView.page * this.speciesListView.numberOfSpeciesPerPage;
				SpeciesDefinition species = this.speciesListView.lastShownSpecies[this.indexOfHoveredSpecies + page];
				// In select modus a click on a row starts mutation, but only if the species has
				// natural organisms older than the threshold.
				if (this.speciesListView.selectSpeciesModus) {
					if (this.timeLine.today.GetNaturallyOccurringOrganisms(species.isAnimal, species.name, this.naturalSpeciesAgeThreshold).Length > 0)
						MutateOrganism(species.exampleOrganism);
				}
				else if (this.hoveredButton == this.speciesListView.currentSpeciesOptionButtons[3]) { //demographics graph button
					// The graph replaces the species list and fetches data for the current scope.
					this.speciesListView.Deactivate(false);
					
					this.demographicsGraphView.dataPoints = this.timeLine.GetDemographicalDataForSpeciesWithIndex(
						this.indexOfHoveredSpecies + page, 
						this.demographicsGraphView.maximumNumberOfDataPointsInGraph,
						this.possibleScopesForDemographicsGraph[this.indexOfScopeForDemographicsGraph]
					);
					
					this.demographicsGraphView.Activate(species.name);
					
					// The data point objects exist only after Activate, so their hover actions are
					// bound afterwards.
					AddActionsToDataPoints();
					
					this.indexOfLastSpeciesInDemographicsGraph = this.indexOfHoveredSpecies + page;
					this.uiView.SetTopRowButtonsActiveness(false);
				}
				else if (this.hoveredButton == this.speciesListView.currentSpeciesOptionButtons[2]) { //exterminate button
					this.indexOfSpeciesToExterminate = this.indexOfHoveredSpecies + page;
					this.speciesListView.ShowExterminationWarning();
					this.alertViewController.exterminateSpeciesAlert.okayButtonCancelPresent.cursorEntered = new CallableDelegate(delegate(object sender) {
						this.hoveredButton = this.alertViewController.exterminateSpeciesAlert.okayButtonCancelPresent;
						UITools.AddDarkHoverEffect(
							this.hoveredButton.gameObject.GetComponent<Image>()
						);
					});
					this.alertViewController.exterminateSpeciesAlert.cancelButton.cursorEntered = new CallableDelegate(delegate(object sender) {
						this.hoveredButton = this.alertViewController.exterminateSpeciesAlert.cancelButton;
						UITools.AddDarkHoverEffect(
							this.hoveredButton.gameObject.GetComponent<Image>()
						);
					});
					
					// Both alert buttons share one leave handler that undoes the effect on
					// whichever button is stored in hoveredButton.
					foreach (HoverToDelegate button in new HoverToDelegate[]{this.alertViewController.exterminateSpeciesAlert.okayButtonCancelPresent, this.alertViewController.exterminateSpeciesAlert.cancelButton}) {
						button.cursorLeft = new CallableDelegate(delegate(object sender) {
							UITools.RemoveDarkHoverEffect(
								this.hoveredButton.gameObject.GetComponent<Image>()
							);
							this.hoveredButton = null;
						});
					}
				}
				else if (this.hoveredButton == this.speciesListView.currentSpeciesOptionButtons[1] && !this.lockCreation) { //redesign button
					this.redesigningFromSpeciesListView = true;
					RedesignOrganism(species.exampleOrganism);
					this.indexOfHoveredSpecies = -1;
				}
				else if (this.hoveredButton == this.speciesListView.currentSpeciesOptionButtons[0] && !this.lockCreation) { //copy button
					ToggleSpeciesListView(false, null);
					// Exact type checks are used, so a subclass of either definition type matches
					// neither branch.
					if (species.exampleOrganism.GetType() == typeof(PlantDefinition)) StartCarryingAroundPlant(species.exampleOrganism as PlantDefinition, true, false);
					else if (species.exampleOrganism.GetType() == typeof(AnimalDefinition)) StartCarryingAroundAnimal(species.exampleOrganism as AnimalDefinition, true, false);
					this.ignoreFirstReleasedMouseButton = true;					
				}
				// Any click on a row clears the hovered row index.
				this.indexOfHoveredSpecies = -1;
			}
			else if (this.hoveredButton != null) {
				HoverToDelegate button = this.hoveredButton;
				if (button == this.uiView.timeSpeedButtons[0]) { //pause
					SetTimeSpeedModusIndex(0);
					if (this.soundEffectController != null) this.soundEffectController.Click();
				}
				else if (button == this.uiView.timeSpeedButtons[1]) { //normal
					SetTimeSpeedModusIndex(1);
					if (this.soundEffectController != null) this.soundEffectController.Click();
				}
				else if (button == this.uiView.timeSpeedButtons[2]) { //fast
					// The fast button jumps to mode index 3 and skips index 2.
					SetTimeSpeedModusIndex(3);
					if (this.soundEffectController != null) this.soundEffectController.Click();
					
					//see if the tutorial needs to continue
					if (this.metTutorialCondition != null) this.metTutorialCondition.Call(new object[]{"timeSpeedPanel"});
				}
				else if (button == this.uiView.objectiveButton) {
					DeactivateSoilInfo();
					ToggleObjectiveListView();
					if (this.soundEffectController != null) this.soundEffectController.Click();
				}
				else if (button == this.uiView.createPlantButton) {	
					if (!this.lockCreation) {
						if (this.timeLine.today.allPlantSpecies.Count == 0) FadeToOtherSceneWithFunction(this.createPlant);
						else if (this.createPlantDropDownView.active) this.createPlantDropDownView.Deactivate();
						else {
							DeactivateAllDropDowns();
							this.createPlantDropDownView.Activate();
						}
						this.soundEffectController.Click();
					}
				}
				else if (button == this.uiView.createAnimalButton) { 
					// Does nothing until animals are unlocked, but still plays the click.
					if (this.animalEditorUnlocked && !this.lockCreation) { 
						if (this.timeLine.today.allAnimalSpecies.Count == 0) FadeToOtherSceneWithFunction(this.createAnimal);
						else if (this.createAnimalDropDownView.active) this.createAnimalDropDownView.Deactivate();
						else {
							DeactivateAllDropDowns();
							this.createAnimalDropDownView.Activate();
						}
					}
					this.soundEffectController.Click();
				}
				else if (button == this.uiView.worldViewModusButton) {
					if (this.worldViewDropDownView.active) this.worldViewDropDownView.Deactivate();
					else {
						DeactivateAllDropDowns();
						this.worldViewDropDownView.Activate();
					}
					this.soundEffectController.Click();
				}
				else if (button == this.uiView.cellInfoButton) {
					// The soil drop-down opens only in scenarios with environment features. The
					// click and the tutorial hook run either way.
					if (this.currentScenario.environmentFeaturesEnabled) { 
						if (this.soilInfoDropDownView.active) this.soilInfoDropDownView.Deactivate();
						else {
							DeactivateAllDropDowns();
							this.soilInfoDropDownView.Activate();
						}
					}
					this.soundEffectController.Click();
					if (this.metTutorialCondition != null) this.metTutorialCondition.Call(new object[]{"cellInfoButton"});
				}
				else if (button == this.uiView.speciesListViewButton) {
					DeactivateSoilInfo();
					ToggleSpeciesListView(false, null);
					this.soundEffectController.Click();
				}
				else if (button == this.uiView.timeJumpButton) { //time jump
					this.nrOfDaysToDoInCurrentTimeJump = this.numberOfDaysToJumpAhead;
					this.uiView.nrOfDaysToDoInCurrentTimeJump = this.nrOfDaysToDoInCurrentTimeJump;
					this.uiView.ToggleTimeJumpWaitingView(true);
				}
				else if (button == this.uiView.randomMutationsButton) { 
					ToggleRandomMutations();
					// The notification shows the new mutation setting.
					ShowNotification(new RandomMutationsNotification(this.timeLine.evolution));
					this.soundEffectController.Click();
				}
				else if (button == this.uiView.currentNotificationButton) {
					ToggleSpeciesListView(false, null);
					this.soundEffectController.Click();
				}
				else if (button == this.uiView.mutateFruitButton) { //update logic (manual plant fruit mutatation)
					if (!this.lockCreation) {
						WorldCell cellInFocus = this.timeLine.today.areas[this.areaIndexOfOrganismInFocus].cells[this.cellIndexOfOrganismInFocus];
						if (this.detailModus == DetailModus.Plant) {
							LivingPlant plantInFocus = cellInFocus.plant as LivingPlant;
							if (plantInFocus != null && (!plantInFocus.manuallyAdded || plantInFocus.age > this.naturalSpeciesAgeThreshold)) MutateOrganism(plantInFocus.definition);
						}
						else if (this.detailModus == DetailModus.Animal) {
							LivingAnimal animalInFocus = cellInFocus.animal as LivingAnimal;
							if (animalInFocus != null && (!animalInFocus.manuallyAdded || animalInFocus.age > this.naturalSpeciesAgeThreshold)) MutateOrganism(animalInFocus.definition);
						}
						this.soundEffectController.Click();
					}
				}
				else if (button == this.speciesListView.leftArrowButton) { //to update logic: see if species list nav buttons are pressed
					this.speciesListView.GoToPreviousPage();
					AddActionsToClickableAreas();
					this.soundEffectController.Click();
				}
				else if (button == this.speciesListView.rightArrowButton) {
					this.speciesListView.GoToNextPage();
					AddActionsToClickableAreas();
					this.soundEffectController.Click();
				}
				else if (button == this.speciesListView.closeCross) {
					ToggleSpeciesListView(false, null);
					this.soundEffectController.Click();
				}
				else if (button == this.demographicsGraphView.crossCloseButton) {
					this.demographicsGraphView.Deactivate();
					ActivateSpeciesListView();
					AddActionsToClickableAreas();
					this.uiView.SetTopRowButtonsActiveness(true);
					this.soundEffectController.Click();
				}
				else if (button == this.uiView.closeCross) { //close button for detail panel
					UITools.RemoveMoreOpaqueHoverEffectToImage(this.hoveredButton.gameObject.GetComponent<Image>());
					SwitchToNoDetailModus();
					this.soundEffectController.Click();
				}
				else if (button == this.demographicsGraphView.scopeLargerButton) {
					NextDemographicsScope();
					this.soundEffectController.Click();
				}
				else if (button == this.demographicsGraphView.scopeSmallerButton) {
					PreviousDemographicsScope();
					this.soundEffectController.Click();
				}
				else if (button == this.objectiveListView.mainObjectiveButton) {
					this.objectiveListView.SetShowingMainObjective(true, this.currentScenario);
					this.soundEffectController.Click();
				}
				else if (button == this.objectiveListView.mainObjectiveLabel) {
					this.objectiveListView.SetShowingMainObjective(true, this.currentScenario);
					this.soundEffectController.Click();
				}
				else if (button == this.objectiveListView.milestonesButton) {
					this.objectiveListView.SetShowingMainObjective(false, this.currentScenario);
					this.soundEffectController.Click();
				}
				else if (button == this.objectiveListView.milestonesLabel) {
					this.objectiveListView.SetShowingMainObjective(false, this.currentScenario);
					this.soundEffectController.Click();
				}
				else if (button == this.objectiveListView.closeCross) {
					ToggleObjectiveListView();
					this.soundEffectController.Click();
				}
				else if (button == this.uiView.doneButton) {
					this.plantCarryingAround = null;
					this.animalCarryingAround = null;
					this.hoveredButton = null;
					this.view.StopCarryingAroundOrganism();
					this.view.ClearAllOrganismHighLightsAndDangerColors();
					UITools.RemoveDarkHoverEffect(this.uiView.doneButton.gameObject.GetComponent<Image>());
					this.uiView.SetPlacementViewActivity(false, true);
					this.cellMeetsRequirementsPanelView.Deactivate();
					this.uiView.SetTimePanelActiveness(true);
					this.uiView.UpdateTimeIndicators(this.timeLine.line.Count);
					this.uiView.SetTopRowButtonsActiveness(true);
					this.uiView.FlyInUI();
					this.timeSpeedModus = TimeSpeedModus.Normal;
					UpdateAppearanceAndSoundForTimeSpeedModus();
					if (this.firstMilestoneNeedsToBeShown) ShowNewMilestone();
					if (this.currentScenario.sandBoxModus) Resume();
					this.soundEffectController.Click();
				}
				
				else if (button == this.uiView.redesignButton) {
					this.redesigningFromSpeciesListView = false;
					if (this.plantCarryingAround != null) RedesignOrganism(this.plantCarryingAround);
					else if (this.animalCarryingAround != null) RedesignOrganism(this.animalCarryingAround);
					this.soundEffectController.Click();
				}
				else if (button == this.successView.menuButton) {
					// Success view buttons react only once the view reports them active.
					if (this.successView.buttonsActive) {
						FadeOutSceneAndMusic(this.goToMainMenu);
						this.soundEffectController.Click();
					}
				}
				else if (button == this.successView.backToGameButton) {
					if (this.successView.buttonsActive) {
						this.successView.Deactivate();
						this.soundEffectController.Click();
					}
				}
				else if (button == this.successView.newScenarioButton) {
					if (this.successView.buttonsActive) {
						// A met main objective leads to the next scenario, otherwise to a retry of
						// this one.
						if (this.currentScenario.objective.currentlyMet) FadeOutSceneAndMusic(this.nextScenarioCallBack);
						else FadeOutSceneAndMusic(this.retryCallBack);
						this.soundEffectController.Click();
					}
				}
				else if (button == this.escMenuView.buttons[0]) { //save
					// Save is optional. The menu shows save feedback even when no save hook is
					// set.
					if (this.save != null) this.save.Call(new object[0]);
					this.escMenuView.ShowSuccessfulSaveFeedback(true);
				}
				else if (button == this.escMenuView.buttons[1]) { //back to menu
					FadeOutSceneAndMusic(this.goToMainMenu);
					this.soundEffectController.Click();
				}
				else if (button == this.escMenuView.buttons[2]) { //quit
					Application.Quit();
				}
				
				//see if any of the camera buttons were pressed
				if (this.uiView.cameraPresetButtons != null && !this.view.cameraMovementBlocked) { //not when the player is not allowed to move the camera (e.g. in the missions view)
					int index = 0;
					foreach (HoverToDelegate cameraPresetButton in this.uiView.cameraPresetButtons) {
						if (this.hoveredButton == cameraPresetButton) {
							this.view.MoveCameraToPresetPositionWithIndex(index);
							this.uiView.SelectCameraPresetButton(this.uiView.cameraPresetButtons[index]);
							this.ignoreFirstReleasedMouseButton = true;
							this.soundEffectController.Click();
							if (this.metTutorialCondition != null) this.metTutorialCondition.Call(new object[]{"cameraPresetButton"});
							break;
						}
						index++;
					}
				}
				
				//in milestone congrats alert view
				if (this.alertViewController != null && this.alertViewController.completedMileStoneAlert != null && this.hoveredButton == this.alertViewController.completedMileStoneAlert.okayButtonDefault) {
					this.alertViewController.DismissPopup();
					ShowNewMilestone();
					this.hoveredButton = null;
					this.soundEffectController.Click();
				}
				//in new milestone alert view
				else if (this.alertViewController != null && this.alertViewController.newMileStoneAlert != null && this.hoveredButton == this.alertViewController.newMileStoneAlert.okayButtonExtraSection) {
					this.alertViewController.DismissPopup();
					// Time resumes only while the first milestone is still incomplete. A queued
					// tutorial step is shown afterwards.
					if (!this.currentScenario.milestones[0].completed) Resume();
					this.hoveredButton = null;
					this.soundEffectController.Click();
					if (this.tutorialStepToShow != string.Empty) ShowTutorial(this.tutorialStepToShow);
				}
				//exterminate species alert view
				else if (this.speciesListView != null && this.alertViewController.exterminateSpeciesAlert != null) {
					if (this.hoveredButton == this.alertViewController.exterminateSpeciesAlert.okayButtonCancelPresent) { //exterminate!
						this.timeLine.ExterminateSpecies(this.indexOfSpeciesToExterminate);

						//process the new state (to clear status lists)
						this.notificator.ProcessNewState(
							this.timeLine.today.allPlantSpecies.ToBuiltin(typeof(SpeciesDefinition)) as SpeciesDefinition[],
							this.timeLine.today.allAnimalSpecies.ToBuiltin(typeof(SpeciesDefinition)) as SpeciesDefinition[],
							this.timeLine.today.deathCausesPerPlantSpecies,
							this.timeLine.today.deathCausesPerAnimalSpecies
						);

						//update simulation (to make sure living individuals of this species are removed from the screen)
						this.timeLine.LiveADay();
						this.view.ShowState(this.timeLine.today);

						this.alertViewController.DismissPopup();
						if (this.exterminateSpeciesCallBack != null) this.exterminateSpeciesCallBack.Call(new object[0]);
						this.hoveredButton = null;
						this.soundEffectController.Click();
					}
					else if (this.hoveredButton == this.alertViewController.exterminateSpeciesAlert.cancelButton) {
						this.alertViewController.DismissPopup();
						this.hoveredButton = null;
						this.soundEffectController.Click();
					}
				}
			}
			
			//check the other dropdown views
			else if (this.createPlantDropDownView.indexOfHoveredItem != -1) {
				int index = this.createPlantDropDownView.indexOfHoveredItem;
				if (index == 0) {
					FadeToOtherSceneWithFunction(this.createPlant);
					this.soundEffectController.Click();
				}
				else if (index == 1) {
					ToggleSpeciesListView(true, this.timeLine.today.allPlantSpecies.ToBuiltin(typeof(SpeciesDefinition)) as SpeciesDefinition[]);
					DeactivateAllDropDowns();
					this.soundEffectController.Click();
				}
				// The hovered item is cleared so the next click does not repeat the choice.
				this.createPlantDropDownView.indexOfHoveredItem = -1;
			}
			else if (this.createAnimalDropDownView.indexOfHoveredItem != -1) {
				int index = this.createAnimalDropDownView.indexOfHoveredItem;
				if (index == 0) {
					FadeToOtherSceneWithFunction(this.createAnimal);
					this.soundEffectController.Click();
				}
				else if (index == 1) {
					ToggleSpeciesListView(true, this.timeLine.today.allAnimalSpecies.ToBuiltin(typeof(SpeciesDefinition)) as SpeciesDefinition[]);
					DeactivateAllDropDowns();
					this.soundEffectController.Click();
				}
				this.createAnimalDropDownView.indexOfHoveredItem = -1;
			}
			else if (this.soilInfoDropDownView.indexOfHoveredItem != -1) {
				// Selecting toggles the item. indexOfSelectedItem is -1 when the click left
				// nothing selected, which turns soil info off. Items 0 to 4 pick shallow water,
				// deep water, softness, temperature and wind heat maps.
				this.soilInfoDropDownView.SelectCurrentlyHoveredItem();
				int index = this.soilInfoDropDownView.indexOfSelectedItem;
				if (index == -1) {
					DeactivateSoilInfo();
					this.soundEffectController.Click();
				}
				else if (index == 0) {
					this.view.ShowShallowGroundWaterHeatMap();
					this.uiView.ShowLegendWithGradient(this.view.shallowGroundWaterGradient, SoilInfoModus.ShallowGroundWater);
					this.environmentDetailPanelView.Activate();
					this.soundEffectController.Click();
				}
				else if (index == 1) {
					this.view.ShowDeepGroundWaterHeatMap();
					this.uiView.ShowLegendWithGradient(this.view.deepGroundWaterGradient, SoilInfoModus.DeepGroundWater);
					this.environmentDetailPanelView.Activate();
					this.soundEffectController.Click();
				}
				else if (index == 2) {
					this.view.ShowSoftnessHeatMap();
					this.uiView.ShowLegendWithGradient(this.view.softnessGradient, SoilInfoModus.Softness);
					this.environmentDetailPanelView.Activate();
					this.soundEffectController.Click();
				}
				else if (index == 3) {
					this.view.ShowTemperatureHeatMap();
					this.uiView.ShowLegendWithGradient(this.view.temperatureGradient, SoilInfoModus.Temperature);
					this.environmentDetailPanelView.Activate();
					this.soundEffectController.Click();
				}
				else if (index == 4) {
					this.view.ShowWindStrengthHeatMap();
					this.uiView.ShowLegendWithGradient(this.view.windStrengthGradient, SoilInfoModus.WindStrength);
					this.environmentDetailPanelView.Activate();
					this.soundEffectController.Click();
				}
				// Reports whether any soil heat map is now shown.
				if (this.toggleSoilInfoCallBack != null) {
					if (this.soilInfoDropDownView.indexOfSelectedItem == -1) this.toggleSoilInfoCallBack.Call(new object[]{false});
					else this.toggleSoilInfoCallBack.Call(new object[]{true});
				}
			}
			else if (this.worldViewDropDownView.indexOfHoveredItem != -1) {
				// -1 returns to plain models, 0 colours organisms by species and shows a legend, 1
				// colours them by health.
				this.worldViewDropDownView.SelectCurrentlyHoveredItem();
				this.speciesLegendPanelView.Deactivate();
				int index = this.worldViewDropDownView.indexOfSelectedItem;
				if (index == -1) {
					this.view.SetWorldViewModus(WorldViewModus.Models, CollectNothingPerArea());
					this.soundEffectController.Click();
					if (this.setWorldViewModusCallBack != null) this.setWorldViewModusCallBack.Call(new object[]{"models"});
				}
				else if (index == 0) {
					this.view.SetWorldViewModus(WorldViewModus.Species, CollectSpeciesIndicesPerArea());
					ShowSpeciesLegend();
					this.soundEffectController.Click();
					if (this.setWorldViewModusCallBack != null) this.setWorldViewModusCallBack.Call(new object[]{"species"});
				}
				else if (index == 1) {
					this.view.SetWorldViewModus(WorldViewModus.Health, CollectHealthValuesPerArea());
					this.soundEffectController.Click();
					if (this.setWorldViewModusCallBack != null) this.setWorldViewModusCallBack.Call(new object[]{"health"});
				}
			}
			
			//see if the player is trying to interact with organisms that are part of the modelled world
			else if (this.view != null &&
				this.plantCarryingAround == null && this.animalCarryingAround == null && //not while hovering a new organism of choice over the landscape
				!this.demographicsGraphView.active && !this.speciesListView.active //not in the middle of this stat visualization
			)
			{
				// -1 means no organism under the cursor. The area index is read from the view
				// after this lookup.
				int cellIndexOnCursor = this.view.GetCellIndexOfOrganismUnderCursor(userInputController.GetCursorPosition());
				int areaIndexOnCursor = this.view.areaIndexOfOrganismLastHovered;
				if (cellIndexOnCursor != -1) {
					// Clicking the plant already in focus does nothing. An animal is always
					// refocused, since animals move between cells.
					if (this.view.lastHoveredOrganismWasPlant && cellIndexOnCursor != this.cellIndexOfOrganismInFocus) ShowDetailViewForPlantWithIndex(areaIndexOnCursor, cellIndexOnCursor);
					else if (!this.view.lastHoveredOrganismWasPlant) ShowDetailViewForAnimalWithIndex(areaIndexOnCursor, cellIndexOnCursor);
					this.worldViewDropDownView.DeselectAll();
					this.speciesLegendPanelView.Deactivate();
					this.view.SetWorldViewModus(WorldViewModus.Models, CollectNothingPerArea());
					if (this.investigateSpeciesCallBack != null) this.investigateSpeciesCallBack.Call(new object[0]);
				}
				else this.movingCameraHorizontally = true;			
			}
		});
		
		//see where the player released
		this.userInputController.leftButtonUpDetected = new CallableDelegate(delegate(Vector3 position) {
			
			//see if we can skip this first release of the mouse button
			if (this.ignoreFirstReleasedMouseButton) this.ignoreFirstReleasedMouseButton = false;
			else {
				
				//add organism to cell
				if (this.plantCarryingAround != null) AddNewPlantAtCursorPosition(this.plantCarryingAround);
				else if (this.animalCarryingAround != null) AddNewAnimalAtCursorPosition(this.animalCarryingAround);
				
				//if the user was busy moving the camera
				if (this.movingCameraHorizontally) this.movingCameraHorizontally = false;
			}
		});
		
		//see if the user is pressing the right mouse button to rotate the camera
		this.userInputController.rightButtonDownDetected = new CallableDelegate(delegate(Vector3 position) {
			StartRotatingCamera();
		});
		this.userInputController.rightButtonUpDetected = new CallableDelegate(delegate(Vector3 position) {
			if (this.rotatingCamera) StopRotatingCamera();
		});
		
		//see if the user is pressing the middle mouse button to rotate the camera
		this.userInputController.middleButtonDownDetected = new CallableDelegate(delegate(Vector3 position) {
			StartRotatingCamera();
		});
		this.userInputController.middleButtonUpDetected = new CallableDelegate(delegate(Vector3 position) {
			if (this.rotatingCamera) StopRotatingCamera();
		});
	}
	
	/// <summary>
	/// Binds hover behaviour for the fixed UI. Each handler keeps hoveredButton up to date and adds
	/// or removes a visual effect. Drop-down items are bound last through
	/// SetHoveredOptionsForDropDownView.
	/// </summary>
	public virtual void BindAllUIButtonActions() {
		
		// Time speed buttons register a hover only outside detail modus, so clicks on them are
		// ignored while an organism is in focus.
		foreach (HoverToDelegate button in this.uiView.timeSpeedButtons) {
			button.cursorEntered = new CallableDelegate(delegate(object sender) {
				if (this.detailModus == DetailModus.NoDetail) {
					this.hoveredButton = sender as HoverToDelegate;
					UITools.AddDarkHoverEffect(
						this.hoveredButton.gameObject.GetComponent<Image>()
					);
				}
			});
		}
		// The mutate button is hoverable only in detail modus. Hovering raises its alpha by 0.1
		// and leaving lowers it by 0.1.
		this.uiView.mutateFruitButton.cursorEntered = new CallableDelegate(delegate(object sender) {
			if (this.detailModus == DetailModus.Plant || this.detailModus == DetailModus.Animal) {
				this.hoveredButton = this.uiView.mutateFruitButton;
				float alpha = this.hoveredButton.gameObject.GetComponent<Image>().color.a + 0.1f;
				Color color = this.hoveredButton.gameObject.GetComponent<Image>().color;
				color.a = alpha;
				this.hoveredButton.gameObject.GetComponent<Image>().color = color;
			}
		});
		foreach (HoverToDelegate button in new HoverToDelegate[]{this.uiView.objectiveButton, this.uiView.createPlantButton, this.uiView.createAnimalButton, this.uiView.cellInfoButton, this.uiView.worldViewModusButton, this.uiView.speciesListViewButton, this.uiView.doneButton, this.uiView.redesignButton, this.uiView.timeJumpButton, this.uiView.randomMutationsButton}) {
			button.cursorEntered = new CallableDelegate(delegate(object sender) {
				this.hoveredButton = sender as HoverToDelegate;
				UITools.AddDarkHoverEffect(
					this.hoveredButton.gameObject.GetComponent<Image>()
				);
			});
			button.cursorLeft = new CallableDelegate(delegate(object sender) {
				UITools.RemoveDarkHoverEffect(
					this.hoveredButton.gameObject.GetComponent<Image>()
				);	
				this.hoveredButton = null;
			});
		}
		foreach (HoverToDelegate button in new HoverToDelegate[]{this.uiView.closeCross, this.speciesListView.closeCross, this.objectiveListView.closeCross}) {
			button.cursorEntered = new CallableDelegate(delegate(object sender) {
				this.hoveredButton = sender as HoverToDelegate;
				UITools.AddMoreOpaqueHoverEffectToImage(
					this.hoveredButton.gameObject.GetComponent<Image>()
				);
			});
			button.cursorLeft = new CallableDelegate(delegate(object sender) {
				UITools.RemoveMoreOpaqueHoverEffectToImage(
					this.hoveredButton.gameObject.GetComponent<Image>()
				);
				this.hoveredButton = null;
			});
		}
		
		// Success view buttons depend on their child order: child 0 holds the Text and child 1 the
		// Image.
		foreach(HoverToDelegate button in new HoverToDelegate[]{this.successView.backToGameButton, this.successView.menuButton, this.successView.newScenarioButton}) {
			button.cursorEntered = new CallableDelegate(delegate(object sender) {
				this.hoveredButton = sender as HoverToDelegate;
				UITools.AddMoreOpaqueHoverEffectToText(
					this.hoveredButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>()
				);
				UITools.AddMoreOpaqueHoverEffectToImage(
					this.hoveredButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Image>()
				);
			});
			button.cursorLeft = new CallableDelegate(delegate(object sender) {
				UITools.RemoveMoreOpaqueHoverEffectToText(
					this.hoveredButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>()
				);
				UITools.RemoveMoreOpaqueHoverEffectToImage(
					this.hoveredButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Image>()
				);
				this.hoveredButton = null;
			});
		}
		// While save feedback is shown, the save button gets no text hover effect on enter or
		// leave, so its feedback text keeps its look.
		foreach(HoverToDelegate button in new HoverToDelegate[]{this.escMenuView.buttons[0], this.escMenuView.buttons[1], this.escMenuView.buttons[2]}) {
			button.cursorEntered = new CallableDelegate(delegate(object sender) {
				this.hoveredButton = sender as HoverToDelegate;
				//don't show transformed highlight effect if this is the save button (because it contains def feedback text)
				if (!this.escMenuView.showingFeedback || button != this.escMenuView.buttons[0]) 
					UITools.AddDarkHoverEffectToText(
						this.hoveredButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>()
					);
			});
			button.cursorLeft = new CallableDelegate(delegate(object sender) {
				if (!this.escMenuView.showingFeedback || button != this.escMenuView.buttons[0]) 
					UITools.RemoveDarkHoverEffectToText(
						this.hoveredButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>()
					);
				this.hoveredButton = null;
			});
		}
		
		// These controls only register as hovered and get no visual effect.
		this.speciesListView.leftArrowButton.cursorEntered = new CallableDelegate(delegate(object sender) {
			this.hoveredButton = this.speciesListView.leftArrowButton;
		});
		this.speciesListView.rightArrowButton.cursorEntered = new CallableDelegate(delegate(object sender) {
			this.hoveredButton = this.speciesListView.rightArrowButton;
		});
		this.demographicsGraphView.crossCloseButton.cursorEntered = new CallableDelegate(delegate(object sender) {
			this.hoveredButton = this.demographicsGraphView.crossCloseButton;
		});
		this.demographicsGraphView.scopeSmallerButton.cursorEntered = new CallableDelegate(delegate(object sender) {
			this.hoveredButton = this.demographicsGraphView.scopeSmallerButton;
		});
		this.demographicsGraphView.scopeLargerButton.cursorEntered = new CallableDelegate(delegate(object sender) {
			this.hoveredButton = this.demographicsGraphView.scopeLargerButton;
		});
		this.objectiveListView.milestonesButton.cursorEntered = new CallableDelegate(delegate(object sender) {
			this.hoveredButton = this.objectiveListView.milestonesButton;
		});
		this.objectiveListView.milestonesLabel.cursorEntered = new CallableDelegate(delegate(object sender) {
			this.hoveredButton = this.objectiveListView.milestonesLabel;
		});
		this.objectiveListView.mainObjectiveButton.cursorEntered = new CallableDelegate(delegate(object sender) {
			this.hoveredButton = this.objectiveListView.mainObjectiveButton;
		});
		this.objectiveListView.mainObjectiveLabel.cursorEntered = new CallableDelegate(delegate(object sender) {
			this.hoveredButton = this.objectiveListView.mainObjectiveLabel;
		});
		
		foreach (HoverToDelegate button in this.uiView.timeSpeedButtons) {
			button.cursorLeft = new CallableDelegate(delegate(object sender) {
				if (this.detailModus == DetailModus.NoDetail) {
					UITools.RemoveDarkHoverEffect(
						this.hoveredButton.gameObject.GetComponent<Image>()
					);	
					this.hoveredButton = null;
				}
			});
		}
		foreach (HoverToDelegate button in new HoverToDelegate[]{this.uiView.mutateFruitButton}) { 
			button.cursorLeft = new CallableDelegate(delegate(object sender) {
				if (this.detailModus == DetailModus.Plant || this.detailModus == DetailModus.Animal) {
					float alpha = this.hoveredButton.gameObject.GetComponent<Image>().color.a - 0.1f;
					Color color = this.hoveredButton.gameObject.GetComponent<Image>().color;
					color.a = alpha;
					this.hoveredButton.gameObject.GetComponent<Image>().color = color;
					this.hoveredButton = null;
				}
			});
		}
		
		// Leaving any of these only clears hoveredButton.
		foreach (HoverToDelegate button in new HoverToDelegate[]{this.speciesListView.leftArrowButton, this.speciesListView.rightArrowButton, this.demographicsGraphView.crossCloseButton, this.demographicsGraphView.scopeSmallerButton, this.demographicsGraphView.scopeLargerButton, this.objectiveListView.milestonesLabel, this.objectiveListView.milestonesButton, this.objectiveListView.mainObjectiveLabel, this.objectiveListView.mainObjectiveButton}) {
			button.cursorLeft = new CallableDelegate(delegate(object sender) {
				this.hoveredButton = null;
			});
		}	
		foreach (DropDownView dropDownView in new DropDownView[]{this.createPlantDropDownView, this.createAnimalDropDownView, this.soilInfoDropDownView, this.worldViewDropDownView}) {
			SetHoveredOptionsForDropDownView(dropDownView);
		}		
	}
	
	/// <summary>
	/// Binds keyboard input. Arrow keys move the camera, +/- zoom, shift and space raise the
	/// camera, control lowers it, Esc toggles the menu, number keys run debug actions and letters
	/// can toggle pause.
	/// </summary>
	public virtual void BindAllKeyActions() 
	{
		//primary actions (always on, keep it possible to change scenarios and so on)
		this.userInputController.leftArrowKeyDownDetected = new CallableDelegate(delegate() {
			StartMovingCamera(Vector3.left);
		});
		this.userInputController.rightArrowKeyDownDetected = new CallableDelegate(delegate() {
			StartMovingCamera(Vector3.right);
		});
		this.userInputController.upArrowKeyDownDetected = new CallableDelegate(delegate() {
			StartMovingCamera(Vector3.forward);
		});
		this.userInputController.downArrowKeyDownDetected = new CallableDelegate(delegate() {
			StartMovingCamera(Vector3.back);
		});
		// Releasing a key stops movement only if the camera is still moving in that key's
		// direction. Pressing Up while holding Left and then releasing Left keeps the camera
		// moving forward.
		this.userInputController.leftArrowKeyUpDetected = new CallableDelegate(delegate() {
			StopMovingCamera(Vector3.left);
		});
		this.userInputController.rightArrowKeyUpDetected = new CallableDelegate(delegate() {
			StopMovingCamera(Vector3.right);
		});
		this.userInputController.upArrowKeyUpDetected = new CallableDelegate(delegate() {
			StopMovingCamera(Vector3.forward);
		});
		this.userInputController.downArrowKeyUpDetected = new CallableDelegate(delegate() {
			StopMovingCamera(Vector3.back);
		});
		// Debug actions are available only while allowCheatButtons is true.
		this.userInputController.numberKeyDownDetected = new CallableDelegate(delegate(KeyCode numberKey) {
			if (!this.allowCheatButtons) return;
			switch (numberKey) {
				case KeyCode.Alpha0: 
					AddCheaterPlant();
					break;
				case KeyCode.Alpha1:
					AddCheaterAnimal(	0.8f, 	//color
										false	//alternative variant
									);
					break;	
				case KeyCode.Alpha2: //force a new night cycle
					this.debugNightCycleFixedState += 1;
					this.view.UpdateColorsForNightCycle(this.debugNightCycleFixedState);
					break;
				// Unlike the time jump button, this advances all days in one call.
				case KeyCode.Alpha4: //jump forward
					this.timeLine.JumpAhead(this.numberOfDaysToJumpAhead);
					this.view.lastWorldStateWasYesterday = false;
					this.view.weatherView.MoveToRandomState();
					break;	
				case KeyCode.Alpha5: //toggle highlighting
					if (this.highlightingDisabled) this.highlightingDisabled = false;
					else this.highlightingDisabled = true;
					break;
				case KeyCode.Alpha6:
					this.view.GraduallyMoveCameraTo(this.view.cameraIntroAnimationStartPosition, this.view.cameraIntroStartRotation, 100, false);
					break;	
				case KeyCode.Alpha7:
					// Cycles the animal rotation debug display through Slope, Goal and Both.
					if (this.view.animalRotationDebugModus == AnimalRotationDebugModus.Slope) this.view.animalRotationDebugModus = AnimalRotationDebugModus.Goal;
					else if (this.view.animalRotationDebugModus == AnimalRotationDebugModus.Goal) this.view.animalRotationDebugModus = AnimalRotationDebugModus.Both;
					else if (this.view.animalRotationDebugModus == AnimalRotationDebugModus.Both) this.view.animalRotationDebugModus = AnimalRotationDebugModus.Slope;
					Debug.Log(this.view.animalRotationDebugModus);
					break;
				case KeyCode.Alpha8:
					// Marks the first incomplete milestone as completed.
					foreach (MilestoneDefinition milestone in this.currentScenario.milestones) {
						if (!milestone.completed) {
							milestone.completed = true;
							break;
						}
					}
					break;
				case KeyCode.Alpha9:
					AddCheaterAnimal(	0.2f, 	//color
										true		//alternative variant
									);
					break;	
				default:
					break;
			}
		});
		this.userInputController.numberKeyUpDetected = new CallableDelegate(delegate(KeyCode number) {
		});
		this.userInputController.equalsKeyDownDetected = new CallableDelegate(delegate() {
			// Keyboard zoom uses fixed steps of 0.1 in or out.
			ZoomCamera(0.1f);
		});
		this.userInputController.minusKeyDownDetected = new CallableDelegate(delegate() {
			ZoomCamera(-0.1f);
		});
		this.userInputController.equalsKeyUpDetected = new CallableDelegate(delegate() {
			
		});
		this.userInputController.minusKeyUpDetected = new CallableDelegate(delegate() {
			
		});
		// Shift raises the camera and leaves any detail view. Space raises it too but keeps the
		// detail view.
		this.userInputController.shiftKeyDownDetected = new CallableDelegate(delegate() {
			this.view.StartMovingCameraVertically(10);
			if (this.detailModus != DetailModus.NoDetail) SwitchToNoDetailModus();
		});
		this.userInputController.shiftKeyUpDetected = new CallableDelegate(delegate() {
			this.view.StopMovingCameraVertically();
		});
		this.userInputController.controlKeyDownDetected = new CallableDelegate(delegate() {
			this.view.StartMovingCameraVertically(-10);
		});
		this.userInputController.controlKeyUpDetected = new CallableDelegate(delegate() {
			this.view.StopMovingCameraVertically();
		});
		this.userInputController.spaceKeyDownDetected = new CallableDelegate(delegate() {
			this.view.StartMovingCameraVertically(10);
		});
		this.userInputController.spaceKeyUpDetected = new CallableDelegate(delegate() {
			this.view.StopMovingCameraVertically();
		});
		this.userInputController.escKeyDownDetected = new CallableDelegate(delegate() {
			this.escMenuView.ToggleActivation();
		});
		this.userInputController.letterKeyDownDetected = new CallableDelegate(delegate(string letter) {
			// p pauses or resumes. Every letter is then added to cheatCode.
			if (letter == "p") {
				if (this.timeSpeedModus == TimeSpeedModus.Paused) Resume();
				else Pause();
			}
			this.cheatCode += letter;
			// The whole typed history is compared, so the sequence only matches when no other
			// letter was typed before it.
			if (this.cheatCode == "jordanisthebest") {
				this.allowCheatButtons = true;
				this.enterDebugModus.Call(new object[0]);
			}
		});
	}
	
	/// <summary>
	/// Binds the view's callbacks: one for a dropped organism landing and one for the camera
	/// finishing its move to a focused organism.
	/// </summary>
	public virtual void SpecifyCallBackActions() {
		this.view.organismBeingDroppedTouchedGroundCallBack = new CallableDelegate(delegate() {
			// The landed organism is now part of today, so the state is shown again and its
			// objects get hover handlers.
			this.view.ShowState(this.timeLine.today);
			this.soundEffectController.Land();
			AddHoverActionsToNewlyGeneratedGameObjects(this.view.gameObjectsNewlyGenerated.ToBuiltin(typeof(GameObject)) as GameObject[]);
		});
		
		// Detail modus is entered only here, after the camera reaches the organism. The guard
		// returns while nothing is in focus or the focused cell is missing.
		this.view.movingCameraReachedGoalCallBack = new CallableDelegate(delegate() {
			if (this.areaIndexOfOrganismInFocus == -1 || this.cellIndexOfOrganismInFocus == -1 || this.timeLine.today.areas[this.areaIndexOfOrganismInFocus].cells[this.cellIndexOfOrganismInFocus] == null) return;
			if (this.view.lastHoveredOrganismWasPlant) {
				this.detailModus = DetailModus.Plant;
				LivingPlant plantInFocus = this.timeLine.today.areas[this.areaIndexOfOrganismInFocus].cells[this.cellIndexOfOrganismInFocus].plant as LivingPlant;
				if (plantInFocus != null) {
					
					SpeciesDefinition speciesOfPlantInFocus = this.timeLine.today.GetSpeciesOfPlantWithIndex(this.areaIndexOfOrganismInFocus, this.cellIndexOfOrganismInFocus);
					this.uiView.energyUsedOfPlantInFocus = plantInFocus.energyUsedPerDay;
					this.uiView.energyCreatedOfPlantInFocus = plantInFocus.energyCreatedPerDay;
					this.uiView.ageOfOrganismInFocus = plantInFocus.age;
					this.uiView.maximumAgeOfOrganismInFocus = plantInFocus.maximumAge;
					this.uiView.speciesNameOfOrganismInFocus = speciesOfPlantInFocus.name;
					this.uiView.expectedAmountOfFruitsOfPlantInFocus = plantInFocus.expectedAmountOfFruits;
					// Same rule as the mutate click: a natural organism or a manually added one
					// older than the threshold.
					this.uiView.mutateButtonIsActive = !plantInFocus.manuallyAdded || plantInFocus.age > this.naturalSpeciesAgeThreshold;
					this.uiView.waterExtractionCapacityOfPlantInFocus = plantInFocus.waterExtractionCapacity;
					this.uiView.waterAvailableForPlantInFocus = plantInFocus.waterAvailable;
					this.uiView.SetDetailModus(this.detailModus);
					
					UpdateDetailExplanations(true);
				}
			}
			else {
				// Animal focus shows only the name and age before the explanations are drawn.
				this.detailModus = DetailModus.Animal;
				LivingAnimal animalInFocus = this.timeLine.today.areas[this.areaIndexOfOrganismInFocus].cells[this.cellIndexOfOrganismInFocus].animal;
			
				if (animalInFocus != null) {
					SpeciesDefinition speciesOfAnimalInFocus = this.timeLine.today.GetSpeciesOfAnimalWithIndex(this.areaIndexOfOrganismInFocus, this.cellIndexOfOrganismInFocus);
					this.uiView.speciesNameOfOrganismInFocus = speciesOfAnimalInFocus.name;
					this.uiView.ageOfOrganismInFocus = animalInFocus.age;
					this.uiView.mutateButtonIsActive = !animalInFocus.manuallyAdded || animalInFocus.age > this.naturalSpeciesAgeThreshold;
					this.uiView.SetDetailModus(this.detailModus);
					
					UpdateDetailExplanations(true);
				}
			}
		});
	}
	
	/// <summary>
	/// Explanations are removed while rotating, and only in plant detail. StopRotatingCamera
	/// recomputes them for the new view angle.
	/// </summary>
	public virtual void StartRotatingCamera() {
		this.rotatingCamera = true;
		if (this.detailModus == DetailModus.Plant) this.uiView.RemoveDetailExplanations();
	}
	
	public virtual void StopRotatingCamera() {
		this.rotatingCamera = false;
		UpdateDetailExplanations(false);
	}
	
	/// <summary>
	/// Arrow keys leave plant detail only. Animal detail stays open while the camera moves.
	/// </summary>
	public virtual void StartMovingCamera(Vector3 direction) {
		if (this.detailModus == DetailModus.Plant) SwitchToNoDetailModus();
		this.movingCameraInDirection = direction;
	}

	public virtual void StopMovingCamera(Vector3 direction) {
		if (this.movingCameraInDirection == direction) this.movingCameraInDirection = Vector3.zero;
		this.uiView.SelectCameraPresetButtonWithIndex(this.view.GetPresetClosestToCamera());
	}
	
	/// <summary>
	/// Zooms toward or away from the cursor. The view returns a value that sets the music
	/// intensity. Explanations are hidden and the zoom counter reset, so Update redraws them a few
	/// frames later.
	/// </summary>
	public virtual void ZoomCamera(float direction) {
		float epicness = this.view.MoveCameraFromOrTowardsFocusPoint(direction, userInputController.GetCursorPosition());
		this.uiView.RemoveDetailExplanations();
		this.updatesSinceLastCameraZoom = 0;
		this.musicConductor.SetEpicness(epicness);
		this.uiView.SelectCameraPresetButtonWithIndex(this.view.GetPresetClosestToCamera());
	}
	
	/// <summary>
	/// Builds a fresh timeline with one area per scenario area. Areas 0 to 2 are filled from the
	/// scenario's soil matrices, and any area beyond index 2 only gets UpdateLists on its default
	/// cells.
	/// </summary>
	public virtual TimeLine CreateEmptyTimeLine() {
		
		//create world areas with right soil textures
		WorldArea[] areas = new WorldArea[this.currentScenario.numberOfAreas];
		for (int index = 0; index < this.currentScenario.numberOfAreas; index++) {
			areas[index] = new WorldArea();
			switch (index) {
				case 0:
					areas[index].FillCellsWithValues(this.currentScenario.softness0, this.currentScenario.shallowGroundWater0, this.currentScenario.deepGroundWater0, this.currentScenario.temperature0, this.currentScenario.windStrength0);
					break;
				case 1:
					areas[index].FillCellsWithValues(this.currentScenario.softness1, this.currentScenario.shallowGroundWater1, this.currentScenario.deepGroundWater1, this.currentScenario.temperature1, this.currentScenario.windStrength1);
					break;
				case 2:
					areas[index].FillCellsWithValues(this.currentScenario.softness2, this.currentScenario.shallowGroundWater2, this.currentScenario.deepGroundWater2, this.currentScenario.temperature2, this.currentScenario.windStrength2);
					break;
			}
			// Runs after the cells are filled, so the lists are built from the final values.
			areas[index].UpdateLists();
		}
		
		//return time line
		TimeLine timeLine = new TimeLine(areas);
		timeLine.evolution = this.currentScenario.evolutionEnabled;
		timeLine.events = this.currentScenario.events;
		// Mutators are prepared only when evolution starts enabled. ToggleRandomMutations prepares
		// them later when needed.
		if (timeLine.evolution) timeLine.PrepareMutators(this.bodyPartBundles);
		return timeLine;
	}
	
	/// <summary>
	/// Stores the focus indices and starts the camera move. Detail modus is set later by
	/// movingCameraReachedGoalCallBack. The indices are stored even when the cell has no plant.
	/// Always returns null.
	/// </summary>
	public virtual object ShowDetailViewForPlantWithIndex(int areaIndex, int cellIndex) {
		SwitchToNoDetailModus();
		this.cellIndexOfOrganismInFocus = cellIndex;
		this.areaIndexOfOrganismInFocus = areaIndex;
		LivingPlant plantInFocus = this.timeLine.today.areas[areaIndex].cells[cellIndex].plant as LivingPlant;
		if (plantInFocus != null) {
			view.FocusOnPlantWithIndex(areaIndex, cellIndex);
			if (this.uiView != null) this.uiView.SetCameraPresetButtonActivity(false);
		}
		return null;
	}
	
	/// <summary>
	/// The animal counterpart of ShowDetailViewForPlantWithIndex, with the same focus handling.
	/// Always returns null.
	/// </summary>
	public virtual object ShowDetailViewForAnimalWithIndex(int areaIndex, int cellIndex) {
		SwitchToNoDetailModus();
		this.cellIndexOfOrganismInFocus = cellIndex;
		this.areaIndexOfOrganismInFocus = areaIndex;
		LivingAnimal animalInFocus = this.timeLine.today.areas[areaIndex].cells[cellIndex].animal;
		if (animalInFocus != null) {
			view.FocusOnAnimalWithIndex(areaIndex, cellIndex);
			if (this.uiView != null) this.uiView.SetCameraPresetButtonActivity(false);
		}
		return null;
	}
	
	/// <summary>
	/// Converts the view's closest part centers to screen positions for the UI labels. Vector3.zero
	/// marks a missing part and is passed on as zero. It then copies the focused plant's or
	/// animal's values and asks the UI to redraw.
	/// </summary>
	public virtual void UpdateDetailExplanations(bool animated) {
		
		// This must run first, because every center point read below comes from it.
		this.view.UpdateCenterPointsClosestToCamera();
		
		//tell the WorldUIView about the screen position of the organism part closest to the camera view (if any organism is in focus)
		if (this.view.centerPointOfFocusedPlant != Vector3.zero)
		this.uiView.healthDetailExplanationScreenPosition = this.view.GetScreenPointForWorldPoint(this.view.centerPointOfFocusedPlant);
		else this.uiView.healthDetailExplanationScreenPosition = Vector3.zero;
		
		if (this.view.centerPointOfOvuleClosestToCamera != Vector3.zero)
		this.uiView.ovuleDetailExplanationScreenPosition = this.view.GetScreenPointForWorldPoint(this.view.centerPointOfOvuleClosestToCamera);
		else this.uiView.ovuleDetailExplanationScreenPosition = Vector3.zero;
		
		if (this.view.centerPointOfLeafClosestToCamera != Vector3.zero)
		this.uiView.leafDetailExplanationScreenPosition = this.view.GetScreenPointForWorldPoint(this.view.centerPointOfLeafClosestToCamera);
		else this.uiView.leafDetailExplanationScreenPosition = Vector3.zero;
		
		if (this.view.centerPointOfStigmaClosestToCamera != Vector3.zero)
		this.uiView.stigmaDetailExplanationScreenPosition = this.view.GetScreenPointForWorldPoint(this.view.centerPointOfStigmaClosestToCamera);
		else this.uiView.stigmaDetailExplanationScreenPosition = Vector3.zero;
		
		if (this.view.centerPointOfStamenClosestToCamera != Vector3.zero)
		this.uiView.stamenDetailExplanationScreenPosition = this.view.GetScreenPointForWorldPoint(this.view.centerPointOfStamenClosestToCamera);
		else this.uiView.stamenDetailExplanationScreenPosition = Vector3.zero;
	
		if (this.view.centerPointOfFocusedAnimal != Vector3.zero)
		this.uiView.hungerDetailExplanationScreenPosition = this.view.GetScreenPointForWorldPoint(this.view.centerPointOfFocusedAnimal);
		else this.uiView.hungerDetailExplanationScreenPosition = Vector3.zero;
	
		
		//update the ui
		LivingPlant plantInFocus = GetPlantInFocus();
		LivingAnimal animalInFocus = GetAnimalInFocus();
		if (plantInFocus != null) {
	
			//tell the WorldUIView about the current part status (that is, always update the dimming changes even when not changing camera zoom)
			this.uiView.healthOfFocusedPlant = plantInFocus.health;
			this.uiView.maximumHealthOfFocusedPlant = plantInFocus.maximumHealth;
			this.uiView.energyNeededForFruitProductionInFocusedPlant = plantInFocus.energyNeededForFruitProduction;
			
			if (plantInFocus.ovuleSizes.Length > 0) {
				// Before any fruit is ready, the label shows the energy stored in the ovule
				// closest to the camera. Once one is ready, it shows the full production energy,
				// as if the ovule were full.
				if (plantInFocus.indicesOfFruitsThatAreReady.Count == 0) this.uiView.energySavedInOvuleClosestToCamera = plantInFocus.energySavedPerFruit[this.view.indexOfOvuleClosestToCamera];
				else this.uiView.energySavedInOvuleClosestToCamera = plantInFocus.energyNeededForFruitProduction;
			}
			if (plantInFocus.leafCapacities.Length > 0) this.uiView.sunlightCollectedInLeafClosestToCamera = plantInFocus.leafCapacities[this.view.indexOfLeafClosestToCamera];
			if (plantInFocus.stigmaSizes.Length > 0) this.uiView.pollinatedStigmaClosestToCamera = plantInFocus.fertilized;
			if (plantInFocus.stamenSizes.Length > 0) this.uiView.pollenSpreadByStamenClosestToCamera = plantInFocus.pollenSpreadPerStamen;
			this.uiView.dynamicBodyPartClosestToCamera = this.view.dynamicBodyPartClosestToCamera;
			
			//switch to closest explanation view if the camera is still moving
			this.uiView.UpdatePlantDetailExplanations(animated);
		}
		
		else if (animalInFocus != null) {
				
			// Hunger is the energy still missing for reproduction. With 10 needed and 4 stored,
			// hunger is 6 out of 10.
			this.uiView.hungerOfFocusedAnimal = animalInFocus.energyNeededToReproduce - animalInFocus.energy;
			this.uiView.maximumHungerOfFocusedAnimal = animalInFocus.energyNeededToReproduce;
			
			this.uiView.UpdateAnimalDetailExplanations(animated);
		}
	}
	
	/// <summary>
	/// Clears focus, hover and detail state, stops the camera focus and turns the preset buttons
	/// back on, then fires the optional hook.
	/// </summary>
	public virtual void SwitchToNoDetailModus() {
		this.detailModus = DetailModus.NoDetail;
		this.cellIndexOfOrganismInFocus = -1;
		this.areaIndexOfOrganismInFocus = -1;
		this.hoveredButton = null;
		this.view.StopFocusOnOrganism();
		if (this.uiView != null) {
			this.uiView.SetDetailModus(this.detailModus);
			this.uiView.SetCameraPresetButtonActivity(true);
		}
		if (this.stopInvestigatingSpecies != null) this.stopInvestigatingSpecies.Call(new object[0]);
	}
	
	/// <summary>
	/// Opens the list in normal modus with every species and no availability flags.
	/// </summary>
	public virtual void ActivateSpeciesListView() {
		this.speciesListView.Activate(
			false,
			this.timeLine.today.GetAllSpecies(),
			new bool[0]
		);
	}
	
	/// <summary>
	/// Opens or closes the species list. In select modus each species gets a count of natural
	/// organisms, and its availability is true when that count is above zero. The other list view
	/// is closed, and the value derived from its activity is passed to both Deactivate and
	/// ActivityToggle.
	/// </summary>
	public virtual void ToggleSpeciesListView(bool selectSpeciesModus, SpeciesDefinition[] speciesToShow) {
		
		DeactivateAllDropDowns();
		this.speciesListView.selectSpeciesModus = selectSpeciesModus;
		if (speciesToShow == null) speciesToShow = this.timeLine.today.GetAllSpecies();
		bool[] speciesAvailabilities = new bool[0];
		if (selectSpeciesModus) {
			
			speciesAvailabilities = new bool[speciesToShow.Length];
			int index = 0;
			foreach (SpeciesDefinition species in speciesToShow) {
				species.numberOfNaturallyOccurringOrganisms = this.timeLine.today.GetNaturallyOccurringOrganisms(species.isAnimal, species.name, this.naturalSpeciesAgeThreshold).Length; 
				speciesAvailabilities[index] = species.numberOfNaturallyOccurringOrganisms > 0;
				index++;
			}
		}
		
		//which building view are we busy with?
		bool activityToggle = true;
		if (this.currentlyActiveView != null && this.currentlyActiveView != this.speciesListView) {
			activityToggle = !this.currentlyActiveView.GetActivity();
			this.currentlyActiveView.Deactivate(activityToggle);
		}
		this.currentlyActiveView = this.speciesListView;
		
		//update the view with the stats for the species
		if (this.timeLine != null) {
			this.timeLine.RefreshSpeciesStatuses();
			this.speciesListView.ActivityToggle(
				activityToggle,
				speciesToShow,
				speciesAvailabilities
			);	
		}
		
		//also update other stuff if we have a view controller for this statistics screen
		if (this.view != null) {
			
			// Opening raises the camera, binds the rows, hides the time panel and pauses. Closing
			// resumes only when nothing is being carried, because placement keeps time paused.
			if (this.speciesListView.active) {
				this.view.MakeSureCameraIsHighAboveTerrain(this.minimumCameraHeightDuringStatisticView);
				AddActionsToClickableAreas();
				this.uiView.SetTimePanelActiveness(false);
				if (this.toggleSpeciesListViewCallBack != null) this.toggleSpeciesListViewCallBack.Call(new object[]{true});
				Pause();
			}
			else {
				if (this.toggleSpeciesListViewCallBack != null) this.toggleSpeciesListViewCallBack.Call(new object[]{false});
				if (plantCarryingAround == null && animalCarryingAround == null) {
					this.uiView.SetTimePanelActiveness(true);
					Resume();
				}
			}
			// Camera moves and organism clicks are blocked while the list is open.
			this.view.cameraMovementBlocked = this.speciesListView.active; //no camera moves or clicks on organisms while in stats
		}
		if (this.uiView != null) {
			
			this.uiView.SetCameraPresetButtonActivity(!this.speciesListView.active);
			this.uiView.SetTopRowButtonsActiveness(!this.speciesListView.active);
			
			if (this.uiView.speciesListViewButton == this.hoveredButton) UITools.RemoveDarkHoverEffect(this.hoveredButton.gameObject.GetComponent<Image>());
		}
	}

	/// <summary>
	/// The objective list counterpart of ToggleSpeciesListView. It has the same view switching, and
	/// it pauses on open and resumes on close.
	/// </summary>
	public virtual void ToggleObjectiveListView() {
		DeactivateAllDropDowns();
		bool activityToggle = true;
		if (this.currentlyActiveView != null && this.currentlyActiveView != this.objectiveListView) {
			activityToggle = !this.currentlyActiveView.GetActivity();
			this.currentlyActiveView.Deactivate(activityToggle);
		}
		this.currentlyActiveView = this.objectiveListView;
		if (this.timeLine != null) this.timeLine.RefreshSpeciesStatuses();
		if (this.currentScenario != null) this.objectiveListView.ActivityToggle(activityToggle, this.currentScenario);
		if (this.view != null) {
			if (this.objectiveListView.active) {
				this.view.MakeSureCameraIsHighAboveTerrain(this.minimumCameraHeightDuringStatisticView);
				if (this.toggleObjectiveListViewCallBack != null) this.toggleObjectiveListViewCallBack.Call(new object[]{true});
				Pause();
			}
			else {
				if (this.toggleObjectiveListViewCallBack != null) this.toggleObjectiveListViewCallBack.Call(new object[]{false});
				Resume();
			}
			this.view.cameraMovementBlocked = this.objectiveListView.active; //we don't want inconsistencies
		}
		if (this.uiView != null) {
			this.uiView.SetTimePanelActiveness(!this.objectiveListView.active);
			this.uiView.SetCameraPresetButtonActivity(!this.objectiveListView.active);
			this.uiView.SetTopRowButtonsActiveness(!this.objectiveListView.active);
			UITools.RemoveDarkHoverEffect(this.hoveredButton.gameObject.GetComponent<Image>());
		}
		
	}

	/// <summary>
	/// Drops the plant only if the timeline accepts it at the target cell. If it refuses, the plant
	/// stays carried.
	/// </summary>
	public virtual void AddNewPlantAtCursorPosition(PlantDefinition plant) {
		int areaIndex = this.view.CarriedOrganismLocationToAreaIndex();
		int cellIndex = this.view.CarriedOrganismLocationToCellIndex();
		if (this.timeLine.ManuallyAddPlantToLocation(plant, areaIndex, cellIndex)) {
			
			// The plant's position is saved for the cell before the view drops the organism.
			this.view.SaveCarriedPlantLocationForCellWithIndex(areaIndex, cellIndex);
			
			//stop carrying around, set views to placement view is done above
			this.view.DropCarriedOrganism();
			this.view.ClearPreviouslyGeneratedPlantView(areaIndex, cellIndex);
			
			//visualize if the plant was on soft ground that has dried or frozen out
			foreach(Vector2 location in this.timeLine.GetLocationsOfPlantRecentlyDiedFromSoftness()) {
				this.view.ShowHardGroundOnLocation((int) location.y, (int) location.x); //yep, x and y are reversed
			}
			
		}
	}

	public virtual void AddNewAnimalAtCursorPosition(AnimalDefinition animal) {
		int areaIndex = this.view.CarriedOrganismLocationToAreaIndex();
		int cellIndex = this.view.CarriedOrganismLocationToCellIndex();
		if (this.timeLine.ManuallyAddAnimalToLocation(animal, areaIndex, cellIndex)) {
			
			//stop carrying around, set views to placement view is done above
			this.view.DropCarriedOrganism();
			this.view.ClearPreviouslyGeneratedAnimalView(areaIndex, cellIndex);
		}
	}
	
	/// <summary>
	/// Builds a fixed test plant and starts placing it with the done and redesign buttons shown.
	/// trulyCheating is a local set to true, so the extra ovules, three leaves and the outer branch
	/// are always added.
	/// </summary>
	public virtual void AddCheaterPlant() {
		
		//variables
		bool trulyCheating = true;
		
		BranchPartDefinition currentBranchPart = new BranchPartDefinition(3, new Vector2(3, 0), 0.9f);
		BranchPartDefinition outerBranchPart = new BranchPartDefinition(3, new Vector2(8, 3), 0.7f);
		BranchDefinition outerBranch = new BranchDefinition();
		outerBranch.parts = new System.Collections.Generic.List<BranchPartDefinition> {currentBranchPart, outerBranchPart};
		
		PlantDefinition plant = new PlantDefinition(2);
		plant.stem = new BranchPartDefinition[]{new BranchPartDefinition(3, Vector2.zero, 1), new BranchPartDefinition(3, Vector2.zero, 1), new BranchPartDefinition(3, Vector2.zero, 1)};
		plant.rootDepth = 1;
		plant.rootCoverage = 5;
		plant.stem[0].children[BranchPartSide.West] = new OvuleDefinition("basicOvule");
		if (trulyCheating) { //also add other ovules and leaves
			
			plant.stem[0].children[BranchPartSide.North] = new OvuleDefinition("basicOvule");
			plant.stem[0].children[BranchPartSide.South] = new OvuleDefinition("basicOvule");
			plant.stem[0].children[BranchPartSide.East] = new OvuleDefinition("basicOvule");
			plant.stem[1].children[BranchPartSide.West] = AddCheaterLeaf();
			plant.stem[1].children[BranchPartSide.North] = AddCheaterLeaf();
			plant.stem[1].children[BranchPartSide.South] = AddCheaterLeaf();
			plant.stem[1].children[BranchPartSide.East] = outerBranch;
		}
		FruitDefinition fruit = new FruitDefinition(2);
		fruit.parts = new ReleasablePartDefinition[]{new ReleasablePartDefinition(2), new ReleasablePartDefinition(1)};
		plant.fruit = fruit;
		StartCarryingAroundPlant(plant, true, true);
	}
	
	public virtual LeafDefinition AddCheaterLeaf() {
		// A test leaf with wide temperature limits and set sunlight, wind and water values.
		LeafDefinition leaf = new LeafDefinition(0, "membrane");
		leaf.sunLightCaught = 6;
		leaf.minimumTemperature = -10;
		leaf.maximumTemperature = 70;
		leaf.windResistance = 5;
		leaf.waterLoss = 5;
		return leaf;
	}
	
	/// <summary>
	/// Builds a fixed test animal in one of two variants and starts placing it. The variants differ
	/// in mouth, step sound, instincts and torso length, 6 or 4 parts. Parts are attached to torso
	/// indices 0, 1 and 3, so at least 4 torso parts are needed.
	/// </summary>
	public virtual void AddCheaterAnimal(float color, bool alternativeVariant) {
	
		//start off with a simple common starting point for these cheated animals
		AnimalDefinition animal = new AnimalDefinition();
		animal.color = color;
		
		//additional for different tribes
		string mouthType = null;
		int numberOfTorsoParts;
		LimbDefinition leg = AddCheaterLimb();
		if (alternativeVariant) {
			mouthType = "teeth";
			leg.stepPitch = 0.2f;
			leg.stepLoudness = 0.5f;
			numberOfTorsoParts = 6;
			animal.instincts = new InstinctDefinition[]{ new InstinctDefinition(InstinctConditionSense.See, 0.28f, InstinctAction.GoTowards)};
		}
		else {
			mouthType = "herbivore";
			leg.stepPitch = 0.5f;
			leg.stepLoudness = 0.5f;
			numberOfTorsoParts = 4;
			animal.instincts = new InstinctDefinition[]{ new InstinctDefinition(InstinctConditionSense.Hear, 0.2f, InstinctAction.GoAwayFrom), new InstinctDefinition(InstinctConditionSense.See, 0.5f, InstinctAction.GoTowards)};
		}
		
		//add different mouth for different tribes
		MouthDefinition mouth = new MouthDefinition(0, mouthType);
		mouth.cryLoudness = 1;
		mouth.cryPitch = 0.2f;
		mouth.energyCreatedFromOneMeal = 3;
		mouth.carnivore = false;

		//put the body plan together
		animal.torso = new TorsoPartDefinition[numberOfTorsoParts];
		for (int torsoIndex = 0; torsoIndex < numberOfTorsoParts; torsoIndex++) animal.torso[torsoIndex] = new TorsoPartDefinition(0, 2);
		EyeDefinition eye = new EyeDefinition(0, "iris");
		eye.distanceSeeingRange = new Vector2(0.2f, 0.8f);
		EarDefinition ear = new EarDefinition(0, "shield");
		ear.loudnessHearingRange = new Vector2(0, 1);
		ear.pitchHearingRange = new Vector2(0, 1);
		
		animal.torso[0].children[TorsoPartSide.Back] = mouth;
		animal.torso[1].children[TorsoPartSide.Top] = eye;
		animal.torso[1].children[TorsoPartSide.Side] = ear;
		animal.torso[3].children[TorsoPartSide.Side] = leg;
		
		StartCarryingAroundAnimal(animal, true, true);
	}
	
	public virtual LimbDefinition AddCheaterLimb() {
		// A test leg with a fixed step size. AddCheaterAnimal sets its step sounds afterwards.
		LimbDefinition limb = new LimbDefinition(0, "slow");
		limb.stepSize = 0.75f;
		return limb;
	}
	
	/// <summary>
	/// Writes the timeline's JSON to a fixed relative path. An existing file is deleted first, then
	/// the file is written and closed.
	/// </summary>
	public virtual void SaveTimeLine() {
		
		//create and replace json file
		string jsonString = this.timeLine.CreateJsonRepresentation();
		if (File.Exists("Assets/SavedTimeLine.json")) File.Delete("Assets/SavedTimeLine.json");
		StreamWriter writer = File.CreateText("Assets/SavedTimeLine.json");
		writer.WriteLine(jsonString);
		writer.Close();
	}
	
	/// <summary>
	/// Loads from the same path, passing a default scenario, an empty bundle table and an empty
	/// string.
	/// </summary>
	public virtual void LoadTimeLine() {
		
		//just use the mock scenario definition (null for the time line, but then use this timeline as an anchor afterwards)
		this.timeLine = TimeLine.JsonFileToTimeLine("Assets/SavedTimeLine.json", new ScenarioDefinition(), new Hashtable(), string.Empty);
	}
	
	/// <summary>
	/// Enters placement mode for a plant. Stats are calculated first so the requirement checks have
	/// data. The state is shown again so the carried plant is meshed. The done button appears at
	/// once or 9 seconds later. Time is set to Paused directly rather than through Pause, so the
	/// mode stored before pausing stays as it was.
	/// </summary>
	public virtual void StartCarryingAroundPlant(PlantDefinition plant, bool immediatelyShowDoneButton, bool includeRedesignButton) {
		
		this.plantCarryingAround = plant;
		this.plantStatsCalculatorForPlantBeingCarried.Calculate(plant);
		
		view.ShowState(timeLine.today); //To make sure the currently carried organism gets included in the state
		AddHoverActionsToNewlyGeneratedGameObjects(this.view.gameObjectsNewlyGenerated.ToBuiltin(typeof(GameObject)) as GameObject[]);
		view.StartCarryingAroundOrganism(plant, this.userInputController.GetCursorPosition(), true); //To make sure the plant we are carrying is already meshed
		uiView.nextSpeciesName = this.timeLine.PlantBelongsToSpecies(plant, true).name;
		this.includeRedesignButton = includeRedesignButton;
		if (immediatelyShowDoneButton) ShowDoneButtonAndCameraPreset();
		else Invoke("ShowDoneButtonAndCameraPreset", 9);
		this.timeSpeedModus = TimeSpeedModus.Paused;
		UpdateAppearanceAndSoundForTimeSpeedModus();
		this.uiView.SetTimePanelActiveness(false);
		this.uiView.SetTopRowButtonsActiveness(false);
		this.cellMeetsRequirementsPanelView.Activate();
		DeactivateSoilInfo();
		this.worldViewDropDownView.DeselectAll();
		this.speciesLegendPanelView.Deactivate();
		
		//view the meshes for the organisms as they are
		this.view.SetWorldViewModus(WorldViewModus.Models, CollectNothingPerArea());
	}
	
	/// <summary>
	/// Like StartCarryingAroundPlant, but for an animal, and without calculating stats or opening
	/// the cell requirements panel.
	/// </summary>
	public virtual void StartCarryingAroundAnimal(AnimalDefinition animal, bool immediatelyShowDoneButton, bool includeRedesignButton) {
		animalCarryingAround = animal;
		view.ShowState(timeLine.today); //To make sure the currently carried organism gets included in the state
		AddHoverActionsToNewlyGeneratedGameObjects(this.view.gameObjectsNewlyGenerated.ToBuiltin(typeof(GameObject)) as GameObject[]);
		view.StartCarryingAroundOrganism(animal, this.userInputController.GetCursorPosition(), false);
		uiView.nextSpeciesName = this.timeLine.AnimalBelongsToSpecies(animal, true).name;
		this.includeRedesignButton = includeRedesignButton;
		if (immediatelyShowDoneButton) ShowDoneButtonAndCameraPreset();
		else Invoke("ShowDoneButtonAndCameraPreset", 9);
		this.timeSpeedModus = TimeSpeedModus.Paused;
		UpdateAppearanceAndSoundForTimeSpeedModus();
		this.uiView.SetTimePanelActiveness(false);
		this.uiView.SetTopRowButtonsActiveness(false);
		DeactivateSoilInfo();
		this.worldViewDropDownView.DeselectAll();
		this.speciesLegendPanelView.Deactivate();
		
		//view the meshes for the organisms as they are
		this.view.SetWorldViewModus(WorldViewModus.Models, CollectNothingPerArea());
	}
	
	/// <summary>
	/// Returns null when nothing is in focus or when the focused cell holds no living plant.
	/// </summary>
	public virtual LivingPlant GetPlantInFocus() {
		if (this.areaIndexOfOrganismInFocus == -1 || this.cellIndexOfOrganismInFocus == -1) return null;
		return this.timeLine.today.areas[this.areaIndexOfOrganismInFocus].cells[this.cellIndexOfOrganismInFocus].plant as LivingPlant;
	}
	
	/// <summary>
	/// Returns the focused animal, following it if it moved. As a side effect this can change
	/// cellIndexOfOrganismInFocus.
	/// </summary>
	public virtual LivingAnimal GetAnimalInFocus() {

		//update the info we need for the detail explanation
		if (this.areaIndexOfOrganismInFocus == -1 || this.cellIndexOfOrganismInFocus == -1) return null;

		LivingAnimal animalInFocus = this.timeLine.today.areas[this.areaIndexOfOrganismInFocus].cells[this.cellIndexOfOrganismInFocus].animal;

		//see if the animal has moved (in that case its ID won't be at the same cell anymore, but arrivals will tell where it is to)
		if (animalInFocus == null) {
			// The arrival table for the focus area maps a new cell index to the cell it came from.
			// An animal that moved from cell 12 to 13 has entry 13 → 12, so focus moves to 13.
			// Only the same area is searched, and if several entries match, the last one read
			// wins.
			Hashtable arrivalInfo = this.timeLine.today.sourcesOfArrivalsAtCellIndices[this.areaIndexOfOrganismInFocus] as Hashtable;
			foreach (DictionaryEntry entry in arrivalInfo) {
				if (Equals(entry.Value, this.cellIndexOfOrganismInFocus)) {

					//update the cell index of organism in focus after moving
					this.cellIndexOfOrganismInFocus = ((int) entry.Key);

					//and also the animal reference (to use after this cycle)
					animalInFocus = this.timeLine.today.areas[this.areaIndexOfOrganismInFocus].cells[this.cellIndexOfOrganismInFocus].animal;
				}
			}
		}
		return animalInFocus;
	}
	
	/// <summary>
	/// Lists the main objective first, then the first objective of each milestone, for
	/// UpdateAllObjectives to refresh.
	/// </summary>
	public virtual void CollectAllObjectives() {
		//list all objectives
		UnityScript.Lang.Array allObjectives = new UnityScript.Lang.Array();
		allObjectives.Push(this.currentScenario.objective);
		if (this.currentScenario.milestones != null) foreach (MilestoneDefinition milestone in this.currentScenario.milestones) allObjectives.Push(milestone.objectives[0]);
		this.allObjectives = allObjectives.ToBuiltin(typeof(ObjectiveDefinition)) as ObjectiveDefinition[];
	}
	
	/// <summary>
	/// Refreshes every objective, then reacts only to changes since the last call, using the values
	/// saved before the update. A newly met main objective shows victory and pauses. Otherwise a
	/// newly passed deadline shows failure. Always returns null.
	/// </summary>
	public virtual object UpdateAllObjectives() {
		
		//for bookkeeping purposes we would like to know if objectives were met already (just for them to be assigned) and whether deadlines were passed already
		if (this.allObjectives == null || this.currentScenario == null) return null;
		bool deadlinePassedBefore = this.currentScenario.objective.deadlinePassed;
		bool allObjectivesMetBefore = this.currentScenario.objective.currentlyMet;
		bool logicAlreadyExecuted = false;
		
		//update status for each objective
		foreach (ObjectiveDefinition objective in this.allObjectives) ObjectiveDefinition.UpdateObjective(objective, this.timeLine);
		
		//check if the main objective is met for this scenario and thus if the user is successful yet
		if (this.currentScenario.objective.currentlyMet && !allObjectivesMetBefore) {
			if (this.deadlinePassedCallBack != null) this.deadlinePassedCallBack.Call(new object[]{true});
			if (this.successView != null) {
				DeactivateAllDropDowns();
				this.successView.Activate(true, true);
				logicAlreadyExecuted = true;
				this.musicConductor.PlanSoundEffect(this.scenarioVictorySound, null);
				Pause();
			}
		}
		//check if the failure objective is failed, and thus if the simulation is stopped yet
		else if (this.currentScenario.objective.deadlinePassed && !deadlinePassedBefore) {
			if (this.deadlinePassedCallBack != null) this.deadlinePassedCallBack.Call(new object[]{false});
			if (this.successView != null) {
				this.successView.Activate(false, true);
				logicAlreadyExecuted = true;
			}
		}
		
		//see if milestone was completed, but only if the full objective was not yet completed this time
		//as new milestones are shown when the user returns to the main View
		//also: the milestones are always sorted on index order, but don't always start with 0 (as some milestones are optional)
		bool milestoneJustCompleted = false;
		if (this.currentScenario.milestones != null) {
			int index = 0;
			foreach (MilestoneDefinition milestone in this.currentScenario.milestones) {
				// Milestones are checked up to and including indexOfLastMilestoneAvailable. With
				// 1, only milestones 0 and 1 can complete.
				if (index > this.currentScenario.indexOfLastMilestoneAvailable) break; //the player isn't supposed to meet more milestones
				milestoneJustCompleted = milestone.UpdateWhetherCompleted();
				// A completed milestone still unlocks and fires its hook, but its alert is skipped
				// when a victory or failure view opened in this call.
				if (milestoneJustCompleted && !logicAlreadyExecuted) {
					
					//unlock animals creation if needed
					if (milestone.unlocks[0] == UnlockType.AnimalEditor) this.animalEditorUnlocked = true;
					
					//show this milestone
					this.alertViewController.ShowCompletedMileStoneAlert(milestone.name, ObjectiveDefinition.UnlockTypeToStringDescription(milestone.unlocks[0], true));
					this.musicConductor.PlanSoundEffect(this.mileStoneCompletedSound, null);
					Pause();
					
					// The alert's okay button gets its hover handlers each time the alert is
					// shown.
					this.alertViewController.completedMileStoneAlert.okayButtonDefault.cursorEntered = new CallableDelegate(delegate(object sender) {
						this.hoveredButton = this.alertViewController.currentAlert.okayButtonDefault;
						UITools.AddDarkHoverEffect(
							this.hoveredButton.gameObject.GetComponent<Image>()
						);
					});
					this.alertViewController.completedMileStoneAlert.okayButtonDefault.cursorLeft = new CallableDelegate(delegate(object sender) {
						UITools.RemoveDarkHoverEffect(
							this.hoveredButton.gameObject.GetComponent<Image>()
						);
						this.hoveredButton = null;
					});
					
					if (this.achieveMilestoneCallBack != null) this.achieveMilestoneCallBack.Call(new object[]{milestone.name});
				}
				index++;
			}
		}
		
		// Applied after every update, so an unlock from a milestone shows the create animal button
		// the same tick.
		if (this.animalEditorUnlocked && !this.lockCreation) this.uiView.SetCreateAnimalButtonActiveness(true);
		if (this.uiView != null) UpdateObjectiveText();
		return null;
	}
	
	/// <summary>
	/// Preset buttons pass the hover to the UI for highlighting. Clicks are matched by position in
	/// the left-button handler.
	/// </summary>
	public virtual void AddActionsToCameraPresetButtons(HoverToDelegate[] buttons) {
		foreach (HoverToDelegate button in buttons) {
			button.cursorEntered = new CallableDelegate(delegate(object sender) {
				this.hoveredButton = sender as HoverToDelegate;
				this.uiView.HoverCameraPresetButton(this.hoveredButton);
			});
			button.cursorLeft = new CallableDelegate(delegate(object sender) {
				this.uiView.HoverCameraPresetButton(null);
				this.hoveredButton = null;
			});
		}
	}
	
	/// <summary>
	/// Binds hover handlers for at most six species rows. Entering a row sets the hovered index,
	/// highlights it and binds its option buttons. Leaving only sets the flag that Update resolves,
	/// and rows after the sixth get no enter handler.
	/// </summary>
	public virtual void AddActionsToClickableAreas() {
		HoverToDelegate[] actualClickableAreas = this.speciesListView.clickableAreas.ToBuiltin(typeof(HoverToDelegate)) as HoverToDelegate[];
		if (actualClickableAreas.Length > 0) actualClickableAreas[0].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.indexOfHoveredSpecies = 0;
			this.speciesListView.HighlightClickableArea(0);
			AddActionsToSpeciesOptionButtons();
			this.cursorNoLongerDetectedAboveClickableArea = false;
		});
		if (actualClickableAreas.Length > 1) actualClickableAreas[1].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.indexOfHoveredSpecies = 1;
			this.speciesListView.HighlightClickableArea(1);
			AddActionsToSpeciesOptionButtons();
			this.cursorNoLongerDetectedAboveClickableArea = false;
		});
		if (actualClickableAreas.Length > 2) actualClickableAreas[2].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.indexOfHoveredSpecies = 2;
			this.speciesListView.HighlightClickableArea(2);
			AddActionsToSpeciesOptionButtons();
			this.cursorNoLongerDetectedAboveClickableArea = false;
		});
		if (actualClickableAreas.Length > 3) actualClickableAreas[3].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.indexOfHoveredSpecies = 3;
			this.speciesListView.HighlightClickableArea(3);
			AddActionsToSpeciesOptionButtons();
			this.cursorNoLongerDetectedAboveClickableArea = false;
		});
		if (actualClickableAreas.Length > 4) actualClickableAreas[4].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.indexOfHoveredSpecies = 4;
			this.speciesListView.HighlightClickableArea(4);
			AddActionsToSpeciesOptionButtons();
			this.cursorNoLongerDetectedAboveClickableArea = false;
		});
		if (actualClickableAreas.Length > 5) actualClickableAreas[5].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.indexOfHoveredSpecies = 5;
			this.speciesListView.HighlightClickableArea(5);
			AddActionsToSpeciesOptionButtons();
			this.cursorNoLongerDetectedAboveClickableArea = false;
		}); //the limit we want to show atm without scrolling
		foreach (HoverToDelegate clickableArea in actualClickableAreas) clickableArea.cursorLeft = new CallableDelegate(delegate(object sender) {
			this.cursorNoLongerDetectedAboveClickableArea = true; //only test if the cursor was really gone at the end of the per frame logic block
		});
	}
	
	/// <summary>
	/// Looks up the hovered species with the page offset, so indexOfHoveredSpecies must not be -1
	/// when this is called.
	/// </summary>
	public virtual string[] GetAvailableBodyPartShapeNamesForHoveredSpecies() {
		int page = this.speciesListView.page * this.speciesListView.numberOfSpeciesPerPage;
		return OrganismDefinition.GetAvailableBodyPartShapesForChildOfOrganism(
			this.speciesListView.allSpecies[this.indexOfHoveredSpecies + page].exampleOrganism,
			this.view.organismObjectFileImporter
		);
	}
	
	/// <summary>
	/// Null option buttons are skipped.
	/// </summary>
	public virtual void AddActionsToSpeciesOptionButtons() {
		if (this.speciesListView.currentSpeciesOptionButtons.Length > 0) {
			foreach (HoverToDelegate button in this.speciesListView.currentSpeciesOptionButtons) {
				if (button == null) continue;
				button.cursorEntered = new CallableDelegate(delegate(object sender) {
					this.hoveredButton = sender as HoverToDelegate;
					UITools.AddMoreOpaqueHoverEffectToImage(
						this.hoveredButton.gameObject.GetComponent<Image>()
					);
				});
				button.cursorLeft = new CallableDelegate(delegate(object sender) {
					UITools.RemoveMoreOpaqueHoverEffectToImage(
						this.hoveredButton.gameObject.GetComponent<Image>()
					);
					this.hoveredButton = null;
				});
			}
		}
	}
	
	/// <summary>
	/// Data points 0 to 9 get a hover handler that draws their value balloon. Every data point gets
	/// an empty leave handler.
	/// </summary>
	public virtual void AddActionsToDataPoints() {
		if (this.demographicsGraphView.dataPointObjects.Length > 0) this.demographicsGraphView.dataPointObjects[0].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.demographicsGraphView.DrawValueBalloonAtDataPointWithIndex(0);
		});
		if (this.demographicsGraphView.dataPointObjects.Length > 1) this.demographicsGraphView.dataPointObjects[1].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.demographicsGraphView.DrawValueBalloonAtDataPointWithIndex(1);
		});
		if (this.demographicsGraphView.dataPointObjects.Length > 2) this.demographicsGraphView.dataPointObjects[2].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.demographicsGraphView.DrawValueBalloonAtDataPointWithIndex(2);
		});
		if (this.demographicsGraphView.dataPointObjects.Length > 3) this.demographicsGraphView.dataPointObjects[3].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.demographicsGraphView.DrawValueBalloonAtDataPointWithIndex(3);
		});
		if (this.demographicsGraphView.dataPointObjects.Length > 4) this.demographicsGraphView.dataPointObjects[4].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.demographicsGraphView.DrawValueBalloonAtDataPointWithIndex(4);
		});
		if (this.demographicsGraphView.dataPointObjects.Length > 5) this.demographicsGraphView.dataPointObjects[5].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.demographicsGraphView.DrawValueBalloonAtDataPointWithIndex(5);
		});
		if (this.demographicsGraphView.dataPointObjects.Length > 6) this.demographicsGraphView.dataPointObjects[6].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.demographicsGraphView.DrawValueBalloonAtDataPointWithIndex(6);
		});
		if (this.demographicsGraphView.dataPointObjects.Length > 7) this.demographicsGraphView.dataPointObjects[7].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.demographicsGraphView.DrawValueBalloonAtDataPointWithIndex(7);
		});
		if (this.demographicsGraphView.dataPointObjects.Length > 8) this.demographicsGraphView.dataPointObjects[8].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.demographicsGraphView.DrawValueBalloonAtDataPointWithIndex(8);
		});
		if (this.demographicsGraphView.dataPointObjects.Length > 9) this.demographicsGraphView.dataPointObjects[9].cursorEntered = new CallableDelegate(delegate(object sender) {
			this.demographicsGraphView.DrawValueBalloonAtDataPointWithIndex(9);
		}); //the limit of data point we have designed for
		foreach (HoverToDelegate dataPoint in this.demographicsGraphView.dataPointObjects) dataPoint.cursorLeft = new CallableDelegate(delegate(object sender) { });
	}
	
	/// <summary>
	/// Wraps from the first scope to the last. With 7 scopes, index 0 becomes 6.
	/// </summary>
	public virtual void PreviousDemographicsScope() {
		this.indexOfScopeForDemographicsGraph--;
		if (this.indexOfScopeForDemographicsGraph < 0) this.indexOfScopeForDemographicsGraph = this.possibleScopesForDemographicsGraph.Length - 1;
		UpdateDemographicalGraph();
	}
	
	/// <summary>
	/// Wraps from the last scope to the first, so index 6 becomes 0 with 7 scopes.
	/// </summary>
	public virtual void NextDemographicsScope() {
		this.indexOfScopeForDemographicsGraph++;
		if (this.indexOfScopeForDemographicsGraph == this.possibleScopesForDemographicsGraph.Length) this.indexOfScopeForDemographicsGraph = 0;
		UpdateDemographicalGraph();
	}
	
	/// <summary>
	/// Reloads data for the remembered species at the new scope, redraws and binds the new data
	/// points again.
	/// </summary>
	public virtual void UpdateDemographicalGraph() {
		int scope = this.possibleScopesForDemographicsGraph[this.indexOfScopeForDemographicsGraph];
		this.demographicsGraphView.UpdateScopeLabel(scope);
		this.demographicsGraphView.dataPoints = this.timeLine.GetDemographicalDataForSpeciesWithIndex( //update values along with change
			this.indexOfLastSpeciesInDemographicsGraph, 
			this.demographicsGraphView.maximumNumberOfDataPointsInGraph,
			scope
		);
		this.demographicsGraphView.DrawGraph(this.demographicsGraphView.dataPoints);
		
		AddActionsToDataPoints(); //new layers with new tween animations
	}
	
	/// <summary>
	/// Shows the first incomplete milestone and pauses, or resumes when there is none. The alert's
	/// okay click is handled in the left-button handler, which may resume and show a tutorial step.
	/// </summary>
	public virtual void ShowNewMilestone() {
		
		int indexOfFirstNonCompletedMilestone = this.currentScenario.GetIndexOfFirstNonCompletedMilestone();
		if (indexOfFirstNonCompletedMilestone == -1) Resume(); //if no non completed milestone can be found this scenario is completed
		else {
			MilestoneDefinition milestoneDefinition = this.currentScenario.milestones[indexOfFirstNonCompletedMilestone];
			if (milestoneDefinition == null) Resume();
			else {
				this.alertViewController.ShowNewMilestoneAlert(
					indexOfFirstNonCompletedMilestone,
					milestoneDefinition.description,
					new string[]{milestoneDefinition.objectives[0].GetFullTextualDescription(), ObjectiveDefinition.UnlockTypeToStringDescription(milestoneDefinition.unlocks[0], false)}
				);
				
				this.alertViewController.newMileStoneAlert.okayButtonExtraSection.cursorEntered = new CallableDelegate(delegate(object sender) {
					this.hoveredButton = this.alertViewController.newMileStoneAlert.okayButtonExtraSection;
					UITools.AddDarkHoverEffect(
						this.hoveredButton.gameObject.GetComponent<Image>()
					);
				});
				this.alertViewController.newMileStoneAlert.okayButtonExtraSection.cursorLeft = new CallableDelegate(delegate(object sender) {
					UITools.RemoveDarkHoverEffect(
						this.hoveredButton.gameObject.GetComponent<Image>()
					);
					this.hoveredButton = null;
				});
				
				Pause();
			}
		}
	}
	
	/// <summary>
	/// Every new world object gets hover handlers that add a white highlighter on enter and destroy
	/// it on leave. Each object must carry a HoverToDelegate component. While an organism is
	/// carried, neither handler does anything.
	/// </summary>
	public virtual void AddHoverActionsToNewlyGeneratedGameObjects(GameObject[] gameObjectsNewlyGenerated) {
		
		//make sure the highlighting system triggers for current organism when hovering over the things of value
		HoverToDelegate component = null;
		foreach (GameObject addedGameObject in gameObjectsNewlyGenerated) {
			component = addedGameObject.GetComponent<HoverToDelegate>();
			component.cursorEntered = new CallableDelegate(delegate(object sender) {
				if (!this.highlightingDisabled && this.plantCarryingAround == null && this.animalCarryingAround == null) {
					HighlightingSystem.Highlighter h = ((HoverToDelegate) sender).gameObject.GetComponent<HighlightingSystem.Highlighter>();
					if (h == null) h = ((HoverToDelegate) sender).gameObject.AddComponent<HighlightingSystem.Highlighter>();
					h.ConstantOn(new Color(1, 1, 1, 1), 0.2f);
				}
			});
			component.cursorLeft = new CallableDelegate(delegate(object sender) {
				if (this.plantCarryingAround == null && this.animalCarryingAround == null) Destroy(((HoverToDelegate) sender).gameObject.GetComponent<HighlightingSystem.Highlighter>());
			});
		}
	}

	/// <summary>
	/// Called directly or through Invoke by name from the carry methods.
	/// </summary>
	public virtual void ShowDoneButtonAndCameraPreset() {
		this.uiView.SetPlacementViewActivity(true, this.includeRedesignButton);
		this.uiView.SelectCameraPresetButtonWithIndex(this.view.GetPresetClosestToCamera());
	}

	/// <summary>
	/// Stores the callback for Update to run after sceneFadeOutTime, fades the UI, and destroys the
	/// music object once its fade finishes.
	/// </summary>
	public virtual void FadeOutSceneAndMusic(ICallable callBack) {
		this.delayingFunction = callBack;
		this.delayedFunctionUntil = Time.time + sceneFadeOutTime;
		this.uiView.FadeOut();
		this.musicConductor.FadeOutMusic(new CallableAction(delegate() { Destroy(this.musicConductor.gameObject); }));
	}
	
	/// <summary>
	/// Marks cells hit in the last state by hardened ground, wind, heat or frost. Each location is
	/// passed with y before x.
	/// </summary>
	public virtual void VisualizeTheDeadAndDamaged() {
		
		//locations of the new dead ones (from the last state)
		foreach (Vector2 location in this.timeLine.GetLocationsOfPlantRecentlyDiedFromSoftness()) {
			this.view.ShowHardGroundOnLocation((int) location.y, (int) location.x); //yep, x and y are reversed
		}
		
		//locations of the plants that got damaged by wind (from the last state)
		foreach (Vector2 location in this.timeLine.GetLocationsOfPlantRecentlyDamagedByWind()) {
			this.view.ShowWindDamageOnLocation((int) location.y, (int) location.x); //yep, x and y are reversed
		}
		
		//locations of the plants that got damaged by high temperature (from the last state)
		foreach (Vector2 location in this.timeLine.GetLocationsOfPlantRecentlyDamagedByHighTemperature()) {
			this.view.ShowBurningOnLocation((int) location.y, (int) location.x); //yep, x and y are reversed
		}
		
		//locations of the plants that got damaged by low temperature (from the last state)
		foreach (Vector2 location in this.timeLine.GetLocationsOfPlantRecentlyDamagedByLowTemperature()) {
			this.view.ShowFreezingOnLocation((int) location.y, (int) location.x); //yep, x and y are reversed
		}
	}
	
	/// <summary>
	/// Checks the cell under the carried plant and shows its values with a pass or fail for each
	/// one. The check array is ordered temperature, wind, water extraction, softness, so index 2 is
	/// water and index 1 is wind. The water value is shown divided by 4.
	/// </summary>
	public virtual void UpdateCellMeetsRequirementsPanel() {
		WorldCell targetLocation = this.timeLine.today.areas[this.view.CarriedOrganismLocationToAreaIndex()].cells[this.view.CarriedOrganismLocationToCellIndex()];
		float groundWaterAvailableForPlantBeingCarried = this.plantStatsCalculatorForPlantBeingCarried.CalculateWaterAvailableAtRootDepth(this.plantCarryingAround.rootDepth);
		bool[] checks = this.FindOutWhetherCellIsOkayForPlantBeingCarried(targetLocation, groundWaterAvailableForPlantBeingCarried);
		this.plantStatsCalculatorForPlantBeingCarried.SetGroundWater(targetLocation.deepGroundWater, targetLocation.shallowGroundWater);
		bool temperatureRequirementMet = checks[0];
		bool extractionCapacityRequirementMet = checks[2];
		bool windResistanceRequirementMet = checks[1];
		bool groundSoftnessRequirementMet = checks[3];
		this.cellMeetsRequirementsPanelView.UpdateView(
			PlantStats.ProportionToTemperature(targetLocation.temperature), 
			temperatureRequirementMet,
			targetLocation.windStrength * 5,
			windResistanceRequirementMet,
			groundWaterAvailableForPlantBeingCarried / 4,
			extractionCapacityRequirementMet,
			targetLocation.softness * 5,
			groundSoftnessRequirementMet
		);
	}
	
	/// <summary>
	/// Temperature must lie strictly between the plant's limits. Water available must be at least
	/// the extraction capacity. Wind may exceed the plant's maximum by up to 0.01 to absorb float
	/// rounding.
	/// </summary>
	public virtual bool[] FindOutWhetherCellIsOkayForPlantBeingCarried(WorldCell cell, float groundWaterAvailableForPlantBeingCarried) {
		float temperature = PlantStats.ProportionToTemperature(cell.temperature); //let's interpret it as a value from 0 to 80 (as it happens in the simulation code)
		bool temperatureRequirementMet = temperature > this.plantStatsCalculatorForPlantBeingCarried.minimumTemperatureThisPlantCanHandle && 
			temperature < this.plantStatsCalculatorForPlantBeingCarried.maximumTemperatureThisPlantCanHandle;
		bool extractionCapacityRequirementMet = groundWaterAvailableForPlantBeingCarried >= this.plantStatsCalculatorForPlantBeingCarried.waterExtractionCapacity;
		bool windResistanceRequirementMet = cell.windStrength * 5 <= this.plantStatsCalculatorForPlantBeingCarried.maximumWindStrengthThisPlantCanHandle + 0.01f; //let's interpret it as a value from 0 to 20 (as it happens in the simulation code)
		bool groundSoftnessRequirementMet = this.plantStatsCalculatorForPlantBeingCarried.PlantCanSurviveAtGroundSoftness(this.plantCarryingAround, cell.softness);
		return new bool[]{temperatureRequirementMet, windResistanceRequirementMet, extractionCapacityRequirementMet, groundSoftnessRequirementMet};
	}
	
	/// <summary>
	/// Drop-downs that are not set are skipped.
	/// </summary>
	public virtual void DeactivateAllDropDowns() {
		foreach (DropDownView dropDownView in new DropDownView[]{this.createPlantDropDownView, this.createAnimalDropDownView, this.soilInfoDropDownView, this.worldViewDropDownView}) {
			if (dropDownView != null) dropDownView.Deactivate();
		}
	}
	
	/// <summary>
	/// Removes heat maps, the legend and the environment panel together.
	/// </summary>
	public virtual void DeactivateSoilInfo() {
		this.view.RemoveAllHeatMaps();
		this.uiView.RemoveLegend();
		this.environmentDetailPanelView.Deactivate();
	}
	
	public virtual void SetHoveredOptionsForDropDownView(DropDownView dropDownView) {
		// Start is called here so the item list is filled before handlers are bound. Each handler
		// reports hover changes to its own drop-down.
		dropDownView.Start(); //make sure all the values are loaded
		foreach (HoverToDelegate itemObject in dropDownView.items) {
			itemObject.cursorEntered = new CallableDelegate(delegate(object sender) {
				dropDownView.SetHoveredOption(sender as HoverToDelegate);
			});
			itemObject.cursorLeft = new CallableDelegate(delegate(object sender) {
				dropDownView.SetHoveredOption(null);
			});
		}
	}
	
	/// <summary>
	/// The same fade and delayed call as FadeOutSceneAndMusic.
	/// </summary>
	public virtual void FadeToOtherSceneWithFunction(ICallable f) {
		this.delayingFunction = f;
		this.delayedFunctionUntil = Time.time + sceneFadeOutTime;
		this.uiView.FadeOut();
		this.musicConductor.FadeOutMusic(new CallableAction(delegate() { Destroy(this.musicConductor.gameObject); }));
	}
	
	/// <summary>
	/// Stores a clone for the editor scene, so edits there leave the living species' definition
	/// unchanged, and then picks the fruit or baby scene by exact type.
	/// </summary>
	public virtual void MutateOrganism(OrganismDefinition organism) {
		this.organismToEdit = organism.Clone() as OrganismDefinition;
		if (organism.GetType() == typeof(PlantDefinition)) FadeToOtherSceneWithFunction(this.mutateFruit);
		else if (organism.GetType() == typeof(AnimalDefinition)) FadeToOtherSceneWithFunction(this.mutateBaby);
	}
	
	/// <summary>
	/// Fires the redesign hook first, then stores a clone and picks the plant or animal editor by
	/// exact type.
	/// </summary>
	public virtual void RedesignOrganism(OrganismDefinition organism) {
		if (this.redesignCallBack != null) this.redesignCallBack.Call(new object[0]);
		this.organismToEdit = organism.Clone() as OrganismDefinition;
		if (organism.GetType() == typeof(PlantDefinition)) FadeToOtherSceneWithFunction(this.redesignPlant);
		else if (organism.GetType() == typeof(AnimalDefinition)) FadeToOtherSceneWithFunction(this.redesignAnimal);
	}
	
	/// <summary>
	/// Returns, per area index, health divided by maximum health for each life form slot. Empty
	/// slots stay 0, and health 3 of 6 gives 0.5.
	/// </summary>
	public virtual Hashtable CollectHealthValuesPerArea() {
		int areaIndex = 0;
		int index = 0;
		Hashtable healthValuesPerArea = new Hashtable();
		foreach(WorldArea area in this.timeLine.today.areas) {
			LifeForm[] lifeForms = area.GetAllLifeForms();
			float[] healthProportions = new float[lifeForms.Length];
			index = 0;
			foreach (LifeForm lifeForm in lifeForms) {
				if (lifeForm != null) healthProportions[index] = lifeForm.health / lifeForm.maximumHealth;
				index++;
			}
			healthValuesPerArea[areaIndex] = healthProportions;
			areaIndex++;
		}
		return healthValuesPerArea;
	}
	
	/// <summary>
	/// Returns, per area index, a species index for each life form slot, found through its minified
	/// description. Animal indices are offset by the plant species count, so with 4 plant species
	/// animal species 1 becomes 5.
	/// </summary>
	public virtual Hashtable CollectSpeciesIndicesPerArea() {
		int areaIndex = 0;
		int index = 0;
		Hashtable speciesIndexPerArea = new Hashtable();
		foreach(WorldArea area in this.timeLine.today.areas) {
			LifeForm[] lifeForms = area.GetAllLifeForms();
			float[] speciesIndices = new float[lifeForms.Length];
			string minifiedDescription = null;
			index = 0;
			foreach (LifeForm lifeForm in lifeForms) {
				if (lifeForm != null) {
					minifiedDescription = null;
					if (lifeForm.GetType() == typeof(LivingPlant)) {
						LivingPlant plant = lifeForm as LivingPlant;
						minifiedDescription = plant.definition.CreateMinifiedDescription();
						speciesIndices[index] = System.Convert.ToSingle(this.timeLine.today.speciesIndexPerMinifiedDescription[minifiedDescription]);
					}
					else if (lifeForm.GetType() == typeof(LivingAnimal)) {
						LivingAnimal animal = lifeForm as LivingAnimal;
						minifiedDescription = animal.definition.CreateMinifiedDescription();
						speciesIndices[index] = System.Convert.ToSingle(this.timeLine.today.speciesIndexPerMinifiedDescription[minifiedDescription]);
						
						//normalize; plants new species index range starts where the last plant index ends
						speciesIndices[index] += (float) this.timeLine.today.allPlantSpecies.Count;
						
					}
				}
				index++;
			}
			speciesIndexPerArea[areaIndex] = speciesIndices;
			areaIndex++;
		}
		return speciesIndexPerArea;
	}
	
	/// <summary>
	/// A null entry for every area, which the view takes as no per-organism values.
	/// </summary>
	public virtual Hashtable CollectNothingPerArea() {
		int areaIndex = 0;
		Hashtable nullPerArea = new Hashtable();
		foreach(WorldArea area in this.timeLine.today.areas) {
			nullPerArea[areaIndex] = null;
			areaIndex++;
		}
		return nullPerArea;
	}
	
	/// <summary>
	/// Only the health and species modes need new colours after a tick. Plain models are left
	/// alone.
	/// </summary>
	public virtual void UpdateColorsOfAbstractedForms() {
		if (this.view.currentWorldViewModus == WorldViewModus.Health) this.view.UpdateColorsOfAbstractedForms(CollectHealthValuesPerArea());
		else if (this.view.currentWorldViewModus == WorldViewModus.Species) this.view.UpdateColorsOfAbstractedForms(CollectSpeciesIndicesPerArea());
	}
	
	/// <summary>
	/// Lists only species with living organisms. The colour index is the species' position in the
	/// full list, so colours stay the same when empty species are skipped. With 5 colours, position
	/// 7 uses colour 2.
	/// </summary>
	public virtual void ShowSpeciesLegend() {
		UnityScript.Lang.Array speciesNames = new UnityScript.Lang.Array();
		UnityScript.Lang.Array speciesColors = new UnityScript.Lang.Array();
		int speciesIndex = 0;
		foreach (SpeciesDefinition livingSpecies in this.timeLine.today.GetAllSpecies()) { //don't forget possible empty speices that have not been cleared yet
			if (livingSpecies.numberOfLivingOrganisms > 0) {
				speciesNames.Push(livingSpecies.name);
				speciesColors.Push(this.view.speciesColors[speciesIndex % this.view.speciesColors.Length]);
			}
			speciesIndex++;
		}
		this.speciesLegendPanelView.Activate(speciesNames.ToBuiltin(typeof(string)) as string[], speciesColors.ToBuiltin(typeof(Color)) as Color[]);
	}
	
	public virtual void UpdateObjectiveText() {
		// The scenario decides which objective's progress text is shown.
		this.uiView.UpdateObjectiveText(this.currentScenario.GetObjectiveToFocusOn().GetTextualUpdate());
	}
	
	/// <summary>
	/// Shows the notification and binds its button's hover handlers again. The text effect applies
	/// only if the button has a Text component.
	/// </summary>
	public virtual void ShowNotification(AbstractNotification notification) {
		this.uiView.ShowNotification(notification);
		this.uiView.currentNotificationButton.cursorEntered = new CallableDelegate(delegate(object sender) {
			this.hoveredButton = sender as HoverToDelegate;
			Text text = this.hoveredButton.gameObject.GetComponent<Text>();
			if (text != null) UITools.AddDarkHoverEffectToText(text);
		});
		this.uiView.currentNotificationButton.cursorLeft = new CallableDelegate(delegate(object sender) {
			Text text = this.hoveredButton.gameObject.GetComponent<Text>();
			if (text != null) UITools.RemoveDarkHoverEffectToText(
				this.hoveredButton.gameObject.GetComponent<Text>()
			);
			this.hoveredButton = null;
		});
	}

	/// <summary>
	/// Flips evolution. Mutators are prepared the first time it is turned on, if they do not exist
	/// yet.
	/// </summary>
	public virtual void ToggleRandomMutations() {
		if (this.timeLine.evolution) {
			this.timeLine.evolution = false;
		}
		else {
			this.timeLine.evolution = true;
			if (this.timeLine.plantMutator == null) this.timeLine.PrepareMutators(bodyPartBundles);
		}
		this.uiView.SetRandomMutationsModus(this.timeLine.evolution);
		if (this.toggleRandomMutationsCallBack != null) this.toggleRandomMutationsCallBack.Call(new object[]{this.timeLine.evolution});
	}
	
	/// <summary>
	/// Puts the attention marker on the named control and starts the attention music loop, which
	/// also starts for any other step name. The queued step is then cleared so it shows only once.
	/// </summary>
	public virtual void ShowTutorial(string stepName) {
		Debug.Log("Showing " + stepName);
		if (stepName == "cellInfoButton") this.uiView.PutAttentionGetterOnCellInfoButton();
		if (stepName == "timeSpeedPanel") this.uiView.PutAttentionGetterOnTimeSpeedPanel();
		if (stepName == "cameraPresetButton") this.uiView.PutAttentionGetterOnCameraPresetButton();
		this.musicConductor.StartLoopingAttentionGetter();
		this.tutorialStepToShow = string.Empty;
	}
	
	public virtual void StopShowingTutorial() {
		this.musicConductor.StopLoopingAttentionGetter();
		this.uiView.DismissAllAttentionGetters();
	}
	
	public virtual void Main() {
	}
	
	//wraps an action so it can be handed over where a callable is expected
	private class CallableAction : ICallable {
		private System.Action action;
		
		public CallableAction(System.Action action) {
			this.action = action;
		}
		
		/// <summary>
		/// Runs the wrapped action, ignores the arguments and returns null.
		/// </summary>
		public object Call(object[] args) {
			this.action();
			return null;
		}
	}
}
