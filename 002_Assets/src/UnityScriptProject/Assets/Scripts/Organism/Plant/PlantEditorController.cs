/*
 * Runs the plant editor scene. It builds a plant definition, keeps it in step with a 3D view and a
 * stats HUD, and turns mouse, scroll, key and button input into edits of that definition. Update
 * calls InitializePlantEdictorController on its first frame. After that, each frame sends cursor
 * motion to exactly one of camera rotation, vertical camera movement, a dragged handle or a
 * dragged body part, and sends scroll to a hovered joint dot or to camera zoom. While a dragged
 * part hovers a connection area, a clone with the part attached is kept in
 * plantDefinitionWithTemporaryExtensions, and it becomes plantDefinition when the mouse is
 * released. Most edits end in UpdatePlant, and handle controllers are rebuilt whenever the stem or
 * the branches change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Fields used below but not declared here, such as userInputController, jointDotControllers,
/// handleCurrentlyBeingDragged, rotatingCamera, sandBoxModus and the body part tab state, are
/// inherited from AbstractEditorController.
/// </summary>
[Serializable]
public class PlantEditorController : AbstractEditorController
{
    #region Variables

    // organism
    [HideInInspector]
    public PlantDefinition plantDefinition;

    /// <summary>
    /// Holds a preview: a clone of plantDefinition with the dragged part attached at the hovered
    /// connection area. It is non-null only while that preview is shown. Stats and species use it
    /// instead of plantDefinition when it is set, and releasing the left button makes it the real
    /// definition.
    /// </summary>
    [HideInInspector]
    public PlantDefinition plantDefinitionWithTemporaryExtensions;

    // object manipulation
    public PlantEditorView              view;
    /// <summary>
    /// HUD view that shows the statistics, the stats tabs, the mode buttons, the bark toggle, the
    /// ready and cancel buttons, and the tutorial attention getters and messages.
    /// </summary>
    public PlantEditorUIView            uiView;
    public MainObjectiveView            mainObjectiveView;
    /// <summary>
    /// Shows the unlocked-shapes popup. It may be null; the left-press handler checks it before
    /// comparing the popup's okay button with the hovered button.
    /// </summary>
    public AlertViewController          alertViewController;

    /// <summary>
    /// Both callables run through the delayed-function slot in Update, sceneFadeOutTime seconds
    /// after the ready or cancel button is clicked. This lets the UI and the music fade out first.
    /// </summary>
    public ICallable                    plantReady;
    public ICallable                    cancelEditor;

    /// <summary>
    /// Upper bound for the random tilt of each extra stem part in GenerateStarterPlant; the x and y
    /// displacements are each drawn from the range minus this value to plus this value.
    /// </summary>
    public float                        maximumDisplacementStarterPlant;
    /// <summary>
    /// Step range and start step for the plant-length handle. currentPlantLength also sets how many
    /// stem parts GenerateStarterPlant builds: one straight part plus currentPlantLength - 1 tilted
    /// ones.
    /// </summary>
    public int                          minimumPlantLength;
    public int                          currentPlantLength;
    public int                          maximumPlantLength;

    /// <summary>
    /// Clamp range that ResizeStemPartWithIndex applies after every scroll step on a joint dot.
    /// </summary>
    public float                        minimumStemPartDiameter;
    public float                        maximumStemPartDiameter;
    public float                        minimumBodyPartScale;
    public float                        maximumBodyPartScale;
    /// <summary>
    /// Multiplies the previous branch part's diameter when a branch handle adds a part; a 0.7 part
    /// with a proportion of 0.8 gives a new part of 0.56.
    /// </summary>
    public float                        newBranchPartDiameterProportion;


    // stuff to do with tutorial / what is unlocked
    public bool                         sculptingToolsAreUnlocked = false;
    public bool                         bodyPartsAreUnlocked = true;
    public bool                         complexBodyPartsAreUnlocked = true;
               
    /// <summary>
    /// Passed along with the sculpting flag to the view's tool availability; the tutorial turns
    /// both off while it shows a joint-dot message.
    /// </summary>
    public bool                         environmentToolsEnabled = false;
    /// <summary>
    /// Decides whether the bark toggle in the HUD is active.
    /// </summary>
    public bool                         edibilityFeaturesEnabled = false;
    /// <summary>
    /// Passed to every call that sets body part tab visibility.
    /// </summary>
    public bool                         sexualPlantOrgansEnabled = false;

    /// <summary>
    /// Step range shared by both root handles. Both start at currentRootStep, and the handle
    /// callbacks turn step changes into changes of coverage and depth.
    /// </summary>
    public int                          minimumRootStep = 1;
    public int                          maximumRootStep = 10;
    public int                          currentRootStep = 3;

    /// <summary>
    /// Initial values only. InitializePlantEdictorController recomputes both from the starter
    /// plant's root depth, and GetRelativeRootDepth maps depth onto 0..1 between them.
    /// </summary>
    public int                          minimumRootDepth = 0; // minimum value of plant.rootDepth
    public int                          maximumRootDepth = 7; // maximum value of plant.rootDepth

    /// <summary>
    /// Handles: one plant-length handle above the stem, a side root handle for coverage, a bottom
    /// root handle for depth, and one handle per branch, stored in the same order as the mesh
    /// builder's branchLocations.
    /// </summary>
    [HideInInspector]
    public StepHandleController         plantLengthStepHandleController;
    [HideInInspector]
    public StepHandleController         sideRootStepHandleController;
    [HideInInspector]
    public StepHandleController         bottomRootStepHandleController;
    [HideInInspector]
    public StepHandleController[]       branchStepHandleControllers = new StepHandleController[0];

    /// <summary>
    /// Set when a left press hits nothing draggable. Update then moves the camera by the vertical
    /// mouse movement until the button is released.
    /// </summary>
    [HideInInspector]
    public bool                         movingCameraVertically;
    
    // UI Interface
    [HideInInspector]
    public HoverToDelegate              hoveredMiscButton;

    /// <summary>
    /// The shape being dragged. It is either a shape button's shapeDefinition or a part just
    /// removed from the plant by clicking it, and it is null when nothing is being dragged.
    /// </summary>
    [HideInInspector]
    public IClonable                    bodyPartOrBranchCurrentlyDragged;

    /// <summary>
    /// Keeps the results of the last Calculate call. Its expectedAmountOfFruits gates the ready
    /// button, the ovule tutorial condition and the problem-text guidance.
    /// </summary>
    [HideInInspector]
    public PlantStatsCalculator         plantStatsCalculator = new PlantStatsCalculator();

    /// <summary>
    /// Created in Start. It supplies the parent name of each shape, used for the tab hierarchy and
    /// tree depth, and the numeric statistics of each leaf shape.
    /// </summary>
    [HideInInspector]
    public OrganismObjectFileImporter   organismObjectFileImporter;
    /// <summary>
    /// Passed to the importer, to the alert controller and to the minified-description parser.
    /// </summary>
    [HideInInspector]
    public Hashtable                    bodyPartBundles;

    /// <summary>
    /// Stats panel shown now. previousPlantEditorDetailModus holds the last panel that was not
    /// Leaf, so moving off a leaf button can return to it.
    /// </summary>
    [HideInInspector]
    public PlantEditorDetailModus       plantEditorDetailModus;
    [HideInInspector]
    public PlantEditorDetailModus       previousPlantEditorDetailModus;

    /// <summary>
    /// When false, clicking the cancel button does nothing.
    /// </summary>
    [HideInInspector]
    public bool                         cancelButtonAvailable = true;
    /// <summary>
    /// Stack of stem parts removed while the length handle shortened the stem during the current
    /// drag. Re-growing pops the newest one to get back its children, and releasing any handle
    /// clears the stack.
    /// </summary>
    [HideInInspector]
    public Array                        removedStemParts = new Array();

    /// <summary>
    /// Optional hook, called with no arguments when the leaf tutorial step opens the body part
    /// tabs.
    /// </summary>
    [HideInInspector]
    public ICallable                    unlockBodyPartTabsCallBack;

    /// <summary>
    /// Optional hooks, each called with no arguments after its stats tab is selected; null means no
    /// hook.
    /// </summary>
    [HideInInspector]
    public ICallable                    clickGeneralTabCallBack;
    [HideInInspector]
    public ICallable                    clickIncomeTabCallBack;
    [HideInInspector]
    public ICallable                    clickEnergyTabCallBack;
    [HideInInspector]
    public ICallable                    clickEnvironmentTabCallBack;
    [HideInInspector]
    public ICallable                    clickEdibilityTabCallBack;

    /// <summary>
    /// Optional tutorial hook, called with one condition name: displacement, diameter,
    /// environmentTab, bark, leaf, branch or ovule.
    /// </summary>
    [HideInInspector]
    public ICallable                    metTutorialCondition;

    /// <summary>
    /// Displacement of the dragged joint's stem part at the moment the press started. Each drag
    /// frame passes it as the base to CalculateDisplacementFromDistanceToCursor.
    /// </summary>
    [HideInInspector]
    public Vector2                      displacementWhenMostRecentJointDotDragStarted;

    /// <summary>
    /// While true, UpdateJointDotPositions also moves the tutorial message and attention getter to
    /// the joint dot at list position indexOfJointDotThatCurrentlyHasMessage (0-based, so position
    /// 1 is the dot with index 2).
    /// </summary>
    [HideInInspector]
    public bool                         attentionGetterOnJointDot;
    [HideInInspector]
    public int                          indexOfJointDotThatCurrentlyHasMessage;


    /// <summary>
    /// Records where the ovule hint currently points, so UpdateProblemTextClarification only
    /// re-places the marker and restarts its sound when the target changes.
    /// </summary>
    [HideInInspector]
    public bool                         clarifyProblemText = false; // when player hovers ovule until text is shown
    [HideInInspector]
    public AttentionGetterLocation      clarifyProblemTextAttentionGetterLocation = AttentionGetterLocation.None;

    /// <summary>
    /// Tutorial step held back while a popup or objective is on screen; it is shown when the
    /// unlocked-shapes alert or the objective view is dismissed.
    /// </summary>
    [HideInInspector]
    public string                       delayedTutorialStep = string.Empty;

    /// <summary>
    /// Step requested before initialization; it is shown once at the end of
    /// InitializePlantEdictorController and then cleared.
    /// </summary>
    [HideInInspector]
    public string                       tutorialStepToShowAfterInitialization = string.Empty;
    
    /// <summary>
    /// Set only at the end of InitializePlantEdictorController; Update and ChangePlantBeingEdited
    /// check it so initialization runs once.
    /// </summary>
    [HideInInspector]
    public bool                         initialized = false;
    #endregion

    #region Statements

    // Initialization
    public override void Start ()
    {
        // Runs the base setup before the tab arrays and the importer are prepared.
        base.Start();

        // Must run before any tab generation, because it fills availableBodyParts and sizes
        // bodyPartShapeButtonControllersPerTab.
        PrepareBodyPartTabs();

        // The importer keeps the bodyPartBundles reference as it is now, so assigning a new table
        // to the field later does not reach the importer.
        organismObjectFileImporter = new OrganismObjectFileImporter();
        organismObjectFileImporter.bodyPartBundles = bodyPartBundles;

        // Replaces the instance created by the field initializer with a fresh calculator.
        plantStatsCalculator = new PlantStatsCalculator();
    }

    /// <summary>
    /// Builds the editor. The order of calls matters: tabs exist before tab 0 is selected,
    /// plantDefinition is set before the joint dots are generated from its stem, all handles exist
    /// before input is bound because the handlers collect them, and unlock flags are applied after
    /// the views are ready.
    /// </summary>
    virtual public void InitializePlantEdictorController()
    {
        GenerateBodyPartTabs();

        // Tab 0 holds the OvuleDefinition shapes, the first class in availableBodyParts.
        SelectBodyPartTab(0, "Ovule");

        plantDefinition = GenerateStarterPlant();
        // Drops any old preview so the stats and species computed by UpdatePlant describe the new
        // starter plant.
        plantDefinitionWithTemporaryExtensions = null;
        UpdatePlant();
        view.UpdateConnectionAreas();

        CreatePlantLengthStepHandle();
        GenerateJointDotControllers();
        CreateRootStepHandles();

        BindAllMouseActions();
        BindAllKeyActions();
        BindAllUIButtonActions();
    
        UpdateUnlockedFunctionality();

        plantEditorDetailModus = PlantEditorDetailModus.General;
        // Lines the root range up with the starter plant. With rootDepth 5, currentRootStep 3 and
        // steps 1..10, the minimum is 5 - 3 + 1 = 3 and the maximum is 5 - 3 + 10 = 12.
        minimumRootDepth = plantDefinition.rootDepth - currentRootStep + minimumRootStep;
        maximumRootDepth = plantDefinition.rootDepth - currentRootStep + maximumRootStep;

        // Camera moves are animated toward a goal, so joint dot positions are refreshed once more
        // when the camera arrives.
        view.cameraReachedGoalCallBack = ToCallable(delegate ()
        {
            UpdateJointDotPositions();
        });

        // Must be set before the queued step is shown; otherwise ShowTutorial would see an
        // uninitialized editor and queue the step again.
        initialized = true;

        if (tutorialStepToShowAfterInitialization != string.Empty)
        {
            ShowTutorial(tutorialStepToShowAfterInitialization, false);
            tutorialStepToShowAfterInitialization = string.Empty;
        }
    }

    // Update Loop
    virtual public void Update()
    {
        if (!initialized) InitializePlantEdictorController(); // this is because InitializePlantEdictorController really needs to be done after assigning other relevant settings to currentPlantEditorController through the caller


        // mouse
        float horizontalMouseMovement = userInputController.GetHorizontalMouseMovement();
        float verticalMouseMovement = userInputController.GetVerticalMouseMovement();        

        // Cursor work runs only on frames with mouse movement. Its branches are exclusive and
        // checked in this priority: rotation, vertical camera move, handle drag, body part drag.
        if (horizontalMouseMovement != 0 || verticalMouseMovement != 0)
        {
            Vector3 cursorPosition = userInputController.GetCursorPosition();
            
            // Rotate
            if (rotatingCamera)
            {
                // Rotation uses the cursor's change since the last frame, not the input
                // controller's movement values, and joint dots are moved to follow the new camera
                // angle.
                view.RotateCamera(cursorPosition.x - lastCursorPositionWhenRotating.x, cursorPosition.y - lastCursorPositionWhenRotating.y);
                lastCursorPositionWhenRotating = cursorPosition;
                UpdateJointDotPositions();
            }
            // Move camera vertically
            else if (movingCameraVertically)
            {
                // Joint dot positions are not refreshed here; the left-button release refreshes
                // them once when the vertical move ends.
                view.MoveCameraVertically(verticalMouseMovement);
            }
            // Drag handle
            else if (!RuntimeServices.EqualityOperator(handleCurrentlyBeingDragged, null))
            {            
                // Joint dots pass their own 1-based stem index. Step handles pass their slot in
                // branchStepHandleControllers, which comes out as 0 for the length and root
                // handles, whose callbacks ignore it.
                System.Type typeOfHandleCurrentlyBeingDragged = handleCurrentlyBeingDragged.GetType();

                int indexForHandleController = 0;
                if (typeOfHandleCurrentlyBeingDragged == typeof(JointDotController)) // if it is a jointDot
                {
                    JointDotController currentlyDraggedJointDotController = handleCurrentlyBeingDragged as JointDotController;
                    indexForHandleController = currentlyDraggedJointDotController.index;     
                }
                else indexForHandleController = FigureOutIndexForStepHandleController(handleCurrentlyBeingDragged as StepHandleController); 

                // The callback receives the cursor position and the index packed in an object
                // array, which ArgumentAt unpacks into the delegate's typed parameters.
                handleCurrentlyBeingDragged.processCursorPosition.Call(new object[]{cursorPosition, indexForHandleController});
            }
            // Drag body part or branch
            else if (!RuntimeServices.EqualityOperator(bodyPartOrBranchCurrentlyDragged, null))
            {
                ConnectionArea connectionAreaDetected = view.DetectCursorOnConnectionArea(cursorPosition);
                // Branches may attach only to connection areas on the main stem. Over any other
                // area a dragged branch is handled as if it were over empty space.
                if (!RuntimeServices.EqualityOperator(connectionAreaDetected, null) && !connectionAreaDetected.isOnMainStem && RuntimeServices.EqualityOperator(bodyPartOrBranchCurrentlyDragged.GetType(), typeof(BranchDefinition))) connectionAreaDetected = null;
                    
                if (RuntimeServices.EqualityOperator(connectionAreaDetected, null)) // on black
                {
                    // The cursor has just left a connection area. The preview is dropped, the
                    // committed plant and its connection areas are redrawn, stats are recomputed,
                    // and the floating object is recreated because it was destroyed when the
                    // preview was built.
                    if
                    (
                        !RuntimeServices.EqualityOperator(connectionAreaCurrentlyHovered,null) && 
                        !RuntimeServices.EqualityOperator(plantDefinitionWithTemporaryExtensions, null)
                    )
                    {
                        plantDefinitionWithTemporaryExtensions = null;

                        UpdatePlant();
                        view.UpdateConnectionAreas();	

                        UpdateStatsForPlantDefinition();

                        view.CreateDraggedBranchOrBodyPart(bodyPartOrBranchCurrentlyDragged, cursorPosition);

                        connectionAreaCurrentlyHovered = null;
                    }

                    // Away from every area, the floating dragged object follows the cursor on each
                    // frame with movement.
                    view.MoveDraggedBranchOrBodyPartToCursorPosition(cursorPosition);
                }
                     
                    
                // The cursor entered an area, or moved straight from one area to another. The
                // preview is rebuilt from a fresh clone of the committed plant, so only the one
                // dragged part is added to it.
                if
                (
                     !RuntimeServices.EqualityOperator(connectionAreaDetected, null) &&
                    !RuntimeServices.EqualityOperator(connectionAreaDetected, connectionAreaCurrentlyHovered)
                )
                {
                    view.DestroyDraggedBranchOrBodyPart();

                    // Cloning keeps plantDefinition as it was, so leaving the area or releasing
                    // the button elsewhere simply throws the clone away.
                    plantDefinitionWithTemporaryExtensions = plantDefinition.Clone() as PlantDefinition;
                        
                    plantDefinitionWithTemporaryExtensions.AddChildOnLocation(bodyPartOrBranchCurrentlyDragged, connectionAreaDetected.location as PlantLocation);
                       
                    view.ShowPlantForPlantDefinition(plantDefinitionWithTemporaryExtensions);
                    view.HideLatestFruit();
                                          
                    UpdateStatsForPlantDefinition();
                    UpdateSpeciesForPlantDefinition();                    
                    
                    view.SetActivityForBodyPartColliders(false); // for when player sculpts diameter
                       
                    // Remembering the area stops the preview from being rebuilt on every frame
                    // while the cursor stays over it.
                    connectionAreaCurrentlyHovered = connectionAreaDetected;
                }
            }

            // Joint dot opacity depends on the cursor position, so it is updated on every frame
            // with movement, whatever branch ran above.
            UpdateJointDotOpacitiesForCursorPosition(cursorPosition);
        }


        // scroll
        float scrollMovement = userInputController.GetScrollMovement();
        // Without this check a zero scroll would still zoom by zero and re-project the joint dots
        // on every frame.
        if (scrollMovement != 0) // user scrolled
        {
            // check if the player scrolled at a jointDot
            bool processedScroll = false;
            // Counts from 1 in list order, which matches each joint dot's 1-based index; the
            // scroll callback turns it back into stem[handleIndex - 1].
            int handleIndex = 1;
            foreach (JointDotController jointDotController in (jointDotControllers.ToBuiltin(typeof(JointDotController)) as JointDotController[]))
            {   
                if (jointDotController.hovered) // means the joint dot is hovered and the player scrolls --> resize body part
                {
                    if (sculptingToolsAreUnlocked || sandBoxModus) // set to enabled after tutorial
                    {
                        processedScroll = true;
                        jointDotController.processScrollMovement.Call(new object[]{scrollMovement, handleIndex});

                        if (metTutorialCondition != null) metTutorialCondition.Call(new object[]{"diameter"});
                        // Only the first hovered joint dot takes the scroll. When sculpting is
                        // locked, the scroll falls through to camera zoom.
                        break;
                    }
                }

                handleIndex++;
            }

            if (!processedScroll)
            {
                // Positive or negative scroll moves the camera toward or away from the center, and
                // the joint dots are moved to match.
                view.MoveCameraFromOrTowardsCenter(scrollMovement);
                UpdateJointDotPositions();
            }
        }


        // Newly unlocked shapes are announced once: the alert opens and the list is replaced at
        // once, so the alert is not reopened on the next frame.
        if (firstTimeUnlockedShapeNames.Count > 0)
        {
            ShowUnlockedShapesAlert();
            firstTimeUnlockedShapeNames = new System.Collections.Generic.List<string>();
        }


        // Single delayed-callback slot in which -1 means empty. The ready and cancel buttons fill
        // it, and it is emptied after the callback runs so it fires only once.
        if (delayedFunctionUntil != -1 && Time.time > delayedFunctionUntil) // delayed function needs to be executed
        {
            delayingFunction.Call(new object[0]);
            delayedFunctionUntil = -1;
        }
    }
    
	// User input    
    virtual public void BindAllMouseActions()
    { 
        // A left press decides in this order: drag a hovered handle, drag a hovered unlocked shape
        // from the open tab, then one UI action (mode button, body part tab, alert okay button,
        // other HUD button), or else pick a part off the plant or start a vertical camera move.
        userInputController.leftButtonDownDetected = ToCallable(delegate (Vector3 position)
        {
            // Stays true unless a handle drag or a shape drag started. Only then may a press on
            // empty space start moving the camera vertically.
            bool draggingNotAvailable = true;
            HandleController currentHandleController = null;

            // Built anew on each press. It can contain nulls for handles that do not exist yet,
            // which the loop skips.
            HandleController[] allHandleControllers = CollectAllHandleControllers();
            bool draggingJointDot = false;        

            // steps
            foreach (HandleController handleController in allHandleControllers)
            {
                if (handleController == null) continue;
                if (handleController.hovered == true)
                {
                    if (sculptingToolsAreUnlocked || sandBoxModus)
                    {
                        draggingNotAvailable = false;

                        handleCurrentlyBeingDragged = handleController;
                        handleCurrentlyBeingDragged.StartDrag();

                        if (RuntimeServices.EqualityOperator(handleController.GetType(), typeof(JointDotController)))
                        {
                            JointDotController currentlyDraggedJointDotController = handleController as JointDotController;
                            
                            // Joint dot indices are 1-based, so the dragged dot's part is
                            // stem[index - 1]; its displacement is saved as the base for the drag.
                            displacementWhenMostRecentJointDotDragStarted = plantDefinition.stem[currentlyDraggedJointDotController.index - 1].displacement;

                            draggingJointDot = true;
                        }

                        // Any handle drag, including root and length handles, reports the
                        // displacement tutorial condition.
                        if (metTutorialCondition != null) metTutorialCondition.Call(new object[]{"displacement"});

                        // Only the first hovered handle, in CollectAllHandleControllers order,
                        // starts dragging.
                        break;
                    }
                }
            }           

            // body parts
            if (indexOfSelectedBodyPartTab != -1)
            {
                foreach (BodyPartShapeButtonController bodyPartShapeButtonController in bodyPartShapeButtonControllersPerTab[indexOfSelectedBodyPartTab])
                {
                    if (bodyPartShapeButtonController.hovered)
                    {
                        // A locked shape can still be dragged in sandbox mode or when every shape
                        // is made available.
                        if (bodyPartShapeButtonController.unlocked || debugAllBodyPartShapesAvailable || sandBoxModus)
                        {
                            draggingNotAvailable = false;

                            // Cleared so that the first connection area Update detects counts as
                            // new and builds a preview.
                            connectionAreaCurrentlyHovered = null;

                            bodyPartOrBranchCurrentlyDragged = bodyPartShapeButtonController.shapeDefinition as IClonable;                        

                            view.CreateDraggedBranchOrBodyPart(bodyPartOrBranchCurrentlyDragged, position);                            

                            break;
                        }
                    }
                }
            }
    

            if (indexOfHoveredModeButton != -1) // left mode button is hovered and user clicks
            {
                // The clicked mode button is marked selected, which stops the hover handlers from
                // changing its look.
                uiView.SetModeButtonState(indexOfHoveredModeButton, ButtonState.Selected);
                indexOfSelectedModeButton = indexOfHoveredModeButton;

                PlantEditorViewMode newMode = new PlantEditorViewMode();
                                      
                // Only indices 0 and 1 map to a mode; button 0 is the general plant view and
                // button 1 is the roots view.
                switch (indexOfHoveredModeButton)
                {
                    case 0: newMode = PlantEditorViewMode.GeneralPlant; break;
                    case 1: newMode = PlantEditorViewMode.Roots; break;
                }
                     
                ChangePlantEditorViewMode(newMode);
            }
            else if (indexOfHoveredBodyPartTab != -1) // left body part tab is hovered and user clicks
            {
                // The tab index also selects the class in availableBodyParts whose name is passed
                // to SelectBodyPartTab.
                SelectBodyPartTab(indexOfHoveredBodyPartTab, OrganismObjectBuilder.GetNameForBodyPartClass((Type)availableBodyParts[indexOfHoveredBodyPartTab]));
                soundEffectController.Click();
                
                // Changing tabs can change which ovule hint should show, so the hint is
                // re-checked.
                UpdateProblemTextClarification();
            }
            else if ( // unlocked shapes alert ok button pressed
                alertViewController != null &&
                alertViewController.unlockedShapeNamesAlert != null &&
                (hoveredMiscButton == alertViewController.unlockedShapeNamesAlert.okayButtonExtraSection)
                )
            {
                // Closing the alert clears the hover and shows any tutorial step that was held
                // back while the alert was open.
                alertViewController.DismissPopup();
                hoveredMiscButton = null;
                soundEffectController.Click();

                if (delayedTutorialStep != string.Empty) ShowTutorial(delayedTutorialStep, false);
            }
            else if (hoveredMiscButton != null) // a misc button is hovered and user clicks
            {
                HoverToDelegate hoveredButton = hoveredMiscButton;

                if (hoveredButton == uiView.readyButton)
                {
                   // The ready button works only once the stats expect at least one fruit. Then
                   // the music fades and its object is destroyed when the fade ends, the UI fades,
                   // and plantReady runs after sceneFadeOutTime through the delayed slot.
                   if (plantStatsCalculator.expectedAmountOfFruits > 0)
                   {
                       musicConductor.FadeOutMusic(ToCallable(() => GameObject.Destroy(musicConductor.gameObject)));
                       uiView.FadeOut();                     
                       delayingFunction = plantReady;
                       delayedFunctionUntil = Time.time + sceneFadeOutTime;
                       soundEffectController.Click();
                   }
                }
                else if (hoveredButton == uiView.generalStatsTab)
                {
                    // The initiator is read only for the Leaf panel, so null is passed for the
                    // stats tabs.
                    SetPlantEditorDetailModus(PlantEditorDetailModus.General, null);
                    soundEffectController.Click();

                    if (clickGeneralTabCallBack != null) clickGeneralTabCallBack.Call(new object[0]);
                }
                else if (hoveredButton == uiView.incomingResourcesTab)
                {
                    SetPlantEditorDetailModus(PlantEditorDetailModus.IncomingResources, null);
                    soundEffectController.Click();

                    if (clickIncomeTabCallBack != null) clickIncomeTabCallBack.Call(new object[0]);
                }
                else if (hoveredButton == uiView.energyTab)
                {
                    SetPlantEditorDetailModus(PlantEditorDetailModus.Energy, null);
                    soundEffectController.Click();

                    if (clickEnergyTabCallBack != null) clickEnergyTabCallBack.Call(new object[0]);
                }
                else if (hoveredButton == uiView.environmentTab)
                {
                    SetPlantEditorDetailModus(PlantEditorDetailModus.Environment, null);
                    soundEffectController.Click();

                    if (clickEnvironmentTabCallBack != null) clickEnvironmentTabCallBack.Call(new object[0]);

                    // The environment tab is the only stats tab that also reports a tutorial
                    // condition.
                    if (metTutorialCondition != null) metTutorialCondition.Call(new object[]{"environmentTab"});
                }
                else if (hoveredButton == uiView.edibilityTab)
                {
                    SetPlantEditorDetailModus(PlantEditorDetailModus.Edibility, null);
                    soundEffectController.Click();

                    if (clickEdibilityTabCallBack != null) clickEdibilityTabCallBack.Call(new object[0]);
                }
                else if (hoveredButton == mainObjectiveView.letsGoButton)
                {
                    // The objective view blocks joint dot updates while it is active. It is marked
                    // inactive before the positions are refreshed, so the refresh is not skipped.
                    mainObjectiveView.FadeAway();
                    mainObjectiveView.active = false;
                    hoveredMiscButton = null;

                    UpdateJointDotPositions();

                    if (delayedTutorialStep != string.Empty) ShowTutorial(delayedTutorialStep, false);
                }
                else if (hoveredButton == uiView.cancelButton)
                {
                    // Follows the same fade-then-delay path as the ready button, but runs
                    // cancelEditor at the end.
                    if (cancelButtonAvailable)
                    {
                       musicConductor.FadeOutMusic(ToCallable(() => GameObject.Destroy(musicConductor.gameObject)));
                       uiView.FadeOut();                     
                       delayingFunction = cancelEditor;
                       delayedFunctionUntil = Time.time + sceneFadeOutTime;
                       soundEffectController.Click();
                    }
                }
                else if (hoveredButton == uiView.barkToggle.gameObject.GetComponent<HoverToDelegate>())
                {
                    // The toggle's new value is copied into the plant and the plant is redrawn, so
                    // the stats include bark straight away.
                    uiView.barkToggle.Toggle();
                    plantDefinition.bark = uiView.barkToggle.value;
                    soundEffectController.Toggle(0);

                    UpdatePlant();

                    if (metTutorialCondition != null) metTutorialCondition.Call(new object[]{"bark"});
                }
            }
            else if (!draggingJointDot) // not in combination with clicking a stat button (so the body move doesn't start when the mouse is pressed on a stat tab in the HUD)
            {
                // Clicking a part of the plant removes it and starts dragging it. If it is dropped
                // over a connection area it is added back there; if it is dropped elsewhere the
                // plant stays without it.
                PlantLocation bodyPartCollision = view.DetectCursorOnBodyPart(position, (OrganismMeshBuilder)view.plantObjectBuilder.plantMeshBuilder) as PlantLocation;
                if (!RuntimeServices.EqualityOperator(bodyPartCollision, null)) // cursor collides with body part
                {
                    bodyPartOrBranchCurrentlyDragged = plantDefinition.RemoveChildOnLocation(bodyPartCollision);
                    UpdatePlant();

                    view.CreateDraggedBranchOrBodyPart(bodyPartOrBranchCurrentlyDragged, position);
                }
                else if (draggingNotAvailable) movingCameraVertically = true;
            }
        });

        userInputController.leftButtonUpDetected = ToCallable(delegate (Vector3 position)
        {
            // Vertical moves skip joint dot updates, so the dots are positioned once when the move
            // ends.
            if (movingCameraVertically)
            {
                UpdateJointDotPositions();
                movingCameraVertically = false;
            }

            // Ending a handle drag: CleanEmptyBranches runs, the plant is redrawn, the branch
            // handles and connection areas are rebuilt for the new shape, and the stem undo stack
            // is cleared so parts removed in this drag cannot come back in a later one.
            if (!RuntimeServices.EqualityOperator(handleCurrentlyBeingDragged, null))
            {
                handleCurrentlyBeingDragged.StopDrag();
                handleCurrentlyBeingDragged = null;
                
                plantDefinition.CleanEmptyBranches();
                UpdatePlant();

                CreateBranchStepHandles();
                view.UpdateConnectionAreas();

                removedStemParts = new Array();
            }
                  
            if (bodyPartOrBranchCurrentlyDragged != null)
            {            
                // Clears the hover flags on the open tab's shape buttons, because the cursor may
                // have left a button while it was being dragged.
                if (!RuntimeServices.EqualityOperator(bodyPartShapeButtonControllersPerTab, null))
                {
                    foreach (BodyPartShapeButtonController bodyPartShapeButtonController in bodyPartShapeButtonControllersPerTab[indexOfSelectedBodyPartTab])
                    {
                        bodyPartShapeButtonController.hovered = false;
                    }
                }


                // A preview exists only if the drop happened over a connection area; committing it
                // adds the dragged part to the plant for good.
                if (!RuntimeServices.EqualityOperator(plantDefinitionWithTemporaryExtensions, null))
                {
                    plantDefinition = plantDefinitionWithTemporaryExtensions;
                    plantDefinitionWithTemporaryExtensions = null;

                    // Only a dropped ovule triggers the fruit-growing animation.
                    if (RuntimeServices.EqualityOperator(bodyPartOrBranchCurrentlyDragged.GetType(), typeof(OvuleDefinition)))  view.AnimateLastAddedFruitGrowing(); 
                    
                    // Turns the body part colliders back on; they were turned off when the preview
                    // was built.
                    if (view.plant != null)  view.SetActivityForBodyPartColliders(true);
                }
            

                view.DestroyDraggedBranchOrBodyPart();
                // Clearing the dragged part ends the drag, so the next mouse movement does not
                // look for connection areas.
                bodyPartOrBranchCurrentlyDragged = null;
            
                if (view.plant != null) // on the last drop on level 1 (everything cleaned) error (view.UpdateConnectionAreas(); below view.DestroyDraggedBranchOrBodyPart(); above to fix bug
                {
                    view.UpdateConnectionAreas();	
	                CreateBranchStepHandles();
                }

                UpdateProblemTextClarification();
                // The ovule tutorial condition is met once the committed plant is expected to
                // produce a fruit.
                if (plantStatsCalculator.expectedAmountOfFruits > 0 && metTutorialCondition != null) metTutorialCondition.Call(new object[]{"ovule"});
            }
        });

        // The right and middle buttons both rotate the camera while held.
        userInputController.rightButtonDownDetected = ToCallable(delegate (Vector3 position) { StartRotatingCamera(); });
        userInputController.rightButtonUpDetected = ToCallable(delegate (Vector3 position) { StopRotatingCamera(); });
    

        userInputController.middleButtonDownDetected = ToCallable(delegate (Vector3 position) { StartRotatingCamera(); });
        userInputController.middleButtonUpDetected = ToCallable(delegate (Vector3 position) { StopRotatingCamera(); });
    }
    
    virtual public void BindAllKeyActions()
    {
        // Number keys swap in fixed plants: 0 builds the UseCheaterPlant plant, 1 loads a fixed
        // minified description, and 2 encodes the current plant, logs it and loads it back.
        userInputController.numberKeyDownDetected = ToCallable(delegate (KeyCode numberKey)
        {   
            switch (numberKey)
            {
                case (KeyCode.Alpha0): UseCheaterPlant();
                    break;

                case (KeyCode.Alpha1): UseMinifiedDescriptionAsPlant("0,5,3s3,0,0,1.6nnnns3,-0.08557165,0.7742894,1.28bp2,0,0,1nnnnp2,2,0,0.7nnnnp2,1,0,0.5nnnnqnnns3,-0.2718993,-0.03910029,1.024nnnn");
                    break;

                // Encoding and then decoding replaces the plant with exactly what the minified
                // format keeps.
                case (KeyCode.Alpha2): string minifiedDescription = ShowMinifiedDescription(); 
                                      UseMinifiedDescriptionAsPlant(minifiedDescription);
                    break;

            }
        });
    
        userInputController.numberKeyUpDetected = ToCallable(delegate (KeyCode number)
        {
        });

        userInputController.equalsKeyDownDetected = ToCallable(delegate()
        {
            // The equals and minus keys zoom by a fixed step of 0.1 in either direction and move
            // the joint dots to match.
            view.MoveCameraFromOrTowardsCenter(0.1f);
            UpdateJointDotPositions();
        });

        userInputController.minusKeyDownDetected = ToCallable(delegate()
        {
            view.MoveCameraFromOrTowardsCenter(-0.1f);
            UpdateJointDotPositions();
        });

        userInputController.equalsKeyUpDetected = ToCallable(delegate()
        {
        });

        userInputController.minusKeyUpDetected = ToCallable(delegate()
        {
        });

        userInputController.letterKeyDownDetected = ToCallable(delegate (string letter)
        {
            // Only the letter e is handled; every other letter is ignored.
            if (letter == "e") view.ExportPlant();
        });
    }

    /// <summary>
    /// Hover handlers set hoveredMiscButton, which the left-press handler compares with each known
    /// button. Each group highlights a different target: the button's own image, the first child
    /// image, or the first child image plus the second child text.
    /// </summary>
    virtual public void BindAllUIButtonActions()
    {
        // generic hovering over button    
        foreach
            (
           HoverToDelegate button in new HoverToDelegate[] 
                {
                    uiView.readyButton
                }
            )
        {
            // Buttons missing from the view are skipped, so they never get hover handlers.
            if (button != null)
            {
                button.cursorEntered = ToCallable(delegate (object sender)
                {
                    hoveredMiscButton = sender as HoverToDelegate;
                    UITools.AddDarkHoverEffect(hoveredMiscButton.gameObject.GetComponent<Image>());
                });
    
                button.cursorLeft = ToCallable(delegate (object sender)
                {
                    UITools.RemoveDarkHoverEffect(hoveredMiscButton.gameObject.GetComponent<Image>());
                    hoveredMiscButton = null;
                });
            }
        }

        foreach
            (
           HoverToDelegate button in new HoverToDelegate[] 
                {
                    uiView.barkToggle.gameObject.GetComponent<HoverToDelegate>()
                }
            )
        {
            if (button != null)
            {
                button.cursorEntered = ToCallable(delegate (object sender)
                {
                    hoveredMiscButton = sender as HoverToDelegate;
                    UITools.AddMoreOpaqueHoverEffectToImage(hoveredMiscButton.gameObject.GetComponent<Image>());
                });
    
                button.cursorLeft = ToCallable(delegate (object sender)
                {
                    // The opaque hover effect is removed only when the image is not fully opaque.
                    if (hoveredMiscButton.gameObject.GetComponent<Image>().color.a != 1)
                        UITools.RemoveMoreOpaqueHoverEffectToImage(hoveredMiscButton.gameObject.GetComponent<Image>());
                    hoveredMiscButton = null;
                });
            }
        }

        foreach
        (
           HoverToDelegate button in new HoverToDelegate[] 
            {
                uiView.cancelButton, uiView.generalStatsTab, uiView.incomingResourcesTab, uiView.energyTab, uiView.environmentTab, uiView.edibilityTab
            }
            )
        {
            if (button != null)
            {
                button.cursorEntered = ToCallable(delegate (object sender)
                {
                    hoveredMiscButton = sender as HoverToDelegate;
                    // For the cancel button and the stats tabs, the highlight goes on the first
                    // child's image rather than on the button itself.
                    UITools.AddMoreOpaqueHoverEffectToImage(hoveredMiscButton.gameObject.transform.GetChild(0).GetComponent<Image>());
                });
    
                button.cursorLeft = ToCallable(delegate (object sender)
                {
                    if (hoveredMiscButton.gameObject.transform.GetChild(0).GetComponent<Image>().color.a != 1)
                        UITools.RemoveMoreOpaqueHoverEffectToImage(hoveredMiscButton.gameObject.transform.GetChild(0).GetComponent<Image>());
                    hoveredMiscButton = null;
                });
            }
        }

        foreach
            (
           HoverToDelegate button in new HoverToDelegate[] 
                {
                    mainObjectiveView.letsGoButton
                }
            )
        {
            // The lets-go button gets its highlight on both the image of child 0 and the text of
            // child 1.
            button.cursorEntered = ToCallable(delegate (object sender)
            {
                hoveredMiscButton = sender as HoverToDelegate;
                UITools.AddMoreOpaqueHoverEffectToImage(hoveredMiscButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Image>());
                UITools.AddMoreOpaqueHoverEffectToText(hoveredMiscButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>());    
            });

            button.cursorLeft = ToCallable(delegate(object sender)
            {
                // Its click handler clears hoveredMiscButton while the cursor is still on the
                // button, so the leave handler has to check for null.
                if (hoveredMiscButton != null)
                {
                    UITools.RemoveMoreOpaqueHoverEffectToImage(hoveredMiscButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Image>());
                    UITools.RemoveMoreOpaqueHoverEffectToText(hoveredMiscButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>());
                    hoveredMiscButton = null;
                }
            });
        }

        // The ordered tab buttons are bound by a method inherited from the base class.
        BindAllOrderedTabButtonActions();


        // A mode button only shows the hovered or normal look when it is not the selected one.
        // indexOfHoveredModeButton is read on left press, and -1 means none.
        uiView.modeButtons[0].cursorEntered = ToCallable(delegate (object sender) 
        {
            if (indexOfSelectedModeButton != 0) uiView.SetModeButtonState(0, ButtonState.Hovered);
            indexOfHoveredModeButton = 0;
        });

        uiView.modeButtons[1].cursorEntered = ToCallable(delegate (object sender) 
        {
            if (indexOfSelectedModeButton != 1) uiView.SetModeButtonState(1, ButtonState.Hovered);
            indexOfHoveredModeButton = 1;
        });

        uiView.modeButtons[0].cursorLeft = ToCallable(delegate (object sender) 
        {
            if (indexOfSelectedModeButton != 0) uiView.SetModeButtonState(0, ButtonState.Normal);
            indexOfHoveredModeButton = -1;
        });

        uiView.modeButtons[1].cursorLeft = ToCallable(delegate (object sender)
        {
            if (indexOfSelectedModeButton != 1) uiView.SetModeButtonState(1, ButtonState.Normal);
            indexOfHoveredModeButton = -1;
        });
    }

    // Plant management and updates
    virtual public void UpdatePlant()
    {
        // Always draws the committed plant. The stats and species calls use the preview when one
        // is set, so callers that want the committed plant's stats clear the preview first.
        view.ShowPlantForPlantDefinition(plantDefinition);            
        UpdateStatsForPlantDefinition();
        UpdateSpeciesForPlantDefinition();
    }

    virtual public void ChangePlantEditorViewMode(PlantEditorViewMode newMode)
    {
        view.SetMode(newMode);
    }

    virtual public void UpdateUnlockedFunctionality()
    {
        // The complex tabs are hidden unless they are unlocked or sandbox mode is on; this call
        // never shows them again.
        if (!complexBodyPartsAreUnlocked && !sandBoxModus) uiView.HideComplexBodyPartTabs();

        view.SetSculptingToolsAvailability(sculptingToolsAreUnlocked, environmentToolsEnabled);

        // The resources tabs become usable together with the sculpting tools.
        uiView.resourcesTabsEnabled = sculptingToolsAreUnlocked;

        uiView.SetStatsTabButtonActivity(true);
        uiView.SetBarkToggleActivity(edibilityFeaturesEnabled);
    }

    virtual public void UnlockBodyParts()
    {
        bodyPartsAreUnlocked = true;
        // Shows the body part tabs using the current complex and sexual-organ flags, then calls
        // HideComplexBodyPartTabs.
        uiView.SetBodyPartTabsVisibility(true, complexBodyPartsAreUnlocked, sexualPlantOrgansEnabled);
        uiView.HideComplexBodyPartTabs();
    }

    virtual public void UnlockComplexBodyParts()
    {
        // Sets the flag and shows every tab, including the complex ones.
        complexBodyPartsAreUnlocked = true;
        uiView.SetBodyPartTabsVisibility(true, true, sexualPlantOrgansEnabled);
    }

    virtual public void StartRotatingCamera()
    {
        rotatingCamera = true;
        // Stores the cursor position so that the first rotation step is measured from the point
        // where the button was pressed.
        lastCursorPositionWhenRotating = userInputController.GetCursorPosition();
    }
  
    virtual public void StopRotatingCamera()
    {
        rotatingCamera = false;
    }

    virtual public void SetPlantEditorDetailModus(PlantEditorDetailModus modus, object initiator)
    {
            // For Leaf, initiator must be the hovered BodyPartShapeButtonController, and its
            // shapeDefinition must be a LeafDefinition; the other panels ignore it.
            switch (modus)
            {
                case PlantEditorDetailModus.General:    
                    uiView.ShowGeneralStats();
                    break;

                case PlantEditorDetailModus.Leaf:
                
                    BodyPartShapeButtonController leafController = initiator as BodyPartShapeButtonController;
    
                    LeafDefinition leaf = leafController.shapeDefinition as LeafDefinition;   
                    uiView.ShowLeafStats(leaf.sunLightCaught, leaf.waterLoss, leaf.windResistance, leaf.minimumTemperature, leaf.maximumTemperature, leafController.parentName, leafController.childrenNames);
                    break;

                case PlantEditorDetailModus.IncomingResources:
                    uiView.ShowIncomingResourcesStats();
                    break;

                case PlantEditorDetailModus.Energy:
                    uiView.ShowEnergyStats();
                    break;

                case PlantEditorDetailModus.Environment:
                    uiView.ShowEnvironmentStats();
                    break;

                case PlantEditorDetailModus.Edibility:
                    uiView.ShowEdibilityStats();
                    break;            
            }

            // Leaf is temporary: the panel before it is remembered, not Leaf itself. After showing
            // Energy and hovering several leaf buttons, moving off a leaf still returns to Energy.
            if (plantEditorDetailModus != PlantEditorDetailModus.Leaf) previousPlantEditorDetailModus = plantEditorDetailModus;
            plantEditorDetailModus = modus;   
    }

    virtual public void StartedHoveringShapeCallBack(Type t, object initiator)
    {
        // Only leaf shapes react to hovering; hovering other shape types leaves the panel
        // unchanged.
        if (RuntimeServices.EqualityOperator(t, typeof(LeafDefinition))) SetPlantEditorDetailModus(PlantEditorDetailModus.Leaf, initiator);
    }

    virtual public void StoppedHoveringShapeCallback(Type t, object initiator)
    {
        if (RuntimeServices.EqualityOperator(t, typeof(LeafDefinition))) BackToPreviousPlantEditorDetailModus();
    }

    virtual public void BackToPreviousPlantEditorDetailModus()
    {
        SetPlantEditorDetailModus(previousPlantEditorDetailModus, null);
    }

    
    /// <summary>
    /// Appends a stem part of height 3 with the given displacement and 0.8 times the last part's
    /// diameter, so 1.28 becomes 1.024. The stem must not be empty. If parts were removed earlier
    /// in this drag, the newest one gives its children to the new part.
    /// </summary>
    virtual public void AddStemPartToPlantDefinition(float xDisplacement, float yDisplacement)
    {
        // The stem is copied into a UnityScript Array to push onto it, then turned back into a
        // typed array and assigned.
        Array stemBranchParts = new Array(plantDefinition.stem);
        BranchPartDefinition lastStemPart = stemBranchParts[stemBranchParts.length - 1] as BranchPartDefinition;

        BranchPartDefinition tempNewBranchPart = new BranchPartDefinition(3, new Vector2(xDisplacement, yDisplacement), lastStemPart.diameter * 0.8f);

        // retrieve item from history
        if (removedStemParts.Count > 0 )
        {
            int indexLastRemovedStemPart = removedStemParts.Count - 1;

            BranchPartDefinition tempRemovedStemPart = removedStemParts[indexLastRemovedStemPart] as BranchPartDefinition;

            // Only the children are taken back; the height, displacement and diameter are those of
            // the new part.
            tempNewBranchPart.children = tempRemovedStemPart.children;

            removedStemParts.RemoveAt(indexLastRemovedStemPart);
        }

        stemBranchParts.Push(tempNewBranchPart);
        plantDefinition.stem = stemBranchParts.ToBuiltin(typeof(BranchPartDefinition)) as BranchPartDefinition[];
    }

    /// <summary>
    /// Pops the top stem part and pushes it onto removedStemParts so that re-growing during the
    /// same drag can give back its children. The stem must not be empty.
    /// </summary>
    virtual public void RemoveStemPartFromPlantDefinition()
    {
        Array stemBranchParts = new Array(plantDefinition.stem);            
        int  index = stemBranchParts.Count - 1; // plant length is stem length + 1 (ovule)

        removedStemParts.Push(stemBranchParts[index]); // save the part to shift it back later, if relevant

        stemBranchParts.RemoveAt(index); 
        plantDefinition.stem = stemBranchParts.ToBuiltin(typeof(BranchPartDefinition)) as BranchPartDefinition[];
    }

    virtual public PlantDefinition GenerateStarterPlant()
    {
        // Builds the default plant: a straight first part (height 3, diameter 1.6), then randomly
        // tilted parts whose diameter is 0.8 times the previous one, root depth 5, coverage 3, and
        // a fruit of two parts with scales 2 and 1.
        int firstNumberOfBranchParts = 2;
        float firstDiameter = 1.6f;
        float diameterProportion = 0.8f;

        int rootDepth = 5;
        int rootCoverage = 3;

        int defaultHeight = 3;
        int numberOfBodyParts = 2;
        float[] lineageOfPartScales = new float[] { 2f , 1f};
        float firstScale = 1.6f;

        // First stem part
        BranchPartDefinition firstStemPart = new BranchPartDefinition(defaultHeight, new Vector2(0,0), firstDiameter);
        BranchPartDefinition newStemPart = null;


        // Initialize plant definition
        PlantDefinition tempPlantDefinition = new PlantDefinition(firstNumberOfBranchParts);
        Array tempStem = new Array();
        tempStem.Push(firstStemPart);
        
        // Extra stem parts
        for (int i = 0; i < (currentPlantLength - 1); i++)
        {
            // The float overload of Random.Range draws each axis separately from the range minus
            // maximumDisplacementStarterPlant to plus maximumDisplacementStarterPlant.
            newStemPart = new BranchPartDefinition(defaultHeight, new Vector2(UnityEngine.Random.Range(-maximumDisplacementStarterPlant, maximumDisplacementStarterPlant), UnityEngine.Random.Range(-maximumDisplacementStarterPlant, maximumDisplacementStarterPlant)), (firstScale * diameterProportion));
            firstScale = newStemPart.diameter;

            tempStem.Push(newStemPart);
        }
        tempPlantDefinition.stem = tempStem.ToBuiltin(typeof(BranchPartDefinition)) as BranchPartDefinition[];

        
        tempPlantDefinition.rootDepth = rootDepth;
        tempPlantDefinition.rootCoverage = rootCoverage;

        // Fruit
        FruitDefinition newFruit = new FruitDefinition(numberOfBodyParts);
        newFruit.parts = new ReleasablePartDefinition[]{new ReleasablePartDefinition(lineageOfPartScales[0]), new ReleasablePartDefinition(lineageOfPartScales[1])};
        tempPlantDefinition.fruit = newFruit;

        return tempPlantDefinition;

    }

    virtual public void ResizeStemPartWithIndex(float diameterDelta, int index)
    {
        // Changes the stem part object in place, so the new diameter is part of plantDefinition
        // without assigning the array again.
        BranchPartDefinition tempStemPart = plantDefinition.stem[index];
            
        // Adds the change, then clamps to the min and max range; a diameter of 1.0 plus 0.5 with a
        // maximum of 1.2 ends as 1.2.
        tempStemPart.diameter = tempStemPart.diameter + diameterDelta;
        if (tempStemPart.diameter < minimumStemPartDiameter) tempStemPart.diameter = minimumStemPartDiameter;
        else if (tempStemPart.diameter > maximumStemPartDiameter) tempStemPart.diameter = maximumStemPartDiameter;

        UpdatePlant();
        // Joint dot sizes are refreshed after the redraw, because only the resized part changed.
        UpdateJointDotSizes();
    }

    // Handle creation
    virtual public void CreatePlantLengthStepHandle()
    {
        // The length handle faces up, and its step range is
        // minimumPlantLength..maximumPlantLength, starting at currentPlantLength.
        plantLengthStepHandleController = new StepHandleController();
        plantLengthStepHandleController.InitializeView(view.CreatePlantLengthStepHandleView());
        plantLengthStepHandleController.view.normal = Vector3.up;
        plantLengthStepHandleController.minimumStepIndex = minimumPlantLength;
        plantLengthStepHandleController.currentStepIndex = currentPlantLength;
        plantLengthStepHandleController.maximumStepIndex = maximumPlantLength;

        // ownIndex is not used, since there is only one length handle.
        plantLengthStepHandleController.processCursorPosition = ToCallable(delegate(Vector3 cursorPosition, int ownIndex)
        {
            Vector3 distanceBetweenCurrentHandlePositionAndCursorPosition = view.CalculateDistanceBetweenCurrentHandlePositionAndCursorPosition(plantLengthStepHandleController.view, cursorPosition);
    
            int differenceToPreviousStepIndex = UpdateStepIndexAndReturnDifferenceToPreviousStepIndex(cursorPosition, plantLengthStepHandleController);
        
            // A negative difference grows the stem by that many parts and a positive one shrinks
            // it; a difference of -2 appends two parts, both with the same displacement.
            if (differenceToPreviousStepIndex < 0)
            {
                for (int i = 0; i < -differenceToPreviousStepIndex; i++)
                {
                    // The cursor's x and z offsets from the handle become the new part's
                    // displacement, with a base of 0.
                    float xDisplacement = CalculateDisplacementFromDistanceToCursor(distanceBetweenCurrentHandlePositionAndCursorPosition.x, 0);
                    float yDisplacement = CalculateDisplacementFromDistanceToCursor(distanceBetweenCurrentHandlePositionAndCursorPosition.z, 0);

                    AddStemPartToPlantDefinition(xDisplacement, yDisplacement);

                    soundEffectController.ExtendBody();
                }
            }
            else if (differenceToPreviousStepIndex > 0)
            {
                for (int i = 0; i < differenceToPreviousStepIndex; i++)
                {
                    RemoveStemPartFromPlantDefinition();

                    soundEffectController.ExtendBody();
                }
            }

            // Rebuilds only when the step changed: the handle moves above the new top, joint dots
            // are made for the new stem count, and branch handles are recreated from the redrawn
            // plant.
            if (differenceToPreviousStepIndex != 0)
            {
                UpdatePlant();
                view.MovePlantLengthStepHandleViewAbovePlant();
                GenerateJointDotControllers();
                CreateBranchStepHandles();
            }
        });
    }

    virtual public void CreateBranchStepHandles()
    {
        // The old handle objects are destroyed before new views are made, so no stale handle
        // objects are left in the scene.
        foreach (StepHandleController stepHandleController in branchStepHandleControllers) GameObject.Destroy(stepHandleController.view.gameObject);

        StepHandleView[] newStepHandleViews = view.CreateBranchStepHandleViews();
        branchStepHandleControllers = new StepHandleController[newStepHandleViews.Length];

        
        StepHandleController newStepHandleController = null;
        int branchIndex = 0;
        PlantLocation branchLocation = null;
        BranchDefinition branch = null;
    
        foreach (StepHandleView stepHandleView in newStepHandleViews)
        {  
            newStepHandleController = new StepHandleController(); 
            newStepHandleController.InitializeView(stepHandleView);
            
            // The i-th handle view is paired with the i-th branch location from the mesh builder,
            // so both lists must have the same order and count.
            branchLocation = view.plantObjectBuilder.plantMeshBuilder.branchLocations[branchIndex] as PlantLocation;
            branch = plantDefinition.GetChildOnLocation(branchLocation) as BranchDefinition;
      
            // The handle starts at its branch's current part count.
            newStepHandleController.currentStepIndex = branch.parts.Count;
      
            // ownIndex is the handle's slot in branchStepHandleControllers, found in Update. The
            // branch location is read again on each call because the plant may have been redrawn
            // since the handle was made.
            newStepHandleController.processCursorPosition = ToCallable(delegate (Vector3 cursorPosition, int ownIndex)
            {
                StepHandleController stepHandleController = branchStepHandleControllers[ownIndex];

                Vector3 distanceBetweenCurrentHandlePositionAndCursorPosition = view.CalculateDistanceBetweenCurrentHandlePositionAndCursorPosition(stepHandleController.view, cursorPosition);
    
                int differenceToPreviousStepIndex = UpdateStepIndexAndReturnDifferenceToPreviousStepIndex(cursorPosition, stepHandleController);
                                
                PlantLocation currentBranchLocation = view.plantObjectBuilder.plantMeshBuilder.branchLocations[ownIndex] as PlantLocation;
                // The cursor's vertical (y) offset becomes the x displacement of any new parts;
                // the second component is 0.
                float branchPartDisplecement = CalculateDisplacementFromDistanceToCursor(distanceBetweenCurrentHandlePositionAndCursorPosition.y, 0);

                AdjustPartsForBranchOnLocation(differenceToPreviousStepIndex, currentBranchLocation, new Vector2(branchPartDisplecement, 0));

                // The handle is moved to the branch end on every call, even when no part was added
                // or removed.
                view.MoveBranchHandleViewWithIndexToTheEndOfBranch(stepHandleController.view as StepHandleView, ownIndex);  

                if (differenceToPreviousStepIndex != 0)
                {                  
                    soundEffectController.ExtendBody();
                }
            });

            branchStepHandleControllers[branchIndex] = newStepHandleController;
            branchIndex += 1;
        }
    }
    
    /// <summary>
    /// View 0 is the side (coverage) handle and view 1 is the bottom (depth) handle. Both start at
    /// currentRootStep within minimumRootStep..maximumRootStep.
    /// </summary>
    virtual public void CreateRootStepHandles()
    {
        // both view componennts and controllers
        StepHandleView[] rootStepHandleViews = view.CreateRootStepHandleViews();

        sideRootStepHandleController = new StepHandleController();
        bottomRootStepHandleController = new StepHandleController();

        sideRootStepHandleController.InitializeView(rootStepHandleViews[0]);
        sideRootStepHandleController.currentStepIndex = currentRootStep;
        sideRootStepHandleController.minimumStepIndex = minimumRootStep;
        sideRootStepHandleController.maximumStepIndex = maximumRootStep;

        // define interactions and connections
        sideRootStepHandleController.processCursorPosition = ToCallable(delegate(Vector3 cursorPosition, int ownIndex)
        {
            int differenceToPreviousStepIndex = UpdateStepIndexAndReturnDifferenceToPreviousStepIndex(cursorPosition, sideRootStepHandleController);
    
            // The step difference is subtracted, so moving to a lower step raises coverage;
            // rootCoverage 3 with a difference of -2 becomes 5.
            plantDefinition.rootCoverage = plantDefinition.rootCoverage - differenceToPreviousStepIndex;

            if (differenceToPreviousStepIndex != 0)
            {
                UpdatePlant();
                GenerateJointDotControllers();
                // Both root handle views are repositioned together after any change to either root
                // value.
                view.MoveRootHandleViewsToTheCorrectLocation(sideRootStepHandleController.view as StepHandleView, bottomRootStepHandleController.view as StepHandleView);
            }

            if (differenceToPreviousStepIndex != 0) soundEffectController.ExtendRoot();
        });

        bottomRootStepHandleController.InitializeView(rootStepHandleViews[1]);
        bottomRootStepHandleController.currentStepIndex = currentRootStep;
        bottomRootStepHandleController.minimumStepIndex = minimumRootStep;
        bottomRootStepHandleController.maximumStepIndex = maximumRootStep;

        // define interactions and connections
        bottomRootStepHandleController.processCursorPosition = ToCallable(delegate(Vector3 cursorPosition, int ownIndex)
        {
            int differenceToPreviousStepIndex = UpdateStepIndexAndReturnDifferenceToPreviousStepIndex(cursorPosition, bottomRootStepHandleController);
    
            // Same sign rule as coverage: rootDepth 5 with a difference of +1 becomes 4.
            plantDefinition.rootDepth = plantDefinition.rootDepth - differenceToPreviousStepIndex;

            if (differenceToPreviousStepIndex != 0)
            {                
                UpdatePlant();
                GenerateJointDotControllers();
                view.MoveRootHandleViewsToTheCorrectLocation(sideRootStepHandleController.view as StepHandleView, bottomRootStepHandleController.view as StepHandleView);

                soundEffectController.ExtendRoot();
            }

        });
    }

    /// <summary>
    /// Replaces every joint dot with one per stem part, each with the 1-based index i for stem[i -
    /// 1]. Dragging a dot rewrites that part's displacement; scrolling on it resizes that part.
    /// </summary>
    virtual public void GenerateJointDotControllers()
    {    
        // Destroy old ones
        foreach (JointDotController jointDotController in jointDotControllers) GameObject.Destroy(jointDotController.view.gameObject);
        jointDotControllers = new Array();
    
        JointDotController newJointDotController = null;
        JointDotView newJointDotView = null;


        int stemDotIndex = 0;
        foreach (BranchPartDefinition branchPartDefinition in plantDefinition.stem)
        {    
            stemDotIndex += 1;
            newJointDotController = new JointDotController(stemDotIndex);
            newJointDotView = view.CreateJointDotViewForIndex(stemDotIndex);
            newJointDotController.InitializeView(newJointDotView as HandleView);
            
            newJointDotController.processCursorPosition = ToCallable(delegate (Vector3 cursorPosition, int ownIndex)
            {
                // Works from the handle actually being dragged and returns when that handle is not
                // a joint dot.
                JointDotController currentlyDraggedJointDotController = handleCurrentlyBeingDragged as JointDotController;
                if (RuntimeServices.EqualityOperator(currentlyDraggedJointDotController, null)) return;
        
                Vector3 distanceBetweenJointPositionAndCursorPosition = view.CalculateDistanceBetweenJointPositionAndCursorPosition(currentlyDraggedJointDotController.index, cursorPosition);
        
                BranchPartDefinition tempStemPart = plantDefinition.stem[ownIndex - 1];
        
                // The cursor's x and z offsets from the joint become the part's x and y
                // displacement, measured against the displacement saved when the drag began.
                float xDisplacement = CalculateDisplacementFromDistanceToCursor(distanceBetweenJointPositionAndCursorPosition.x, displacementWhenMostRecentJointDotDragStarted.x);
                float yDisplacement = CalculateDisplacementFromDistanceToCursor(distanceBetweenJointPositionAndCursorPosition.z, displacementWhenMostRecentJointDotDragStarted.y);

                tempStemPart.displacement = new Vector2( xDisplacement, yDisplacement);

                UpdatePlant();

                // After the redraw, the joint dots, the length handle and every branch handle are
                // moved to their new spots on the plant.
                UpdateJointDotPositions();
                view.MovePlantLengthStepHandleViewAbovePlant();
                                
                // Counts slots in branchStepHandleControllers, which match the order of the mesh
                // builder's branchLocations.
                int branchHandleIndex = 0;
                foreach (StepHandleController stepHandleController in branchStepHandleControllers)
                {
                    view.MoveBranchHandleViewWithIndexToTheEndOfBranch(stepHandleController.view as StepHandleView, branchHandleIndex);
                    branchHandleIndex += 1;
                }

            });

            newJointDotController.processScrollMovement = ToCallable(delegate (float amountOfMovement, int ownIndex)
            {
                // Turns the 1-based dot index into the stem array index.
                ResizeStemPartWithIndex(amountOfMovement, ownIndex - 1);
            });

            jointDotControllers.Push(newJointDotController);
        }    

        // Places the new dots on the current plant at once.
        UpdateJointDotPositions();
    }

    // Joint dot logic
    override public void UpdateJointDotPositions()
    {
        // Skipped while the main objective view is active; clicking its lets-go button refreshes
        // the positions afterward.
        if (mainObjectiveView == null || !mainObjectiveView.active)
        {
            int jointDotControllerCounter = 0;
            foreach (JointDotController jointDotController in jointDotControllers)
            {
                view.UpdateJointDotPosition(jointDotController.view as JointDotView, jointDotController.index);

                // The counter is a 0-based list position, not the dot's 1-based index.
                if (attentionGetterOnJointDot && jointDotControllerCounter == indexOfJointDotThatCurrentlyHasMessage)
                {
                    uiView.UpdateAttentionGetterAndTutorialMessagePosition(jointDotController.view.gameObject.transform.position);
                }

                jointDotControllerCounter++;
            }
        }
    }
    
    override public void UpdateJointDotSizes() 
    {
        // Uses the same objective-view guard as the position update.
        if (mainObjectiveView == null || !mainObjectiveView.active)
        {
            foreach (JointDotController jointDotController in jointDotControllers)
            {
                view.UpdateJointDotSize(jointDotController.view as JointDotView, jointDotController.index);
            }
        }
    }
    
    override public void UpdateJointDotOpacitiesForCursorPosition(Vector3 cursorPosition)
    {
        if (mainObjectiveView == null || !mainObjectiveView.active)
        {
            foreach (JointDotController jointDotController in jointDotControllers)
            {    
                view.UpdateJointDotOpacityForCursorPosition(jointDotController.view as JointDotView, cursorPosition);
            }
        }
    }

    /// <summary>
    /// Order: length handle, side root, bottom root, branch handles, joint dots. The left-press
    /// handler starts dragging the first hovered one in this order. Entries are null for handles
    /// that have not been created yet.
    /// </summary>
    virtual public HandleController[] CollectAllHandleControllers()
    {
        Array tempHandleControllers = new Array();
    
        tempHandleControllers.Push(plantLengthStepHandleController);
    
        tempHandleControllers.Push(sideRootStepHandleController);
        tempHandleControllers.Push(bottomRootStepHandleController);
    
        foreach (StepHandleController stepHandleController in branchStepHandleControllers) tempHandleControllers.Push(stepHandleController);
        foreach (JointDotController jointDotController in jointDotControllers) tempHandleControllers.Push(jointDotController);
    
        return tempHandleControllers.ToBuiltin(typeof(HandleController)) as HandleController[];
    }

    // Branches
    virtual public int FigureOutIndexForStepHandleController(StepHandleController stepHandleController)
    {
        // Linear search in branchStepHandleControllers. It returns 0 when the handle is not there,
        // as for the length and root handles, whose callbacks ignore the index.
        int counter = 0;
        foreach (StepHandleController otherStepHandleController in branchStepHandleControllers)
        {
            if (RuntimeServices.EqualityOperator(otherStepHandleController, stepHandleController)) return counter;
            counter += 1;
        }

        return 0;
    }

    virtual public void AdjustPartsForBranchOnLocation(int amount, PlantLocation location, Vector2 displacement)
    {
        // Same sign rule as the other step handles: a negative amount adds that many parts and a
        // positive amount removes that many.
        if (amount < 0)
        {
            for (int i = 0; i < -amount; i++) AddSinglePartToBranchOnLocation(location, displacement);
        }
        else if (amount > 0)
        {
            for (int i = 0; i < amount; i++) RemovePartFromBranchOnLocation(location);
        }

        // Redraws only when the part count changed.
        if (amount != 0) UpdatePlant();
    }

    virtual public void AddSinglePartToBranchOnLocation(PlantLocation location, Vector2 displacement)
    {
        float height = 0; // height is combination of branch length and diameter of vertical dimensions of randomized body part shape
        float diameter = 0;
        Vector2 partDisplacement = new Vector2();

        // The location must hold a BranchDefinition, because its parts are read without a type
        // check.
        BranchDefinition branch = plantDefinition.GetChildOnLocation(location) as BranchDefinition;

        // A new part copies the last part's height and scales its diameter by
        // newBranchPartDiameterProportion. An empty branch starts from height 2 and diameter 1, so
        // with a proportion of 0.8 its first part has diameter 0.8.
        if (branch.parts.Count > 0)
        {            
            BranchPartDefinition lastBranchPart = branch.parts[branch.parts.Count - 1] as BranchPartDefinition;

            height = lastBranchPart.height;
            diameter = lastBranchPart.diameter;
            partDisplacement = lastBranchPart.displacement;       
        }
        else
        {
            height = 2;
            diameter = 1;
            partDisplacement = new Vector2(0,0);        
        }

        // The displacement comes from the cursor argument, not from the last part.
        branch.parts.Add(new BranchPartDefinition(height, displacement, diameter * newBranchPartDiameterProportion));
    }

    virtual public void RemovePartFromBranchOnLocation(PlantLocation location)
    {
        // Removes the last part; the location must hold a branch with at least one part.
        BranchDefinition branch = plantDefinition.GetChildOnLocation(location) as BranchDefinition;
        branch.parts.RemoveAt(branch.parts.Count - 1);
    }

    // Body part tabs
    virtual public void PrepareBodyPartTabs()
    {
        // Tab classes: ovule, leaf and branch. One more slot is allocated, four in all, because
        // GenerateBodyPartTabs puts branch shapes in slot 3 and fills slot 2 with fixed branch
        // shapes.
        availableBodyParts = new Array(new Type[]{ typeof(OvuleDefinition), typeof(LeafDefinition), typeof(BranchDefinition) });

        bodyPartShapeButtonControllersPerTab = new Array[availableBodyParts.length + 1];
    }

    virtual public void GenerateBodyPartTabs()
    {
        // Maps class positions to tab slots: ovule to 0, leaf to 1, branch to 3. Slot 2 is filled
        // after the loop.
        int bodyPartTabIndex = 0;
        int actualBodyPartTabIndex = 0;

        string bodyPartClassName = null;
        string[] shapeNamesToCheck = null;

        foreach (Type bodyPartClass in availableBodyParts)
        {
            // body part tab index 1 and 2 both shows branches, skip ovule for the branch selection tabs 
            if (bodyPartTabIndex > 1) actualBodyPartTabIndex = bodyPartTabIndex + 1;
            else actualBodyPartTabIndex = bodyPartTabIndex;

            // Shape names are looked up by the body part class name.
            bodyPartClassName = OrganismObjectBuilder.GetNameForBodyPartClass(bodyPartClass);
            shapeNamesToCheck = GetShapeNamesForBodyPartClass(bodyPartClassName);
      
            CreateBodyPartShapeButtonControllersForTabOfClass(bodyPartClass, shapeNamesToCheck, actualBodyPartTabIndex);

            bodyPartTabIndex += 1;
        }
     
    
        // Make new body part tab for branched body parts

        // Only branch
        BranchDefinition tempBranch = new BranchDefinition();
        // Fixed part lists for three branch shapes. Each part's x displacement bends the branch,
        // and the diameters taper down from 1.
        tempBranch.parts = (new BranchPartDefinition[]{new BranchPartDefinition(2, new Vector2(0,0), 1), new BranchPartDefinition(2, new Vector2(2,0), 0.7f), new BranchPartDefinition(2, new Vector2(1,0), 0.5f)}).ToList();
      
        // Only branch pointing down
        BranchDefinition tempBranchDown = new BranchDefinition();
        tempBranchDown.parts = (new BranchPartDefinition[]{new BranchPartDefinition(2, new Vector2(0,0), 1), new BranchPartDefinition(2, new Vector2(-1,0), 0.7f), new BranchPartDefinition(2, new Vector2(-2,0), 0.6f)}).ToList();
    
        // S-branch
        BranchDefinition tempSBranch = new BranchDefinition();
        tempSBranch.parts = (new BranchPartDefinition[]{new BranchPartDefinition(2, new Vector2(0,0), 1), new BranchPartDefinition(2, new Vector2(3,0), 0.7f), new BranchPartDefinition(2, new Vector2(4,0), 0.6f), new BranchPartDefinition(2, new Vector2(0,0), 0.6f)}).ToList();
    
        // All branches 
        BodyPartShapeButtonController branchShapeButtonController = new BodyPartShapeButtonController("normalBranch", tempBranch, string.Empty, 0);
        // These fixed branch buttons are always unlocked, whatever the unlock state or sandbox
        // mode.
        branchShapeButtonController.unlocked = true;

        BodyPartShapeButtonController branchShapeDownButtonController = new BodyPartShapeButtonController("downBranch", tempBranchDown, string.Empty, 0);
        branchShapeDownButtonController.unlocked = true;

        BodyPartShapeButtonController sBranchShapeButtonController = new BodyPartShapeButtonController("sBranch", tempSBranch, string.Empty, 0);
        sBranchShapeButtonController.unlocked = true;

        // Tab 2 gets exactly these three buttons; SelectBodyPartTab pairs them with the base
        // class's shape objects by position.
        bodyPartShapeButtonControllersPerTab[2] = new Array(new object[]{branchShapeButtonController, branchShapeDownButtonController, sBranchShapeButtonController});  
    }

    /// <summary>
    /// Builds one button per shape name for a single tab. The first pass finds each shape's depth
    /// in its parent chain. The second pass makes definitions, decides unlock state, keeps
    /// parentless shapes in the tab list and maps the rest by name. The hierarchy and the child
    /// lists are then built from the leaf groups.
    /// </summary>
    virtual public void CreateBodyPartShapeButtonControllersForTabOfClass(Type bodyPartClass, string[] bodyPartShapeNames, int bodyPartIndex)
    {
        BodyPartDefinition currentBodyPartDefinition = null;
        string parentName = null;
        Hashtable mapOfBodyPartShapeNamesToShapeButtonControllers = null; // so the hierarchy can be made later in the method

        Hashtable groups = new Hashtable();
        BodyPartShapeButtonController currentBodyPartShapeButtonController = null;
        string rootNameWithoutParent = string.Empty;

        Array tempGroup = null;

        bodyPartShapeButtonControllersPerTab[bodyPartIndex] = new Array();

        mapOfBodyPartShapeNamesToShapeButtonControllers = new Hashtable();

        Hashtable mapOfBodyPartShapeNamesToIndicesInTree = new Hashtable();
        int indexOfParentName = 0;

        // for sorting the tree
        foreach (string bodyPartShapeName in bodyPartShapeNames)
        {
            indexOfParentName = 0;
            parentName = organismObjectFileImporter.ImportParentName(bodyPartShapeName);

            // Follows parents until the importer returns an empty string; a shape whose parent has
            // no parent gets depth 1.
            while (parentName != string.Empty)
            {
                indexOfParentName += 1;

                parentName = organismObjectFileImporter.ImportParentName(parentName);
            }

            mapOfBodyPartShapeNamesToIndicesInTree[bodyPartShapeName] = indexOfParentName;
        }
                  
           
        int shapeIndex = 0;


        foreach (string bodyPartShapeName in bodyPartShapeNames)
        {
            currentBodyPartDefinition = null;
            // Non-leaf shapes keep an empty parent name, so each of them ends up as a root in the
            // tab list.
            parentName = string.Empty;

            // Make body part definition
            if (RuntimeServices.EqualityOperator(bodyPartClass, typeof (LeafDefinition)))
            {
                    
                // Leaves get a running index among the names, their five stats, and a place in the
                // group for their parent name.
                currentBodyPartDefinition = new LeafDefinition(shapeIndex, bodyPartShapeName);
                AddStatsToLeaf(currentBodyPartDefinition);
                    
                parentName = organismObjectFileImporter.ImportParentName(bodyPartShapeName);
                    
                if (!groups.ContainsKey(parentName))
                {
                    groups[parentName] = new Array();
                }
    
                tempGroup = groups[parentName] as Array;
                tempGroup.Push(bodyPartShapeName);
            }
            else if (!RuntimeServices.EqualityOperator(bodyPartClass, typeof(BranchDefinition))) 
                currentBodyPartDefinition = System.Activator.CreateInstance(bodyPartClass, bodyPartShapeName) as BodyPartDefinition;



            // Make buttons for body part shapes
            currentBodyPartShapeButtonController = new BodyPartShapeButtonController(bodyPartShapeName, currentBodyPartDefinition, parentName, RuntimeServices.UnboxInt32(mapOfBodyPartShapeNamesToIndicesInTree[bodyPartShapeName]));

            // Unlock state is checked per shape unless all shapes are available or sandbox mode is
            // on.
            if (debugAllBodyPartShapesAvailable || sandBoxModus) currentBodyPartShapeButtonController.unlocked = true;
            else currentBodyPartShapeButtonController.unlocked = CheckWhetherShapeWithNameIsUnlocked(bodyPartShapeName, parentName);

            

            // With several roots, rootNameWithoutParent ends as the last root seen, and that is
            // where CreateBodyPartShapeButtonControllersAfterParent starts.
            if (parentName == string.Empty)
            {
                rootNameWithoutParent = bodyPartShapeName;

                bodyPartShapeButtonControllersPerTab[bodyPartIndex].Push(currentBodyPartShapeButtonController); // all body part shape button controller without parents (root nodes)
            }
            else // add to hashtable for making body part set for hierarchy
            {
                mapOfBodyPartShapeNamesToShapeButtonControllers[bodyPartShapeName] = currentBodyPartShapeButtonController;
            }

            shapeIndex += 1;
        }            

        CreateBodyPartShapeButtonControllersAfterParent(rootNameWithoutParent, groups, mapOfBodyPartShapeNamesToShapeButtonControllers, bodyPartIndex);
        AddChildrenToShapeButtons(groups, bodyPartIndex);
   
    }
                                                      
    virtual public void AddStatsToLeaf(BodyPartDefinition currentBodyPartDefinition)
    {
        // The argument must be a LeafDefinition; each stat is read from the importer by shape name
        // and stat key.
        LeafDefinition leafDefinition = currentBodyPartDefinition as LeafDefinition;

        leafDefinition.sunLightCaught = organismObjectFileImporter.ImportStatisticForBodyPartShape(leafDefinition.shapeName, "sunLightCaught");
        leafDefinition.minimumTemperature = organismObjectFileImporter.ImportStatisticForBodyPartShape(leafDefinition.shapeName, "minimumTemperature");
        leafDefinition.maximumTemperature = organismObjectFileImporter.ImportStatisticForBodyPartShape(leafDefinition.shapeName, "maximumTemperature");
        leafDefinition.windResistance = organismObjectFileImporter.ImportStatisticForBodyPartShape(leafDefinition.shapeName, "windResistance");
        leafDefinition.waterLoss = organismObjectFileImporter.ImportStatisticForBodyPartShape(leafDefinition.shapeName, "waterLoss");
    }

    virtual public void SelectBodyPartTab(int tabIndex, string bodyPartName)
    {
        // The base class creates the tab's shape objects. Each one is matched by position with a
        // button controller from this tab, so both lists must line up.
        GameObject[] bodyPartGameObjects = base.SelectBodyPartTab(tabIndex, bodyPartName, debugAllBodyPartShapesAvailable || sandBoxModus);
              
        Array tempBodyPartShapeButtonControllers = bodyPartShapeButtonControllersPerTab[tabIndex];

        // Selecting tab 1 reports the leaf tutorial condition and tab 2 reports the branch one.
        if (tabIndex == 1 && metTutorialCondition != null) metTutorialCondition.Call(new object[]{"leaf"});
        else if (tabIndex == 2 && metTutorialCondition != null) metTutorialCondition.Call(new object[]{"branch"});

        int i = 0;
        BodyPartShapeButtonController bodyPartShapeButtonController = null;

        foreach (GameObject bodyPartGameObject in bodyPartGameObjects)
        {
            bodyPartShapeButtonController = tempBodyPartShapeButtonControllers[i] as BodyPartShapeButtonController;

            // Each button gets hover callbacks that switch to the Leaf panel and back to the
            // previous one for leaf shapes.
            bodyPartShapeButtonController.UpdateView(bodyPartGameObject, ToCallable<Type, object>(StartedHoveringShapeCallBack), ToCallable<Type, object>(StoppedHoveringShapeCallback));

            i += 1;
        }
    }
    
    // Stats
    virtual public void UpdateStatsForPlantDefinition()
    {
        // Calculates stats for the preview when one exists, else for the committed plant.
        if (!RuntimeServices.EqualityOperator(plantDefinitionWithTemporaryExtensions, null)) plantStatsCalculator.Calculate(plantDefinitionWithTemporaryExtensions);
        else plantStatsCalculator.Calculate(plantDefinition);
    
        if (uiView != null)
        {
            // The fruit energy is shown divided by maximumAge, the bark value is passed negated,
            // and root depth is shown as a relative value between 0 and 1.
            uiView.UpdateStatistics(plantStatsCalculator.energyCreatedPerDay, plantStatsCalculator.energyUsedPerDay, plantStatsCalculator.energyProfitPerDay, 
                        plantStatsCalculator.energyNeededForFruitProduction / plantStatsCalculator.maximumAge, 
                        plantStatsCalculator.expectedAmountOfFruits, 
                        plantStatsCalculator.sunLightCollectedByStem, 
                        plantStatsCalculator.sunLightCollectedByLeaves, 
                        plantStatsCalculator.waterCollectedPerDay, 
                        plantStatsCalculator.sunLightUsedPerDay,
                        plantStatsCalculator.sunLightNotUsedPerDay, 
                        plantStatsCalculator.waterUsedPerDay,
                        plantStatsCalculator.waterNotUsedPerDay,
                        plantStatsCalculator.minimumTemperatureThisPlantCanHandle, plantStatsCalculator.maximumTemperatureThisPlantCanHandle, plantStatsCalculator.maximumWindStrengthThisPlantCanHandle, plantStatsCalculator.minimumSoftnessThisPlantRequires,
                        GetRelativeRootDepth(),
                        !plantStatsCalculator.bark, plantStatsCalculator.lowestEdibleBodyPart);

            // The problem found for this plant decides whether the problem text or the ready
            // button is shown.
            OrganismProblem lastProblemDetected = OrganismProblemDetection.DetectProblemInPlant(plantStatsCalculator, true);
            uiView.ShowProblemOrReadyButton(lastProblemDetected);
        }
    }
    
    virtual public string UpdateSpeciesForPlantDefinition()
    {
        PlantDefinition plantDefinitionToUse = null;
        // Uses the preview when there is one, like the stats.
        if (!RuntimeServices.EqualityOperator(plantDefinitionWithTemporaryExtensions, null)) plantDefinitionToUse = plantDefinitionWithTemporaryExtensions;
        else plantDefinitionToUse = plantDefinition;

        string speciesToReturn = null;
        float highestSimilarity = (0);

        PlantComparator plantComparator = new PlantComparator();

        
        float similarity;
    
        foreach (SpeciesDefinition speciesDefinition in existingPlantSpecies)
        {
            similarity = plantComparator.Compare(plantDefinitionToUse, speciesDefinition.exampleOrganism as PlantDefinition);

            // A species counts only above minimumSimilarityToBelongToSpecies and above the best
            // score so far, which starts at 0. Ties keep the first species found. With scores 0.6,
            // 0.9, 0.9 and a threshold of 0.7, the second species is picked; with no score above
            // the threshold the result is null.
            if (similarity > minimumSimilarityToBelongToSpecies && similarity > highestSimilarity)
            {
                highestSimilarity = similarity;
                speciesToReturn = speciesDefinition.name;
            }
        }
                                
        if (uiView != null) uiView.UpdateSpeciesName(speciesToReturn);
    
        return speciesToReturn;
    }

#region CheapToolUsageMethods

    virtual public void ChangePlantBeingEdited(PlantDefinition newPlantDefinition, PlantDefinition originalPlantBeingEdited) // alternative to InitializePlantEdictorController, done from the caller
    {
        // Initialization runs first, so the views, handles and tabs exist before the plant is
        // replaced.
        if (!initialized) InitializePlantEdictorController();
        
        plantDefinition = newPlantDefinition;
        plantDefinition.cachedMinifiedDescription = null;
        UpdatePlant();

        view.MovePlantLengthStepHandleViewAbovePlant();               
        GenerateJointDotControllers(); 
        
        // Species shape names are the original plant's names when one is given; otherwise each
        // shape name of the new plant is mapped to its parent name.
        if (!RuntimeServices.EqualityOperator(originalPlantBeingEdited, null)) bodyPartShapeNamesInSpeciesBeingEdited = originalPlantBeingEdited.GetAllShapeNames(false);
        else
        {
            Array shapeNamesArray = new Array();
            foreach (string shapeName in newPlantDefinition.GetAllShapeNames(false)) shapeNamesArray.Push(organismObjectFileImporter.ImportParentName(shapeName));
    
            bodyPartShapeNamesInSpeciesBeingEdited = shapeNamesArray.ToBuiltin(typeof(string)) as string[];
        }

        // Toggle flips the current state, so bark is shown only if the toggle was off before this
        // call.
        if (newPlantDefinition.bark) uiView.barkToggle.Toggle();

        GenerateBodyPartTabs();
        SelectBodyPartTab(0, "Ovule");

        // Root handle steps are set from the new plant's coverage and depth.
        UpdateRootHandlesForPlant(newPlantDefinition);
    }

    virtual public void UpdateRootHandlesForPlant(PlantDefinition plant)
    {
        // The step indices are set straight to the coverage and depth values. The views move only
        // when both handle views and the plant builder exist.
        sideRootStepHandleController.currentStepIndex = plant.rootCoverage;
        bottomRootStepHandleController.currentStepIndex = plant.rootDepth;

        if 
        ( 
            !RuntimeServices.EqualityOperator(sideRootStepHandleController.view, null) &&
            !RuntimeServices.EqualityOperator(bottomRootStepHandleController.view, null) &&   
            !RuntimeServices.EqualityOperator(view.plantObjectBuilder, null)
        )
        {
            view.MoveRootHandleViewsToTheCorrectLocation(sideRootStepHandleController.view as StepHandleView, bottomRootStepHandleController.view as StepHandleView);
        }
    }

    virtual public void UseCheaterPlant()
    {
        // make plant
        int branchAngleVariation = 1;
        
        // first branch part
        BranchPartDefinition newBranchPart1 = new BranchPartDefinition(3, new Vector2(0,0), 1.6f);
        float previousDiameter = newBranchPart1.diameter;
    
        BranchPartDefinition newBranchPart2 = null;

        // Initialize plant definition
        PlantDefinition exampleOrganism = new PlantDefinition(2);
        Array newStemBranchParts = new Array();
        newStemBranchParts.Push(newBranchPart1);
        
        // Extra stem parts
        for (int i = 0; i < 2; i++)
        {
            // Integer arguments select the integer overload of Random.Range, whose upper bound is
            // exclusive, so each axis gets a tilt of -1 or 0.
            newBranchPart2 = new BranchPartDefinition(3, new Vector2(UnityEngine.Random.Range(-branchAngleVariation, branchAngleVariation), UnityEngine.Random.Range(-branchAngleVariation, branchAngleVariation)), (previousDiameter * 0.8f));
            previousDiameter = newBranchPart2.diameter;

            newStemBranchParts.Push(newBranchPart2);
        }

        exampleOrganism.stem = newStemBranchParts.ToBuiltin(typeof(BranchPartDefinition)) as BranchPartDefinition[];
        exampleOrganism.rootDepth = 10;
        exampleOrganism.rootCoverage =  10;

        // Leaf
        LeafDefinition membraneLeafDefinition = new LeafDefinition(0, "membrane");
        membraneLeafDefinition.sunLightCaught = 20;
        membraneLeafDefinition.maximumTemperature = 100;
        // After the loop newBranchPart2 is the top stem part. Its children are indexed by side,
        // with the leaf on North and the ovule on South.
        newBranchPart2.children[BranchPartSide.North] = membraneLeafDefinition;


        // Seed
        newBranchPart2.children[BranchPartSide.South] = new OvuleDefinition("basicOvule");

        // Fruit
        FruitDefinition newFruit = new FruitDefinition(2);
        newFruit.parts = new ReleasablePartDefinition[]{new ReleasablePartDefinition(2), new ReleasablePartDefinition(1)};
        exampleOrganism.fruit = newFruit;

        plantDefinition = exampleOrganism;
        UpdatePlant();
    }

    virtual public void UseMinifiedDescriptionAsPlant(string minifiedDescription)
    {
        // Parses the description using the body part bundles and the given resource folder path,
        // then redraws.
        plantDefinition = MinifiedDescription.MinifiedDescriptionToPlant(minifiedDescription, bodyPartBundles, "Resources\\BodyParts\\");
        UpdatePlant();
    }   
   
    virtual public string ShowMinifiedDescription()
    {
        // Logs the description and returns it.
        string minifiedDescription = plantDefinition.CreateMinifiedDescription();
        Debug.Log(minifiedDescription);

        return minifiedDescription;
    }
    

#endregion

    virtual public void ShowMainObjectiveView(string objectiveDescription)
    {
        // While the objective view is active, joint dot position, size and opacity updates are
        // skipped.
        mainObjectiveView.Activate(objectiveDescription);
    }
     

     // utilities
    virtual public float CalculateProfitToShow(float created, float used)
    {
        // Maps each value to its floor, plus 0.5 if it has any fractional part, because ceil minus
        // floor is 0 or 1. So 3.2 becomes 3.5 and 2.9 becomes 2.5; with created 3.2 and used 2.9
        // the profit is 1, and any result of zero or less becomes 0.
        float createdWithHalf = Mathf.Floor(created);

        if (Mathf.CeilToInt(created) - Mathf.FloorToInt(created) > 0.5f)
            createdWithHalf += 0.5f;

        float usedWithHalf = Mathf.Floor(used);

        if (Mathf.CeilToInt(used) - Mathf.FloorToInt(used) > 0.5f)
            usedWithHalf += 0.5f;

        float profit = createdWithHalf - usedWithHalf;

        return profit <= 0 ? 0 : profit;
    }

    virtual public float GetRelativeRootDepth()
    {
        float depth;
        float minDepth;
        float depthRange;
        float scale;

        depth = (float)plantDefinition.rootDepth;
        minDepth = (float)minimumRootDepth;
        depthRange = (float)maximumRootDepth;

        // Computes (depth - min) / (max - min). With min 3 and max 12, depth 5 gives 2/9, about
        // 0.22; depths outside the range give values below 0 or above 1.
        depth = (depth - minDepth);
        depthRange = (depthRange - minDepth);
        scale = depth / depthRange;

        return scale;
    }

    // tutorial
    virtual public void ShowTutorial(string stepName, bool dontShowImmediately)
    {
        Debug.Log("showing " + stepName + " with pause " + dontShowImmediately);
        // Each call first clears the joint-dot message tracking; only the displacement and
        // diameter steps set it again.
        attentionGetterOnJointDot = false;

        JointDotController jointDotControllerDis = null;
        JointDotController jointDotControllerDia = null;

        // The step is held back when asked, or while newly unlocked shapes are waiting for their
        // alert. Dismissing the alert or the objective view shows delayedTutorialStep later.
        if (dontShowImmediately || firstTimeUnlockedShapeNames.Count > 0)
        {
            delayedTutorialStep = stepName;            
        }
        else
        {
            delayedTutorialStep = string.Empty;

            // Before initialization the step is stored and shown at its end; a later call
            // overwrites an earlier one.
            if (!initialized) tutorialStepToShowAfterInitialization = stepName;
            else
            {
                // Unknown step names do nothing beyond clearing the pending step.
                switch (stepName)
                {
                   case ("ovule"):
                       uiView.PutAttentionGetterOnBodyPartShapeWithIndex(0);
                       musicConductor.StartLoopingAttentionGetter();
                       break;

                   case ("leaf"):
                       uiView.SetBodyPartTabsVisibility(true, false, sexualPlantOrgansEnabled);
                       if (unlockBodyPartTabsCallBack != null) unlockBodyPartTabsCallBack.Call(new object[0]);
                       uiView.PutAttentionGetterOnBodyPartWithIndex(1);
                       musicConductor.StartLoopingAttentionGetter();
                   break;
               
                   case ("displacement"):
                       // The displacement step uses the second joint dot and the diameter step
                       // uses the third, so the stem needs at least two or three parts. Sculpting
                       // tools stay off until StopShowingTutorial turns them back on.
                       indexOfJointDotThatCurrentlyHasMessage = 1;

                       jointDotControllerDis = jointDotControllers[1] as JointDotController;
                       uiView.ShowTutorialMessageWithIndexOnLocation(0, jointDotControllerDis.view.gameObject.transform.position);
                       uiView.PutAttentionGetterOnLocation(jointDotControllerDis.view.gameObject.transform.position, false);
                       attentionGetterOnJointDot = true;

                       musicConductor.StartLoopingAttentionGetter();

                       view.SetSculptingToolsAvailability(false, false);
                       break;

                   case ("diameter"):
                       indexOfJointDotThatCurrentlyHasMessage = 2;

                       jointDotControllerDia = jointDotControllers[2] as JointDotController;
                       uiView.ShowTutorialMessageWithIndexOnLocation(1, jointDotControllerDia.view.gameObject.transform.position);
                       uiView.PutAttentionGetterOnLocation(jointDotControllerDia.view.gameObject.transform.position, false);
                       attentionGetterOnJointDot = true;

                       musicConductor.StartLoopingAttentionGetter();

                       view.SetSculptingToolsAvailability(false, false);
                   break;
               
                   case ("branch"):
                       uiView.PutAttentionGetterOnBodyPartWithIndex(2);
                       musicConductor.StartLoopingAttentionGetter();
                   break;

                   case ("bark"):
                       uiView.PutAttentionGetterOnBarkToggle();
                       musicConductor.StartLoopingAttentionGetter();
                   break;

                    case ("environmentTab"):
                       uiView.PutAttentionGetterOnEnvironmentTab();
                       musicConductor.StartLoopingAttentionGetter();
                   break;
               }
            }
        }
    }

    virtual public void ShowOvuleTutorialNow()
    {
        ShowTutorial("ovule", false);
    }

    virtual public void ShowEnvironmentTabTutorialNow()
    {
        ShowTutorial("environmentTab", false);
    }

    virtual public void StopShowingTutorial()
    {
        // Removes all tutorial markers and messages, stops the looping sound, and restores tools
        // and tabs from the current unlock flags.
        uiView.DismissAttentionGetters();

        attentionGetterOnJointDot = false;

        musicConductor.StopLoopingAttentionGetter();
        uiView.DisableTutorialMessages();

        view.SetSculptingToolsAvailability(sculptingToolsAreUnlocked, environmentToolsEnabled);
        uiView.resourcesTabsEnabled = sculptingToolsAreUnlocked;

        uiView.SetStatsTabButtonActivity(true);
    }



    virtual public void UpdateProblemTextClarification()
    {
        // Does nothing unless problem-text guidance is on.
        if (!clarifyProblemText) return;

        // Once a fruit is expected the marker is cleared. Otherwise the ovule tab is marked when
        // another tab is open, or the first ovule shape is marked when the ovule tab is open. The
        // stored location stops the same marker being placed again and its sound restarting.
        if (plantStatsCalculator.expectedAmountOfFruits > 0)
        {
            uiView.DismissAttentionGetters();
            musicConductor.StopLoopingAttentionGetter();
            clarifyProblemTextAttentionGetterLocation = AttentionGetterLocation.None;
        }
        else if (indexOfSelectedBodyPartTab != 0 && clarifyProblemTextAttentionGetterLocation != AttentionGetterLocation.OvuleTab)
        {
            uiView.DismissAttentionGetters();
            uiView.PutAttentionGetterOnBodyPartWithIndex(0);
            musicConductor.StartLoopingAttentionGetter();
            clarifyProblemTextAttentionGetterLocation = AttentionGetterLocation.OvuleTab;
        }
        else if (indexOfSelectedBodyPartTab == 0 && clarifyProblemTextAttentionGetterLocation != AttentionGetterLocation.OvuleShape)
        {
            uiView.DismissAttentionGetters();
            uiView.PutAttentionGetterOnBodyPartShapeWithIndex(0);
            musicConductor.StartLoopingAttentionGetter();
            clarifyProblemTextAttentionGetterLocation = AttentionGetterLocation.OvuleShape;
        }
    }

    virtual public void ShowUnlockedShapesAlert()
    {
        alertViewController.bodyPartBundles = bodyPartBundles;
        // Opens the alert with the first-used and the newly unlocked shape names; Update clears
        // the unlocked list straight after this call.
        alertViewController.ShowUnlockedShapeNamesAlert(firstTimeUsedShapeNames.ToArray(), firstTimeUnlockedShapeNames.ToArray());

        // The okay button's hover sets hoveredMiscButton; the left-press handler compares against
        // it to close the alert.
        alertViewController.unlockedShapeNamesAlert.okayButtonExtraSection.cursorEntered = ToCallable(delegate (object sender)
        {
            hoveredMiscButton = alertViewController.unlockedShapeNamesAlert.okayButtonExtraSection;
            UITools.AddDarkHoverEffect(hoveredMiscButton.gameObject.GetComponent<Image>());
        });
            
        alertViewController.unlockedShapeNamesAlert.okayButtonExtraSection.cursorLeft = ToCallable(delegate (object sender)
        {
            UITools.RemoveDarkHoverEffect(hoveredMiscButton.gameObject.GetComponent<Image>());
            hoveredMiscButton = null;
        });

    }

    #endregion

    #region Callables

    // Wraps a delegate so it can be handed out wherever a callable is expected
    private sealed class DelegateCallable : ICallable
    {
        /// <summary>
        /// Receives the raw argument array. Every wrapper built below returns null.
        /// </summary>
        private readonly Func<object[], object> body;

        public DelegateCallable(Func<object[], object> body)
        {
            this.body = body;
        }

        public object Call(object[] args)
        {
            return body(args);
        }
    }

    private static ICallable ToCallable(Action action)
    {
        // Wrapper for delegates without parameters; any arguments passed are ignored.
        return new DelegateCallable(args => { action(); return null; });
    }

    private static ICallable ToCallable<T>(Action<T> action)
    {
        // Reads args[0] as T. Callers must pass at least one argument, or indexing the array
        // throws.
        return new DelegateCallable(args => { action(ArgumentAt<T>(args, 0)); return null; });
    }

    private static ICallable ToCallable<T1, T2>(Action<T1, T2> action)
    {
        // Reads args[0] as T1 and args[1] as T2; the handle callbacks pass the cursor position and
        // the index in this order.
        return new DelegateCallable(args => { action(ArgumentAt<T1>(args, 0), ArgumentAt<T2>(args, 1)); return null; });
    }

    private static T ArgumentAt<T>(object[] args, int index)
    {
        object value = args[index];
        // A value that is not already a T is converted with the Boo runtime's Coerce. Null is
        // passed on unchanged, and casting null to a value-type T throws.
        if (value != null && !(value is T)) value = RuntimeServices.Coerce(value, typeof(T));
        return (T)value;
    }

    #endregion
}
