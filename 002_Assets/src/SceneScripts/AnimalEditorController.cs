/*
 * Runs an interactive animal editor. It keeps an AnimalDefinition as the model and turns mouse,
 * key, scroll and hover events into edits of its torso parts, attached body parts, color and
 * instincts. After an edit it calls UpdateAnimal so the view, the problem/ready display, the
 * species name and the instinct button follow the model. Start builds the importer and tab
 * storage, and the first Update (or ChangeAnimalBeingEdited) runs
 * InitializeAnimalEditorController, which builds the starter animal, handles, tabs and every input
 * binding. Update then polls movement and scroll each frame, while bound callbacks react to clicks
 * and hovers through shared fields such as hoveredMiscButton and the index-of-hovered fields. A
 * dragged part is previewed on a clone that replaces the model only when the left button is
 * released.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class AnimalEditorController : AbstractEditorController
{
  public AnimalEditorView view;
  public AnimalEditorUIView uiView;
  public InstinctView instinctView;
  public SpeciesListView speciesListView;
  public AlertViewController alertViewController;
  public AnimalEditorViewMode viewMode;
  /// <summary>
  /// One entry per starter torso part: x and y are the bounds handed to Random.Range for that
  /// part's diameter. The length therefore fixes the starter torso's part count and the torso
  /// handle's first step index (Length - 1). UseCheaterAnimal writes to torso parts 0 to 2, so it
  /// needs at least three entries.
  /// </summary>
  public Vector2[] starterAnimalSizeBounds;
  /// <summary>
  /// Lower clamp for scroll resizing in ResizeTorsoPartWithIndex; together with
  /// maximumTorsoPartDiameter it bounds every diameter changed there to [1, 10] with these
  /// defaults.
  /// </summary>
  public float minimumTorsoPartDiameter = 1;
  public float maximumTorsoPartDiameter = 10;
  public float startColor;
  /// <summary>
  /// Multiplies raw scroll movement into a diameter change: a scroll of 0.5 over a joint dot with
  /// factor 2 grows that torso part by 1.
  /// </summary>
  public float scrollToSizeDeltaFactor = 2;
  /// <summary>
  /// Gates the Instincts mode button on click and the sense tabs' visibility in
  /// UpdateUnlockedFunctionality.
  /// </summary>
  public bool senseBodyPartsAreUnlocked;
  [HideInInspector]
  public OrganismObjectFileImporter organismObjectFileImporter;
  [HideInInspector]
  public Hashtable bodyPartBundles;
  [HideInInspector]
  public AnimalDefinition animalDefinition;
  [HideInInspector]
  public AnimalDefinition animalDefinitionWithTemporaryExtensions;
  [HideInInspector]
  public UnityScript.Lang.Array removedTorsoParts = new UnityScript.Lang.Array ();
  [HideInInspector]
  public StepHandleController torsoHandleController;
  [HideInInspector]
  public float displacementWhenMostRecentJointDotDragStarted;
  [HideInInspector]
  public bool jointDotPositionUpdatedInSecondFrame;
  [HideInInspector]
  public IClonable bodyPartOrLimbCurrentlyDragged;
  [HideInInspector]
  public HoverToDelegate hoveredMiscButton;
  [HideInInspector]
  public Boo.Lang.ICallable animalReady;
  [HideInInspector]
  public Boo.Lang.ICallable cancelEditor;
  [HideInInspector]
  public Boo.Lang.ICallable toggleInstinctViewCallBack;
  [HideInInspector]
  public AnimalEditorDetailModus animalEditorDetailModus;
  [HideInInspector]
  public AnimalEditorDetailModus previousAnimalEditorDetailModus;
  [HideInInspector]
  public HoverToDelegate hoveredTrashCanButton;
  /// <summary>
  /// For this and the two index fields below, -1 means nothing is hovered; the hover handlers set a
  /// fixed slot index on enter and -1 on leave.
  /// </summary>
  [HideInInspector]
  public int indexOfHoveredTrashCan = -1;
  [HideInInspector]
  public int indexOfHoveredInstinctListItem = -1;
  [HideInInspector]
  public int indexOfHoveredSpecies = -1;
  [HideInInspector]
  public PropertyToSelectWithListView currentPropertyToSelectWithListView;
  [HideInInspector]
  public bool initialized;
  
  ///////////////////////////////////////////////////////////////////////////////
  // Initialization and update
  ///////////////////////////////////////////////////////////////////////////////

  public override void Start ()
  {
    // The base Start runs first, before the fields below are filled.
    base.Start ();
    // The order here sets the tab indices: 0 Limb, 1 Mouth, 2 Ear, 3 Eye. SelectBodyPartTab(0,
    // "Limb") and the mode and tab clicks depend on that order.
    availableBodyParts = new UnityScript.Lang.Array (new System.Type[] {
      typeof(LimbDefinition),
      typeof(MouthDefinition),
      typeof(EarDefinition),
      typeof(EyeDefinition)
    });
    // One more slot than there are body part classes; GenerateBodyPartTabs fills one slot per
    // class by its tab index.
    bodyPartShapeButtonControllersPerTab = new UnityScript.Lang.Array[availableBodyParts.length + 1];
    organismObjectFileImporter = new OrganismObjectFileImporter ();
    // The importer shares the bundle table assigned to this controller at Start time.
    organismObjectFileImporter.bodyPartBundles = bodyPartBundles;
    animalEditorDetailModus = AnimalEditorDetailModus.General;
    uiView.Start ();
  }

  /// <summary>
  /// Builds the whole editor around a fresh starter animal. Joint dots are made from the new torso,
  /// and tabs are generated before tab 0 is selected because SelectBodyPartTab reads that tab's
  /// controllers. Input bindings come last, so no callback fires against half-built state. Setting
  /// initialized at the end stops Update from running this again.
  /// </summary>
  public virtual void InitializeAnimalEditorController ()
  {
    animalDefinition = GenerateStarterAnimal ();
    // Clears any leftover preview so the stats and species computed inside UpdateAnimal describe
    // the new starter and not an old clone.
    animalDefinitionWithTemporaryExtensions = null;
    UpdateAnimal ();
    view.UpdateConnectionAreas ();
    CreateTorsoHandle ();
    GenerateJointDotControllers ();
    GenerateBodyPartTabs ();
    SelectBodyPartTab (0, "Limb");
    BindAllMouseActions ();
    BindAllKeyActions ();
    BindAllUIButtonActions ();
    initialized = true;
  }

  /// <summary>
  /// Per-frame polling. The three branches under mouse movement are exclusive in priority order:
  /// camera rotation, then dragging a handle, then dragging a body part. Picker, scroll and
  /// delayed-call handling run independently after them.
  /// </summary>
  public virtual void Update ()
  {
    if (!initialized)
      InitializeAnimalEditorController ();
    var horizontalMovement = userInputController.GetHorizontalMouseMovement ();
    var verticalMovement = userInputController.GetVerticalMouseMovement ();
    // Stays the zero vector unless the mouse moved this frame; it is only read inside the movement
    // branches, which fetch the real position first.
    var cursorPosition = new Vector3 ();
    if (horizontalMovement != 0 || verticalMovement != 0) {
      cursorPosition = userInputController.GetCursorPosition ();
      // Handle rotating camera
      if (rotatingCamera) {
        // Rotation is by the cursor delta since the last frame; the stored position is then
        // advanced so the next frame rotates only by new movement.
        view.RotateCamera (cursorPosition.x - lastCursorPositionWhenRotating.x, cursorPosition.y - lastCursorPositionWhenRotating.y);
        lastCursorPositionWhenRotating = cursorPosition;
        UpdateJointDotPositions ();
      }
      // Handle dragging torso handle or joint dot
      else if (handleCurrentlyBeingDragged != null) {
        // The torso handle is passed index 0 and joint dots their own 1-based index; the torso
        // handle callback does not read this argument.
        var index = 0;
        if (handleCurrentlyBeingDragged.GetType () == typeof(JointDotController)) {
          var jointDotController = (JointDotController)handleCurrentlyBeingDragged;
          index = jointDotController.index;
        }
        handleCurrentlyBeingDragged.processCursorPosition.Call (new object[] { cursorPosition, index });
      }
      // Handle dragging a limb (or body part) specific to animal specifics
      else if (bodyPartOrLimbCurrentlyDragged != null) {
        var hoveredConnectionArea = view.DetectCursorOnConnectionArea (cursorPosition);
        // The cursor is off every connection area: if a preview was showing, it is dropped, and
        // the committed animal, stats and instinct availability are restored.
        if (hoveredConnectionArea == null) {
          if (connectionAreaCurrentlyHovered != null && animalDefinitionWithTemporaryExtensions != null) {
            animalDefinitionWithTemporaryExtensions = null;
            UpdateAnimal ();
            view.UpdateConnectionAreas ();
            UpdateStatsForAnimalDefinition ();
            UpdateInstinctButtonAvailability (animalDefinition);
            // The floating copy was destroyed when the preview was shown, so it is rebuilt at the
            // cursor before following it again.
            view.CreateDraggedLimbOrBodyPart (bodyPartOrLimbCurrentlyDragged, cursorPosition);
            connectionAreaCurrentlyHovered = null;
          }
          view.MoveDraggedLimbOrBodyPartToCursorPosition (cursorPosition);
        }
        // Entering a connection area that is not the one already previewed builds a new preview.
        // Cloning from animalDefinition each time keeps earlier previews from piling up on the
        // model.
        if (hoveredConnectionArea != null && hoveredConnectionArea != connectionAreaCurrentlyHovered) {
          view.DestroyDraggedLimbOrBodyPart ();
          animalDefinitionWithTemporaryExtensions = (AnimalDefinition)animalDefinition.Clone ();
          animalDefinitionWithTemporaryExtensions.AddChildOnLocation (bodyPartOrLimbCurrentlyDragged, (AnimalLocation)hoveredConnectionArea.location);
          view.ShowAnimalForAnimalDefinition (animalDefinitionWithTemporaryExtensions);
          UpdateStatsForAnimalDefinition ();
          UpdateSpeciesForAnimalDefinition ();
          UpdateInstinctButtonAvailability (animalDefinitionWithTemporaryExtensions);
          // Body part colliders stay off while a preview is shown; left release turns them back on
          // when it commits the preview.
          view.SetActivityForBodyPartColliders (false);
          connectionAreaCurrentlyHovered = hoveredConnectionArea;
        }
      }
      // Update joint dot opacities
      if (viewMode == AnimalEditorViewMode.Body)
        UpdateJointDotOpacitiesForCursorPosition (cursorPosition);
    }
    // Pickers follow horizontal movement only. Selection is set by a left press on a picker and
    // cleared on release. The body color picker recolors the view live, but animalDefinition.color
    // changes only at release.
    if (horizontalMovement != 0) {
      cursorPosition = userInputController.GetCursorPosition ();
      if (uiView.colorPicker.selected) {
        uiView.colorPicker.TranslateCursorPositionToValue (cursorPosition, uiView.uiCanvas.scaleFactor);
        view.UpdateAnimalColor (uiView.colorPicker.value);
      }
      else if (instinctView.colorPicker.selected)
        instinctView.colorPicker.TranslateCursorPositionToValue (cursorPosition, uiView.uiCanvas.scaleFactor);
      else if (instinctView.soundPicker.selected)
        instinctView.soundPicker.TranslateCursorPositionToValue (cursorPosition, uiView.uiCanvas.scaleFactor);
    }
    // Handle 'scroll moving'
    var scrollMovement = userInputController.GetScrollMovement ();
    // Scroll goes to the first hovered joint dot, passing its 1-based position, which equals its
    // index because the dots are created in order from 1. With no dot hovered it zooms the camera,
    // and the dots are moved to match.
    if (scrollMovement != 0) {
      var cursorOnJointDot = false;
      var currentIndex = 1;
      foreach (JointDotController jointDotController in jointDotControllers) {
        if (jointDotController.hovered) {
          cursorOnJointDot = true;
          jointDotController.processScrollMovement.Call (new object[] { scrollMovement, currentIndex });
          break;
        }
        currentIndex++;
      }
      if (!cursorOnJointDot) {
        view.MoveCameraFromOrTowardsCenter (scrollMovement);
        UpdateJointDotPositions ();
      }
    }
    // Update joint dot positions once more in the second frame
    if (!jointDotPositionUpdatedInSecondFrame) {
      UpdateJointDotPositions ();
      jointDotPositionUpdatedInSecondFrame = true;
    }
    // Shows the alert once per batch of newly unlocked shapes and then empties the list so the
    // next frame does not show it again.
    if (firstTimeUnlockedShapeNames.Count > 0) {
      ShowUnlockedShapesAlert ();
      firstTimeUnlockedShapeNames = new List<string> ();
    }
    // A delayedFunctionUntil of -1 means nothing is pending. The stored callable runs on the first
    // frame after the deadline and the deadline is reset, so it fires once.
    if (delayedFunctionUntil != -1 && Time.time > delayedFunctionUntil) {
      delayingFunction.Call (new object[0]);
      delayedFunctionUntil = -1;
    }
  }

  /// <summary>
  /// Installs the mouse handlers. instinctList and animalStatsCalculator are captured and shared by
  /// all left-press calls; the calculator is recalculated on the current animal before its results
  /// are read.
  /// </summary>
  public virtual void BindAllMouseActions ()
  {
    List<InstinctDefinition> instinctList = null;
    var animalStatsCalculator = new AnimalStatsCalculator ();
    // Left press first grabs a hovered handle, then picks up a hovered unlocked shape. These two
    // checks are not exclusive with what follows. Then one UI target in the else-if chain is
    // handled. Only if none matched and no joint dot drag just began does it try to pull a part
    // off the animal.
    userInputController.leftButtonDownDetected = Callable (delegate(Vector3 position) {
      // First check if any of the controllers are being hovered.. if so make it the handle that is being dragged
      var handleControllers = CollectAllHandleControllers ();
      var draggingJointDot = false;
      foreach (HandleController h1 in handleControllers) {
        if (h1 == null)
          continue;
        if (h1.hovered) {
          handleCurrentlyBeingDragged = h1;
          handleCurrentlyBeingDragged.StartDrag ();
          if (handleCurrentlyBeingDragged.GetType () == typeof(JointDotController)) {
            var jointDotController = (JointDotController)handleCurrentlyBeingDragged;
            // Joint dot indices are 1-based, so index - 1 is the torso part. Its current
            // displacement becomes the base for this drag.
            displacementWhenMostRecentJointDotDragStarted = animalDefinition.torso [jointDotController.index - 1].displacement;
            draggingJointDot = true;
          }
          break;
        }
      }
      // Check whether a shape button is hovered 
      // (and it is unlocked, or if debugAllBodyPartShapesAvailable equals true)
      if (indexOfSelectedBodyPartTab != -1)
      foreach (BodyPartShapeButtonController h1 in bodyPartShapeButtonControllersPerTab[indexOfSelectedBodyPartTab]) {
        // A locked shape can still be picked up in debug or sandbox mode; the button's shape
        // definition itself becomes the dragged object.
        if (h1.hovered && (h1.unlocked || debugAllBodyPartShapesAvailable || sandBoxModus)) {
          bodyPartOrLimbCurrentlyDragged = (IClonable)h1.shapeDefinition;
          view.CreateDraggedLimbOrBodyPart (bodyPartOrLimbCurrentlyDragged, position);
          break;
        }
      }
      if (indexOfHoveredModeButton != -1) {
        // Mode button 0 (Body) always switches. Mode button 1 (Instincts) switches only when sense
        // parts are unlocked and the animal can see or hear; otherwise the click is ignored
        // without a sound.
        if (indexOfHoveredModeButton == 0) {
          ChangeAnimalEditorViewMode (AnimalEditorViewMode.Body);
          uiView.SetModeButtonState (indexOfHoveredModeButton, ButtonState.Selected);
          indexOfSelectedModeButton = indexOfHoveredModeButton;
          soundEffectController.Click ();
        } else {
          if (senseBodyPartsAreUnlocked && indexOfHoveredModeButton == 1) {
            animalStatsCalculator.Calculate (animalDefinition);
            if (animalStatsCalculator.canSee || animalStatsCalculator.canHear) {
              ChangeAnimalEditorViewMode (AnimalEditorViewMode.Instincts);
              uiView.SetModeButtonState (indexOfHoveredModeButton, ButtonState.Selected);
              indexOfSelectedModeButton = indexOfHoveredModeButton;
              soundEffectController.Click ();
            }
          }
        }
      } else if (indexOfHoveredBodyPartTab != -1) {
        // The tab's name comes from the body part class at the same index in availableBodyParts.
        SelectBodyPartTab (indexOfHoveredBodyPartTab, OrganismObjectBuilder.GetNameForBodyPartClass ((System.Type)availableBodyParts [indexOfHoveredBodyPartTab]));
        soundEffectController.Click ();
      } else if (indexOfHoveredTrashCan != -1) {
        // Removes the instinct at the hovered slot through a List round trip. The hover index is
        // reset so a later click cannot reuse it, and UpdateInstincts redraws the list and rebinds
        // the trash cans.
        instinctList = new List<InstinctDefinition> ();
        instinctList.AddRange (animalDefinition.instincts);
        instinctList.RemoveAt (indexOfHoveredTrashCan);
        animalDefinition.instincts = instinctList.ToArray ();
        soundEffectController.Click ();
        indexOfHoveredTrashCan = -1;
        UpdateInstincts ();
      }
      else if (indexOfHoveredSpecies != -1) {
        // Picking a species closes the list and restores the sidebar and perspective. It copies
        // the chosen property into the selected instinct's conditionValue, using color directly
        // and the noise or cry pitch computed from the species' example animal.
        speciesListView.AllClickableAreasBackToNormal ();
        speciesListView.Deactivate (true);
        uiView.SetSideBarVisibility (true);
        view.MovePerspectivePointHorizontally (true);
        SpeciesDefinition speciesDefinition = null;
        AnimalDefinition exampleOrganismDefinition = null;
        if (currentPropertyToSelectWithListView == PropertyToSelectWithListView.Color) {
          speciesDefinition = allExistingSpecies [indexOfHoveredSpecies];
          animalDefinition.instincts [instinctView.indexOfSelectedInstinct].conditionValue = speciesDefinition.exampleOrganism.color;
        }
       else if (currentPropertyToSelectWithListView == PropertyToSelectWithListView.Noise) {
          speciesDefinition = allExistingSpecies [indexOfHoveredSpecies];
          exampleOrganismDefinition = speciesDefinition.exampleOrganism as AnimalDefinition;
          animalDefinition.instincts [instinctView.indexOfSelectedInstinct].conditionValue = AnimalStats.GetNoisePitchForAnimal (exampleOrganismDefinition);
        }
       else if (currentPropertyToSelectWithListView == PropertyToSelectWithListView.Cry) {
          speciesDefinition = allExistingSpecies [indexOfHoveredSpecies];
          exampleOrganismDefinition = speciesDefinition.exampleOrganism as AnimalDefinition;
          animalDefinition.instincts [instinctView.indexOfSelectedInstinct].conditionValue = AnimalStats.GetCryPitchForAnimal (exampleOrganismDefinition);
        }
        // Reopening the instinct view selects instinct 0 again and clamps it to the current
        // detectable ranges.
        ActivateInstinctView ();
        soundEffectController.Click ();
        indexOfHoveredSpecies = -1;
      } else if (hoveredMiscButton == null && indexOfHoveredInstinctListItem != -1) {
        if (indexOfHoveredInstinctListItem < animalDefinition.instincts.Length) {
          MakeSureInstinctIsWithinBoundaries (animalDefinition.instincts [indexOfHoveredInstinctListItem]);
          instinctView.SelectInstinctWithIndex (indexOfHoveredInstinctListItem);
          soundEffectController.Click ();
        }
      } else if (alertViewController != null && alertViewController.unlockedShapeNamesAlert != null && hoveredMiscButton == alertViewController.unlockedShapeNamesAlert.okayButtonExtraSection) {
        alertViewController.DismissPopup ();
        hoveredMiscButton = null;
        soundEffectController.Click ();
      } else if (hoveredMiscButton != null) {
        // Refreshed before the button chain because the sense and new-instinct buttons read canSee
        // and canHear, and the species buttons read the detectable ranges.
        animalStatsCalculator.Calculate (animalDefinition);
        var hoveredButton = hoveredMiscButton;
        // Ready fades the music and destroys its object once the fade completes, fades the UI, and
        // hands animalReady to Update to run after sceneFadeOutTime.
        if (hoveredButton == uiView.readyButton) {
          musicConductor.FadeOutMusic (Callable (delegate() {
            Destroy (musicConductor.gameObject);
          }));
          uiView.FadeOut ();
          delayingFunction = animalReady;
          delayedFunctionUntil = Time.time + sceneFadeOutTime;
          soundEffectController.Click ();
        } else if (hoveredButton == instinctView.readyButton) {
          UITools.RemoveDarkHoverEffect (instinctView.readyButton.gameObject.GetComponent<Image> ());
          instinctView.Deactivate ();
          viewMode = AnimalEditorViewMode.Body;
          SetJointDotActivity (true);
          uiView.SetModeButtonState (0, ButtonState.Selected);
          indexOfHoveredModeButton = -1;
          indexOfSelectedModeButton = 0;
          indexOfHoveredInstinctListItem = -1;
          soundEffectController.Click ();
          hoveredMiscButton = null;
          if (toggleInstinctViewCallBack != null)
            toggleInstinctViewCallBack.Call (new object[] { false });
        } else if (hoveredButton == instinctView.newInstinctButton) {
          // A new instinct reacts to sight when the animal can see, otherwise to hearing, starting
          // at 0.8 with GoTowards; an animal with neither sense gets no instinct, only a log
          // warning.
          instinctList = new List<InstinctDefinition> ();
          instinctList.AddRange (animalDefinition.instincts);
          if (animalStatsCalculator.canSee)
            instinctList.Add (new InstinctDefinition (InstinctConditionSense.See, 0.8f, InstinctAction.GoTowards));
         else if (animalStatsCalculator.canHear)
            instinctList.Add (new InstinctDefinition (InstinctConditionSense.Hear, 0.8f, InstinctAction.GoTowards));
         else
            Debug.LogWarning ("Got into the instinct view, while the animal cannot sense.");
          animalDefinition.instincts = instinctList.ToArray ();
          UpdateInstincts ();
          hoveredMiscButton = null;
          soundEffectController.Click ();
        } else if (hoveredButton == uiView.colorPicker.gameObject.GetComponent<HoverToDelegate> ()) {
          // Marks the picker selected and sets its value from the cursor at once, so a click
          // without movement still picks a value; Update then follows the drag until release.
          uiView.colorPicker.selected = true;
          uiView.colorPicker.TranslateCursorPositionToValue (userInputController.GetCursorPosition (), uiView.uiCanvas.scaleFactor);
        } else if (hoveredButton == instinctView.colorPicker.gameObject.GetComponent<HoverToDelegate> ()) {
          instinctView.colorPicker.selected = true;
          instinctView.colorPicker.TranslateCursorPositionToValue (userInputController.GetCursorPosition (), uiView.uiCanvas.scaleFactor);
        } else if (hoveredButton == instinctView.soundPicker.gameObject.GetComponent<HoverToDelegate> ()) {
          instinctView.soundPicker.selected = true;
          instinctView.soundPicker.TranslateCursorPositionToValue (userInputController.GetCursorPosition (), uiView.uiCanvas.scaleFactor);
        } else if (hoveredButton == instinctView.orderedConditionSenseButtons [0]) {
          // Condition button 0 means Hear and button 1 means See; each applies only if the animal
          // has that sense, otherwise the click does nothing.
          if (animalStatsCalculator.canHear) {
            animalDefinition.instincts [instinctView.indexOfSelectedInstinct].conditionSense = InstinctConditionSense.Hear;
            UpdateInstincts ();
            soundEffectController.Click ();
          }
        } else if (hoveredButton == instinctView.orderedConditionSenseButtons [1]) {
          if (animalStatsCalculator.canSee) {
            animalDefinition.instincts [instinctView.indexOfSelectedInstinct].conditionSense = InstinctConditionSense.See;
            UpdateInstincts ();
            soundEffectController.Click ();
          }
        } else if (hoveredButton == instinctView.orderedActionButtons [0]) {
          // Action buttons 0, 1 and 2 map to GoTowards, GoAwayFrom and Cry for the selected
          // instinct.
          animalDefinition.instincts [instinctView.indexOfSelectedInstinct].action = InstinctAction.GoTowards;
          UpdateInstincts ();
          soundEffectController.Click ();
        } else if (hoveredButton == instinctView.orderedActionButtons [1]) {
          animalDefinition.instincts [instinctView.indexOfSelectedInstinct].action = InstinctAction.GoAwayFrom;
          UpdateInstincts ();
          soundEffectController.Click ();
        } else if (hoveredButton == instinctView.orderedActionButtons [2]) {
          animalDefinition.instincts [instinctView.indexOfSelectedInstinct].action = InstinctAction.Cry;
          UpdateInstincts ();
          soundEffectController.Click ();
        } else if (hoveredButton == instinctView.existingSpeciesColorButton) {
          // The color list is filtered by the animal's detectable color range, and the cry and
          // noise lists by its detectable pitch range.
          ShowSpeciesListView (instinctView.existingSpeciesColorButton, PropertyToSelectWithListView.Color, animalStatsCalculator.lowestDetectableColor, animalStatsCalculator.highestDetectableColor);
          soundEffectController.Click ();
        } else if (hoveredButton == instinctView.existingSpeciesCryButton) {
          ShowSpeciesListView (instinctView.existingSpeciesCryButton, PropertyToSelectWithListView.Cry, animalStatsCalculator.lowestDetectablePitch, animalStatsCalculator.highestDetectablePitch);
          soundEffectController.Click ();
        } else if (hoveredButton == instinctView.existingSpeciesNoiseButton) {
          ShowSpeciesListView (instinctView.existingSpeciesNoiseButton, PropertyToSelectWithListView.Noise, animalStatsCalculator.lowestDetectablePitch, animalStatsCalculator.highestDetectablePitch);
          soundEffectController.Click ();
        } else if (hoveredButton == speciesListView.leftArrowButton) {
          speciesListView.GoToPreviousPage ();
          // Page changes replace the visible species, so the hover bindings are reapplied to the
          // current clickable areas.
          AddActionsToClickableAreas ();
          soundEffectController.Click ();
          // If the arrow hid itself on the first or last page, hoveredMiscButton is cleared so a
          // later click does not act on the hidden arrow.
          if (!speciesListView.leftArrowButton.gameObject.activeSelf)
            hoveredMiscButton = null;
        } else if (hoveredButton == speciesListView.rightArrowButton) {
          speciesListView.GoToNextPage ();
          AddActionsToClickableAreas ();
          soundEffectController.Click ();
          if (!speciesListView.rightArrowButton.gameObject.activeSelf)
            hoveredMiscButton = null;
        } else if (hoveredButton == speciesListView.closeCross) {
          // Closing the list without a choice restores the sidebar and perspective and reopens the
          // instinct view unchanged.
          uiView.SetSideBarVisibility (true);
          view.MovePerspectivePointHorizontally (true);
          speciesListView.Deactivate (true);
          ActivateInstinctView ();
          soundEffectController.Click ();
        } else if (hoveredButton == uiView.cancelButton) {
          // Cancel follows the same fade path as ready but schedules cancelEditor.
          musicConductor.FadeOutMusic (Callable (delegate() {
            Destroy (musicConductor.gameObject);
          }));
          uiView.FadeOut ();
          delayingFunction = cancelEditor;
          delayedFunctionUntil = Time.time + sceneFadeOutTime;
          soundEffectController.Click ();
        }
      }
      // Otherwise try to drag a part of the animal
      else if (!draggingJointDot) {
        // A press on the animal itself detaches the part at that location from the committed model
        // and makes it the dragged object. Releasing away from every connection area leaves it
        // removed, because release only commits previews.
        var hoveredAnimalLocation = view.DetectCursorOnBodyPart (position, (OrganismMeshBuilder)view.animalObjectBuilder.animalMeshBuilder) as AnimalLocation;
        if (hoveredAnimalLocation != null) {
          bodyPartOrLimbCurrentlyDragged = animalDefinition.RemoveChildOnLocation (hoveredAnimalLocation);
          UpdateAnimal ();
          view.UpdateConnectionAreas ();
          view.CreateDraggedLimbOrBodyPart (bodyPartOrLimbCurrentlyDragged, position);
        }
      }
    });
    // Left release ends every drag. A handle drag clears the removed-parts stack. A part drag
    // commits its preview and removes the floating copy. Selected pickers write their value into
    // the model. The null checks on view, uiView and instinctView let this run while those are
    // absent.
    userInputController.leftButtonUpDetected = Callable (delegate(Vector3 position) {
      if (handleCurrentlyBeingDragged != null) {
        handleCurrentlyBeingDragged.StopDrag ();
        handleCurrentlyBeingDragged = null;
        if (view != null)
          view.UpdateConnectionAreas ();
        removedTorsoParts = new UnityScript.Lang.Array ();
      }
      if (bodyPartOrLimbCurrentlyDragged != null) {
        // Clears hover flags on the current tab's shape buttons.
        foreach (BodyPartShapeButtonController bodyPartShapeButtonController in bodyPartShapeButtonControllersPerTab[indexOfSelectedBodyPartTab]) {
          bodyPartShapeButtonController.hovered = false;
        }
        if (animalDefinitionWithTemporaryExtensions != null) {
          // The preview clone becomes the model, so the part attached in the preview is now
          // permanent.
          animalDefinition = animalDefinitionWithTemporaryExtensions;
          animalDefinitionWithTemporaryExtensions = null;
          if (view.animal != null)
            view.SetActivityForBodyPartColliders (true);
        }
        view.DestroyDraggedLimbOrBodyPart ();
        bodyPartOrLimbCurrentlyDragged = null;
        if (view.animal != null)
          view.UpdateConnectionAreas ();
      }
      if (uiView != null) {
        if (uiView.colorPicker.selected) {
          uiView.colorPicker.selected = false;
          // The body color is committed here, and UpdateAnimal redraws from the model.
          animalDefinition.color = uiView.colorPicker.value;
          UpdateAnimal ();
        }
      }
      if (instinctView != null) {
        if (instinctView.colorPicker.selected) {
          instinctView.colorPicker.selected = false;
          // The picked color or pitch goes to the instinct selected in the instinct view.
          animalDefinition.instincts [instinctView.indexOfSelectedInstinct].conditionValue = instinctView.colorPicker.value;
        } else if (instinctView.soundPicker.selected) {
          instinctView.soundPicker.selected = false;
          animalDefinition.instincts [instinctView.indexOfSelectedInstinct].conditionValue = instinctView.soundPicker.value;
        }
      }
    });
    userInputController.rightButtonDownDetected = Callable (delegate(Vector3 position) {
      // Right and middle buttons both rotate the camera; the start position is stored so Update
      // rotates by deltas from it.
      rotatingCamera = true;
      lastCursorPositionWhenRotating = userInputController.GetCursorPosition ();
    });
    userInputController.rightButtonUpDetected = Callable (delegate(Vector3 position) {
      rotatingCamera = false;
    });
    userInputController.middleButtonDownDetected = Callable (delegate(Vector3 position) {
      rotatingCamera = true;
      lastCursorPositionWhenRotating = userInputController.GetCursorPosition ();
    });
    userInputController.middleButtonUpDetected = Callable (delegate(Vector3 position) {
      rotatingCamera = false;
    });
  }

  /// <summary>
  /// Lists the torso handle first and then the joint dots in index order. The left-press loop takes
  /// the first hovered entry, so the torso handle wins when both are hovered. Null entries are kept
  /// here and skipped by the caller.
  /// </summary>
  public virtual HandleController[] CollectAllHandleControllers ()
  {
    var handleControllerList = new UnityScript.Lang.Array ();
    handleControllerList.Push (torsoHandleController);
    foreach (JointDotController jointDotController in jointDotControllers)
      handleControllerList.Push (jointDotController);
    return handleControllerList.ToBuiltin (typeof(HandleController)) as HandleController[];
  }

  /// <summary>
  /// Key 0 loads a fixed animal, key 1 parses an empty description, and key 2 logs the current
  /// animal's minified description and rebuilds the animal from it. Key 3 builds the armature and
  /// the letter e exports the animal. The remaining handlers are installed empty.
  /// </summary>
  public virtual void BindAllKeyActions ()
  {
    userInputController.numberKeyDownDetected = Callable (delegate(KeyCode numberKey) {
      switch (numberKey) {
      case KeyCode.Alpha0:
        UseCheaterAnimal ();
        break;
      case KeyCode.Alpha1:
        UseMinifiedDescriptionAsAnimal (string.Empty);
        break;
      case KeyCode.Alpha2:
        var md = ShowMinifiedDescription ();
        UseMinifiedDescriptionAsAnimal (md);
        break;
      case KeyCode.Alpha3:
        view.BuildArmature ();
        break;
      }
    });
    userInputController.numberKeyUpDetected = Callable (delegate(KeyCode number) {
    });
    userInputController.equalsKeyDownDetected = Callable (delegate() {
      view.MoveCameraFromOrTowardsCenter (0.1f);
      UpdateJointDotPositions ();
    });
    userInputController.minusKeyDownDetected = Callable (delegate() {
      view.MoveCameraFromOrTowardsCenter (-0.1f);
      UpdateJointDotPositions ();
    });
    userInputController.equalsKeyUpDetected = Callable (delegate() {
    });
    userInputController.minusKeyUpDetected = Callable (delegate() {
    });
    userInputController.shiftKeyDownDetected = Callable (delegate() {
    });
    userInputController.shiftKeyUpDetected = Callable (delegate() {
    });
    userInputController.letterKeyDownDetected = Callable (delegate(string letter) {
      if (letter == "e")
        view.ExportAnimal ();
    });
  }

  /// <summary>
  /// Installs the hover handlers. Each group of buttons gets its own visual effect, and all of them
  /// record the hovered button in hoveredMiscButton for the left-press chain. Mode buttons,
  /// instinct rows and the fixed-index slots record indexes instead.
  /// </summary>
  public virtual void BindAllUIButtonActions ()
  {
    // First the ordered tabs
    BindAllOrderedTabButtonActions ();
    
    // Then the rest
    var controllers = new HoverToDelegate[] {
      uiView.readyButton,
      instinctView.readyButton,
      uiView.colorPicker.gameObject.GetComponent<HoverToDelegate> (),
      instinctView.colorPicker.gameObject.GetComponent<HoverToDelegate> (),
      instinctView.soundPicker.gameObject.GetComponent<HoverToDelegate> (),
      instinctView.existingSpeciesColorButton,
      instinctView.existingSpeciesCryButton,
      instinctView.existingSpeciesNoiseButton
    };
    for (int i = 0, l = controllers.Length; i < l; i++) {
      if (controllers [i] != null) {
        // The handlers read sender and never the loop variable i, which a closure in this for loop
        // would only see at its final value.
        controllers [i].cursorEntered = Callable (delegate(object sender) {
          hoveredMiscButton = sender as HoverToDelegate;
          UITools.AddDarkHoverEffect (hoveredMiscButton.gameObject.GetComponent<Image> ());
        });
        controllers [i].cursorLeft = Callable (delegate(object sender) {
          // Leaving relies on hoveredMiscButton still pointing at this button, as set by its
          // cursorEntered.
          UITools.RemoveDarkHoverEffect (hoveredMiscButton.gameObject.GetComponent<Image> ());
          hoveredMiscButton = null;
        });
      }
    }
    uiView.modeButtons [0].cursorEntered = Callable (delegate(object sender) {
      // Hover styling is not applied to a mode button that is already selected, so the Selected
      // state is kept.
      if (indexOfSelectedModeButton != 0)
        uiView.SetModeButtonState (0, ButtonState.Hovered);
      indexOfHoveredModeButton = 0;
    });
    uiView.modeButtons [1].cursorEntered = Callable (delegate(object sender) {
      if (indexOfSelectedModeButton != 1)
        uiView.SetModeButtonState (1, ButtonState.Hovered);
      indexOfHoveredModeButton = 1;
    });
    uiView.modeButtons [0].cursorLeft = Callable (delegate(object sender) {
      if (indexOfSelectedModeButton != 0)
        uiView.SetModeButtonState (0, ButtonState.Normal);
      indexOfHoveredModeButton = -1;
    });
    uiView.modeButtons [1].cursorLeft = Callable (delegate(object sender) {
      if (indexOfSelectedModeButton != 1)
        uiView.SetModeButtonState (1, ButtonState.Normal);
      // Leaving the Instincts mode button reapplies its availability from a fresh stats
      // calculation on the committed animal.
      AnimalStatsCalculator animalStatsCalculator = new AnimalStatsCalculator ();
      animalStatsCalculator.Calculate (animalDefinition);
      uiView.SetInstinctButtonAvailability (animalStatsCalculator.canSee || animalStatsCalculator.canHear);
      indexOfHoveredModeButton = -1;
    });
    controllers = new HoverToDelegate[] {
      uiView.cancelButton
    };
    for (int i = 0, l = controllers.Length; i < l; i++) {
      if (controllers [i] != null) {
        controllers [i].cursorEntered = Callable (delegate(object sender) {
          hoveredMiscButton = sender as HoverToDelegate;
          // The cancel button's effect goes on its first child's image, and its leave handler
          // below reverts it only when that image is not fully opaque.
          UITools.AddMoreOpaqueHoverEffectToImage (hoveredMiscButton.gameObject.transform.GetChild (0).GetComponent<Image> ());
        });
        controllers [i].cursorLeft = Callable (delegate(object sender) {
          if (hoveredMiscButton.gameObject.transform.GetChild (0).GetComponent<Image> ().color.a != 1.0f)
            UITools.RemoveMoreOpaqueHoverEffectToImage (hoveredMiscButton.gameObject.transform.GetChild (0).GetComponent<Image> ());
          hoveredMiscButton = null;
        });
      }
    }
    controllers = new HoverToDelegate[] {
      instinctView.newInstinctButton
    };
    for (int i = 0, l = controllers.Length; i < l; i++) {
      if (controllers [i] != null) {
        controllers [i].cursorEntered = Callable (delegate(object sender) {
          hoveredMiscButton = sender as HoverToDelegate;
          // The new-instinct button is styled through its Text component, not an image.
          UITools.AddMoreOpaqueHoverEffectToText (hoveredMiscButton.gameObject.GetComponent<Text> ());
        });
        controllers [i].cursorLeft = Callable (delegate(object sender) {
          if (hoveredMiscButton != null)
            if (hoveredMiscButton.gameObject.GetComponent<Text> ().color.a != 1.0f)
              UITools.RemoveMoreOpaqueHoverEffectToText (hoveredMiscButton.gameObject.GetComponent<Text> ());
          hoveredMiscButton = null;
        });
      }
    }
    controllers = new HoverToDelegate[] {
      speciesListView.closeCross,
      speciesListView.leftArrowButton,
      speciesListView.rightArrowButton
    };
    for (int i = 0, l = controllers.Length; i < l; i++) {
      if (controllers [i] != null) {
        controllers [i].cursorEntered = Callable (delegate(object sender) {
          hoveredMiscButton = sender as HoverToDelegate;
          // The species list's close cross and arrows are styled through their own Image.
          UITools.AddMoreOpaqueHoverEffectToImage (hoveredMiscButton.gameObject.GetComponent<Image> ());
        });
        controllers [i].cursorLeft = Callable (delegate(object sender) {
          if (hoveredMiscButton != null)
            if (hoveredMiscButton.gameObject.GetComponent<Image> ().color.a != 1.0f)
              UITools.RemoveMoreOpaqueHoverEffectToImage (hoveredMiscButton.gameObject.GetComponent<Image> ());
          hoveredMiscButton = null;
        });
      }
    }
    controllers = new HoverToDelegate[] {
      instinctView.orderedConditionSenseButtons [0],
      instinctView.orderedConditionSenseButtons [1],
      instinctView.orderedActionButtons [0],
      instinctView.orderedActionButtons [1],
      instinctView.orderedActionButtons [2]
    };
    for (int i = 0, l = controllers.Length; i < l; i++) {
      if (controllers [i] != null) {
        controllers [i].cursorEntered = Callable (delegate(object sender) {
          hoveredMiscButton = sender as HoverToDelegate;
          // Condition and action buttons style child 0 (an image) and child 1 (a text) together.
          // The leave handler keeps the effect while the image is fully opaque, which is how a
          // chosen option stays highlighted.
          UITools.AddMoreOpaqueHoverEffectToImage (hoveredMiscButton.gameObject.transform.GetChild (0).GetComponent<Image> ());
          UITools.AddMoreOpaqueHoverEffectToText (hoveredMiscButton.gameObject.transform.GetChild (1).GetComponent<Text> ());
        });
        controllers [i].cursorLeft = Callable (delegate(object sender) {
          // If the species are selected, don't revert the hover effect
          if (hoveredMiscButton.gameObject.transform.GetChild (0).GetComponent<Image> ().color.a != 1.0f) {
            UITools.RemoveMoreOpaqueHoverEffectToImage (hoveredMiscButton.gameObject.transform.GetChild (0).GetComponent<Image> ());
            UITools.RemoveMoreOpaqueHoverEffectToText (hoveredMiscButton.gameObject.transform.GetChild (1).GetComponent<Text> ());
          }
          hoveredMiscButton = null;
        });
      }
    }
    // The instinct list is bound for four fixed rows, 0 to 3; the press handler then checks the
    // row against the actual instinct count.
    instinctView.instinctListItems [0].gameObject.GetComponent<HoverToDelegate> ().cursorEntered = Callable (delegate(object sender) {
      indexOfHoveredInstinctListItem = 0;
    });
    instinctView.instinctListItems [0].gameObject.GetComponent<HoverToDelegate> ().cursorLeft = Callable (delegate(object sender) {
      indexOfHoveredInstinctListItem = -1;
    });
    instinctView.instinctListItems [1].gameObject.GetComponent<HoverToDelegate> ().cursorEntered = Callable (delegate(object sender) {
      indexOfHoveredInstinctListItem = 1;
    });
    instinctView.instinctListItems [1].gameObject.GetComponent<HoverToDelegate> ().cursorLeft = Callable (delegate(object sender) {
      indexOfHoveredInstinctListItem = -1;
    });
    instinctView.instinctListItems [2].gameObject.GetComponent<HoverToDelegate> ().cursorEntered = Callable (delegate(object sender) {
      indexOfHoveredInstinctListItem = 2;
    });
    instinctView.instinctListItems [2].gameObject.GetComponent<HoverToDelegate> ().cursorLeft = Callable (delegate(object sender) {
      indexOfHoveredInstinctListItem = -1;
    });
    instinctView.instinctListItems [3].gameObject.GetComponent<HoverToDelegate> ().cursorEntered = Callable (delegate(object sender) {
      indexOfHoveredInstinctListItem = 3;
    });
    instinctView.instinctListItems [3].gameObject.GetComponent<HoverToDelegate> ().cursorLeft = Callable (delegate(object sender) {
      indexOfHoveredInstinctListItem = -1;
    });
  }

  /// <summary>
  /// Central refresh after any model change. The view is rebuilt first because the stats step
  /// measures feet-to-ground distance from the view. Stats and species use the preview clone when
  /// one exists, while the instinct button here always reflects the committed model.
  /// </summary>
  public virtual void UpdateAnimal ()
  {
    view.ShowAnimalForAnimalDefinition (animalDefinition);
    UpdateStatsForAnimalDefinition ();
    UpdateSpeciesForAnimalDefinition ();
    UpdateInstinctButtonAvailability (animalDefinition);
  }

  /// <summary>
  /// Each torso part starts with displacement 0 and a random diameter within its bounds: with
  /// bounds (2, 4) a part gets a diameter between 2 and 4. Instincts start as an empty array so
  /// Length checks elsewhere read 0 and never see null.
  /// </summary>
  public virtual AnimalDefinition GenerateStarterAnimal ()
  {
    AnimalDefinition starterAnimal = new AnimalDefinition ();
    starterAnimal.torso = new TorsoPartDefinition[starterAnimalSizeBounds.Length];
    for (int i = 0; i < starterAnimalSizeBounds.Length; i++) {
      starterAnimal.torso [i] = new TorsoPartDefinition (0f, Random.Range (starterAnimalSizeBounds [i].x, starterAnimalSizeBounds [i].y));
    }
    starterAnimal.color = startColor;
    starterAnimal.instincts = new InstinctDefinition[] { };
    return starterAnimal;
  }

  /// <summary>
  /// Replaces the model with a random-sized torso carrying a herbivore mouth on part 0, an iris eye
  /// on part 1 and a slow limb with step size 0.75 on part 2. It has one See instinct at 0.3.
  /// </summary>
  public virtual void UseCheaterAnimal ()
  {
    AnimalDefinition cheaterAnimal = new AnimalDefinition ();
    cheaterAnimal.torso = new TorsoPartDefinition[starterAnimalSizeBounds.Length];
    for (int i = 0; i < starterAnimalSizeBounds.Length; i++) {
      cheaterAnimal.torso [i] = new TorsoPartDefinition (0f, Random.Range (starterAnimalSizeBounds [i].x, starterAnimalSizeBounds [i].y));
    }
    var mouth = new MouthDefinition (0, "herbivore"); 
    var eye = new EyeDefinition (0, "iris");
    var limb = new LimbDefinition (0, "slow");
    limb.stepSize = 0.75f;
    cheaterAnimal.torso [0].children [TorsoPartSide.Back] = mouth;
    cheaterAnimal.torso [1].children [TorsoPartSide.Top] = eye;
    cheaterAnimal.torso [2].children [TorsoPartSide.Side] = limb;
    cheaterAnimal.color = startColor;
    cheaterAnimal.instincts = new InstinctDefinition[] {
      new InstinctDefinition (InstinctConditionSense.See, .3f, InstinctAction.GoTowards)
    };
    animalDefinition = cheaterAnimal;
    UpdateAnimal ();
  }

  /// <summary>
  /// Logs the current animal's minified description and returns it, so key 2 can feed it back into
  /// UseMinifiedDescriptionAsAnimal.
  /// </summary>
  public virtual string ShowMinifiedDescription ()
  {
    var minifiedDescription = animalDefinition.CreateMinifiedDescription ();
    Debug.Log (minifiedDescription);
    return minifiedDescription;
  }

  /// <summary>
  /// Replaces the model with the animal parsed from the description, loading body parts from the
  /// bundles and resource path given, then refreshes the view.
  /// </summary>
  public virtual void UseMinifiedDescriptionAsAnimal (string minifiedDescription)
  {
    animalDefinition = MinifiedDescription.MinifiedDescriptionToAnimal (minifiedDescription, bodyPartBundles, "Resources/BodyParts/");
    UpdateAnimal ();
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Torso
  ///////////////////////////////////////////////////////////////////////////////

  public virtual void CreateTorsoHandle ()
  {
    // The handle starts at step index Length - 1, one below the starter part count. A negative
    // step difference adds that many parts and a positive one removes that many: a difference of
    // -2 appends two parts, +1 drops the last. Any change rebuilds the animal and re-places the
    // handle, and the joint dots are regenerated because their count follows the torso.
    torsoHandleController = new StepHandleController ();
    torsoHandleController.currentStepIndex = starterAnimalSizeBounds.Length - 1;
    torsoHandleController.InitializeView (view.CreateTorsoHandleView ());
    torsoHandleController.view.normal = Vector3.forward;
    torsoHandleController.view.RotateToMatchNormal ();
    torsoHandleController.processCursorPosition = Callable (delegate(Vector3 cursorPosition, int ownIndex) {
      var distanceBetweenCurrentHandlePositionAndCursorPosition = view.CalculateDistanceBetweenCurrentHandlePositionAndCursorPosition (torsoHandleController.view, cursorPosition);
      var diffInIndex = UpdateStepIndexAndReturnDifferenceToPreviousStepIndex (cursorPosition, torsoHandleController);
      if (diffInIndex < 0) {
        // Add torso parts
        for (int j = 0; j < -diffInIndex; j++) {
          // Every part added in one call gets the same displacement, computed from the cursor's
          // vertical distance with base 0.
          var distanceToAdd = CalculateDisplacementFromDistanceToCursor (distanceBetweenCurrentHandlePositionAndCursorPosition.y, 0);
          AddTorsoPartToAnimalDefinition (distanceToAdd);
        }
      }
      else if (diffInIndex > 0) {
        // Remove torso parts
        for (int j = 0; j < diffInIndex; j++) {
          RemoveTorsoPartFromAnimalDefinition ();
        }	
      }
      if (diffInIndex != 0) {
        UpdateAnimal ();
        view.MoveTorsoHandleBehindTorso ();
        GenerateJointDotControllers ();
        soundEffectController.ExtendBody ();
      }
    });
  }

  /// <summary>
  /// Appends a part that copies the current last part's diameter and takes the given displacement.
  /// If parts were removed earlier in this drag, the newest removed part's children move onto it.
  /// Removing parts 5 then 4 and adding one gives part 4's children back at position 4. The torso
  /// must be non-empty because the last part is read.
  /// </summary>
  public virtual void AddTorsoPartToAnimalDefinition (float yDisplacement)
  {
    var animalDefinitionTorso = new UnityScript.Lang.Array (animalDefinition.torso);
    var previousTorsoPartDefinition = animalDefinitionTorso [animalDefinitionTorso.length - 1] as TorsoPartDefinition;
    var newTorsoPartDefinition = new TorsoPartDefinition (yDisplacement, previousTorsoPartDefinition.diameter);
    if (removedTorsoParts.Count > 0) {
      var lastIndex = removedTorsoParts.Count - 1;
      var lastRemovedTorsoPartDefinition = removedTorsoParts [lastIndex] as TorsoPartDefinition;
      newTorsoPartDefinition.children = lastRemovedTorsoPartDefinition.children;
      removedTorsoParts.RemoveAt (lastIndex);
    }
    animalDefinitionTorso.Push (newTorsoPartDefinition);
    animalDefinition.torso = animalDefinitionTorso.ToBuiltin (typeof(TorsoPartDefinition)) as TorsoPartDefinition[];
  }

  /// <summary>
  /// Pops the last torso part onto removedTorsoParts so AddTorsoPartToAnimalDefinition can restore
  /// its children; the torso must be non-empty.
  /// </summary>
  public virtual void RemoveTorsoPartFromAnimalDefinition ()
  {
    var animalDefinitionTorso = new UnityScript.Lang.Array (animalDefinition.torso);
    var lastIndex = animalDefinitionTorso.Count - 1;
    removedTorsoParts.Push (animalDefinitionTorso [lastIndex]);
    animalDefinitionTorso.RemoveAt (lastIndex);
    animalDefinition.torso = animalDefinitionTorso.ToBuiltin (typeof(TorsoPartDefinition)) as TorsoPartDefinition[];
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Joint dots
  ///////////////////////////////////////////////////////////////////////////////

  public virtual void GenerateJointDotControllers ()
  {
    // Destroys the old dot views before rebuilding, one dot per torso part with 1-based indices,
    // so dot n edits torso part n - 1.
    foreach (JointDotController existingJointDotController in jointDotControllers) {
      Destroy (existingJointDotController.view.gameObject);
    }
    jointDotControllers = new UnityScript.Lang.Array ();
    JointDotController jointDotController = null;
    JointDotView jointDotView = null;
    var currentIndex = 0;

    for (int i = 0, l = animalDefinition.torso.Length; i < l; i++) {
      currentIndex++;
      jointDotController = new JointDotController (currentIndex);
      jointDotView = view.CreateJointDotViewForIndex (currentIndex);
      jointDotController.InitializeView (jointDotView as HandleView);

      jointDotController.processCursorPosition = Callable (delegate(Vector3 cursorPosition, int ownIndex) {
        // Only acts while a joint dot is the dragged handle. Update passes that dot's own index,
        // so the distance and the edited part refer to the same joint.
        var lastJointDotController = handleCurrentlyBeingDragged as JointDotController;
        if (lastJointDotController == null)
          return;
        var distanceBetweenCurrentHandlePositionAndCursorPosition = view.CalculateDistanceBetweenJointPositionAndCursorPosition (lastJointDotController.index, cursorPosition);
        var torsoPartDefinitionToChange = animalDefinition.torso [ownIndex - 1];
        // The new displacement is derived from the start-of-drag base and the cursor's vertical
        // distance from the joint, so it does not accumulate frame by frame. The dots and handle
        // are then moved to the new shape.
        var calculatedDisplacement = CalculateDisplacementFromDistanceToCursor (distanceBetweenCurrentHandlePositionAndCursorPosition.y, displacementWhenMostRecentJointDotDragStarted);
        torsoPartDefinitionToChange.displacement = calculatedDisplacement;
        UpdateAnimal ();
        UpdateJointDotPositions ();
        view.MoveTorsoHandleBehindTorso ();
      });
      jointDotController.processScrollMovement = Callable (delegate(float amountOfMovement, int ownIndex) {
        // Scroll resizes this dot's torso part: scroll 0.5 times factor 2 adds 1 to torso part
        // ownIndex - 1.
        ResizeTorsoPartWithIndex (amountOfMovement * scrollToSizeDeltaFactor, ownIndex - 1);
      });
      jointDotControllers.Push (jointDotController);
    }
    UpdateJointDotPositions ();
  }

  /// <summary>
  /// Adds the delta and clamps to [minimumTorsoPartDiameter, maximumTorsoPartDiameter]: with the
  /// defaults, 9.5 + 1 = 10.5 is stored as 10 and 1.5 - 2 = -0.5 as 1. The view and joint dot sizes
  /// are then refreshed.
  /// </summary>
  public virtual void ResizeTorsoPartWithIndex (float diameterDelta, int index)
  {
    var torsoPartDefinition = animalDefinition.torso [index];
    torsoPartDefinition.diameter = torsoPartDefinition.diameter + diameterDelta;
    if (torsoPartDefinition.diameter < minimumTorsoPartDiameter)
      torsoPartDefinition.diameter = minimumTorsoPartDiameter;
    else if (torsoPartDefinition.diameter > maximumTorsoPartDiameter)
      torsoPartDefinition.diameter = maximumTorsoPartDiameter;
    UpdateAnimal ();
    UpdateJointDotSizes ();
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Edit mode (body or instinct)
  ///////////////////////////////////////////////////////////////////////////////

  public virtual void ChangeAnimalEditorViewMode (AnimalEditorViewMode newMode)
  {
    // Only a switch to Instincts does extra work, opening the instinct view; a switch to Body only
    // sets the field.
    if (newMode == AnimalEditorViewMode.Instincts)
      ActivateInstinctView ();
    viewMode = newMode;
  }

  public virtual void ActivateInstinctView ()
  {
    // The detectable pitch and color ranges of the committed animal are handed to the instinct
    // view before any clamping; the clamping reads range fields on the instinct view.
    var animalStatsCalculator = new AnimalStatsCalculator ();
    animalStatsCalculator.Calculate (animalDefinition);
    instinctView.Activate (animalStatsCalculator.lowestDetectablePitch, animalStatsCalculator.highestDetectablePitch, animalStatsCalculator.lowestDetectableColor, animalStatsCalculator.highestDetectableColor);
    UpdateInstincts ();
    // The first instinct is clamped only when one exists, but index 0 is selected either way.
    // Joint dots are then disabled and the callback is told the view is open.
    if (animalDefinition.instincts.Length > 0)
      MakeSureInstinctIsWithinBoundaries (animalDefinition.instincts [0]);
    instinctView.SelectInstinctWithIndex (0);
    SetJointDotActivity (false);
    if (toggleInstinctViewCallBack != null)
      toggleInstinctViewCallBack.Call (new object[] { true });
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Body parts
  ///////////////////////////////////////////////////////////////////////////////

  public virtual void SelectBodyPartTab (int tabIndex, string bodyPartName)
  {
    // The base method returns the tab's button objects. Each is paired with the controller at the
    // same position in this tab's list, so that list needs at least as many controllers as
    // objects. The hover callbacks switch the stats panel while a shape is hovered.
    var currentGameObjects = base.SelectBodyPartTab (tabIndex, bodyPartName, debugAllBodyPartShapesAvailable || sandBoxModus);
    var currentControllers = bodyPartShapeButtonControllersPerTab [tabIndex];
    var currentIndex = 0;
    BodyPartShapeButtonController bodyPartShapeButtonController = null;
    foreach (GameObject gameObject in currentGameObjects) {
      bodyPartShapeButtonController = currentControllers [currentIndex] as BodyPartShapeButtonController;
      bodyPartShapeButtonController.UpdateView (gameObject, Callable<System.Type, object> (StartedHoveringShapeCallBack), Callable<System.Type, object> (StoppedHoveringShapeCallback));
      currentIndex++;
    }
  }

  /// <summary>
  /// Rebuilds every tab's shape button controllers, using each class's position in
  /// availableBodyParts as its tab index.
  /// </summary>
  public virtual void GenerateBodyPartTabs ()
  {
    var currentTabIndex = 0;
    string currentName = null;
    string[] singularNames = null;
    foreach (System.Type currentClass in availableBodyParts) {
      currentName = OrganismObjectBuilder.GetNameForBodyPartClass (currentClass);
      // Get all the names for a given class
      singularNames = GetShapeNamesForBodyPartClass (currentName);
      // Create the local dictionaries for the body part construction
      CreateBodyPartShapeButtonControllersForTabOfClass (currentClass, singularNames, currentTabIndex);
      currentTabIndex++;
    }
  }

  /// <summary>
  /// Builds one tab's shape buttons as a hierarchy driven by parent names. Pass one finds each
  /// shape's depth. Pass two creates a definition per shape, loads its stats and groups shapes
  /// under their parent. Root shapes (empty parent) go straight into the tab list and the rest are
  /// kept by name. Two helpers then place children after their parents and link them.
  /// parentNameForCurrentTab ends as the last root seen.
  /// </summary>
  public virtual void CreateBodyPartShapeButtonControllersForTabOfClass (System.Type bodyPartClass, string[] bodyPartShapeNames, int bodyPartIndex)
  {
    BodyPartDefinition currentBodyPartDefinition = null;
    string parentName = null;
    Hashtable bodyPartShapeButtonControllerPerName = null;
    Hashtable subchildrenPerParentName = new Hashtable ();
    BodyPartShapeButtonController currentBodyPartShapeButtonController = null;
    // The parent of the part shape buttons that belong to this tab (normally there is none)
    string parentNameForCurrentTab = string.Empty;
    UnityScript.Lang.Array currentBodyPartShapeButtonArray = null;

    bodyPartShapeButtonControllersPerTab [bodyPartIndex] = new UnityScript.Lang.Array ();
    bodyPartShapeButtonControllerPerName = new Hashtable ();

    // First we need to know how deep a call stack goes
    // to know where to place in the hierarchy
    Hashtable locationInCallStackPerName = new Hashtable ();
    int locationInCallStack = 0;
    {
      // Depth counts parent links until the empty parent: C with parent B, B with parent A, and A
      // with none gives C depth 2. The loop stops only if every parent chain ends in an empty
      // name.
      foreach (string name in bodyPartShapeNames) {
        locationInCallStack = 0;
        parentName = organismObjectFileImporter.ImportParentName (name);
        while (parentName != string.Empty) {
          locationInCallStack++;
          parentName = organismObjectFileImporter.ImportParentName (parentName);      
        }
        locationInCallStackPerName [name] = locationInCallStack;
      }
    }

    var constructionIndex = 0;
    foreach (string currentName in bodyPartShapeNames) {
      parentName = string.Empty;
      // The class must have a constructor taking (int, string), as used with the index and shape
      // name here; constructionIndex is each shape's position in bodyPartShapeNames.
      currentBodyPartDefinition = System.Activator.CreateInstance (bodyPartClass, constructionIndex, currentName) as BodyPartDefinition;

      // Check for additional statistics
      if (bodyPartClass == typeof(LimbDefinition))
        AddStatsToLimb (currentBodyPartDefinition);
      else if (bodyPartClass == typeof(EarDefinition))
        AddStatsToEar (currentBodyPartDefinition);
      else if (bodyPartClass == typeof(MouthDefinition))
        AddStatsToMouth (currentBodyPartDefinition);
      else if (bodyPartClass == typeof(EyeDefinition))
        AddStatsToEye (currentBodyPartDefinition);

      parentName = organismObjectFileImporter.ImportParentName (currentName);
      if (!subchildrenPerParentName.ContainsKey (parentName))
        subchildrenPerParentName [parentName] = new UnityScript.Lang.Array ();
      currentBodyPartShapeButtonArray = subchildrenPerParentName [parentName] as UnityScript.Lang.Array;
      currentBodyPartShapeButtonArray.Push (currentName);
      currentBodyPartShapeButtonController = new BodyPartShapeButtonController (currentName
        , currentBodyPartDefinition
        , parentName
        , (int)locationInCallStackPerName [currentName]);
      // In debug or sandbox mode every shape is unlocked; otherwise unlock state is checked using
      // both the shape and its parent name.
      if (debugAllBodyPartShapesAvailable || sandBoxModus) {
        currentBodyPartShapeButtonController.unlocked = true;
      } else {
        currentBodyPartShapeButtonController.unlocked = CheckWhetherShapeWithNameIsUnlocked (currentName, parentName);
      }
      if (parentName == string.Empty) {
        parentNameForCurrentTab = currentName;
        bodyPartShapeButtonControllersPerTab [bodyPartIndex].Push (currentBodyPartShapeButtonController);
      }
      else
        bodyPartShapeButtonControllerPerName [currentName] = currentBodyPartShapeButtonController;
      constructionIndex++;
    }
    CreateBodyPartShapeButtonControllersAfterParent (parentNameForCurrentTab, subchildrenPerParentName, bodyPartShapeButtonControllerPerName, bodyPartIndex);
    AddChildrenToShapeButtons (subchildrenPerParentName, bodyPartIndex);
  }

  /// <summary>
  /// Reads the limb's step size, pitch and loudness from the importer by shape name.
  /// </summary>
  public virtual void AddStatsToLimb (BodyPartDefinition currentBodyPartDefinition)
  {
    var currentLimbDefinition = currentBodyPartDefinition as LimbDefinition;
    currentLimbDefinition.stepSize = organismObjectFileImporter.ImportStatisticForBodyPartShape (currentLimbDefinition.shapeName, "stepSize");
    currentLimbDefinition.stepPitch = organismObjectFileImporter.ImportStatisticForBodyPartShape (currentLimbDefinition.shapeName, "stepPitch");
    currentLimbDefinition.stepLoudness = organismObjectFileImporter.ImportStatisticForBodyPartShape (currentLimbDefinition.shapeName, "stepLoudness");
  }


  /// <summary>
  /// Reads the ear's loudness and pitch hearing ranges from the importer by shape name.
  /// </summary>
  public virtual void AddStatsToEar (BodyPartDefinition currentBodyPartDefinition)
  {
    var currentEarDefinition = currentBodyPartDefinition as EarDefinition;
    currentEarDefinition.loudnessHearingRange = organismObjectFileImporter.ImportRangeStatisticForBodyPartShape (currentEarDefinition.shapeName, "loudnessHearingRange");
    currentEarDefinition.pitchHearingRange = organismObjectFileImporter.ImportRangeStatisticForBodyPartShape (currentEarDefinition.shapeName, "pitchHearingRange");
  }

  /// <summary>
  /// The mouth's cry pitch and loudness come from the "callPitch" and "callLoudness" statistics;
  /// the meal energy is read as a number and the carnivore flag as a boolean.
  /// </summary>
  public virtual void AddStatsToMouth (BodyPartDefinition currentBodyPartDefinition)
  {
    var currentMouthDefinition = currentBodyPartDefinition as MouthDefinition;
    currentMouthDefinition.cryPitch = organismObjectFileImporter.ImportStatisticForBodyPartShape (currentMouthDefinition.shapeName, "callPitch");
    currentMouthDefinition.cryLoudness = organismObjectFileImporter.ImportStatisticForBodyPartShape (currentMouthDefinition.shapeName, "callLoudness");
    currentMouthDefinition.energyCreatedFromOneMeal = organismObjectFileImporter.ImportStatisticForBodyPartShape (currentMouthDefinition.shapeName, "energyCreatedFromOneMeal");
    currentMouthDefinition.carnivore = organismObjectFileImporter.ImportBooleanForBodyPartShape (currentMouthDefinition.shapeName, "carnivore");
  }

  /// <summary>
  /// Reads the eye's color and distance seeing ranges from the importer by shape name.
  /// </summary>
  public virtual void AddStatsToEye (BodyPartDefinition currentBodyPartDefinition)
  {
    var currentEyeDefinition = currentBodyPartDefinition as EyeDefinition;
    currentEyeDefinition.colorSeeingRange = organismObjectFileImporter.ImportRangeStatisticForBodyPartShape (currentEyeDefinition.shapeName, "colorSeeingRange");
    currentEyeDefinition.distanceSeeingRange = organismObjectFileImporter.ImportRangeStatisticForBodyPartShape (currentEyeDefinition.shapeName, "distanceSeeingRange");
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Editing existing animal
  ///////////////////////////////////////////////////////////////////////////////

  public virtual void ChangeAnimalBeingEdited (AnimalDefinition newAnimalDefinition, AnimalDefinition originalAnimalBeingEdited)
  {
    // Initializes first if needed, so the starter animal and bindings exist, then swaps in the
    // given animal. The cached minified description stored on the incoming definition is dropped.
    if (!initialized)
      InitializeAnimalEditorController ();
    animalDefinition = newAnimalDefinition;
    animalDefinition.cachedMinifiedDescription = null;
    UpdateAnimal ();
    view.MoveTorsoHandleBehindTorso ();
    GenerateJointDotControllers ();
    // With an original animal, its body part shape names are recorded. Without one, the parent
    // names of the new animal's shapes are used. The tabs are regenerated after this, so the new
    // button controllers are built with these names in place.
    if (originalAnimalBeingEdited != null) {
      var bodyParts = originalAnimalBeingEdited.GetAllBodyParts ();
      bodyPartShapeNamesInSpeciesBeingEdited = new string[bodyParts.Length];
      var currentIndex = 0;
      foreach (BodyPartDefinition shapeDefinition in bodyParts) {
        bodyPartShapeNamesInSpeciesBeingEdited [currentIndex] = shapeDefinition.shapeName;
        currentIndex++;
      }
    } else {
      var temporaryTypedArray = new UnityScript.Lang.Array ();
      foreach (string shapeName in newAnimalDefinition.GetAllShapeNames())
        temporaryTypedArray.Push (organismObjectFileImporter.ImportParentName (shapeName));
      bodyPartShapeNamesInSpeciesBeingEdited = temporaryTypedArray.ToBuiltin (typeof(string)) as string[];
    }
    uiView.colorPicker.SetValue (newAnimalDefinition.color);
    GenerateBodyPartTabs ();
    SelectBodyPartTab (0, "Limb");
  }

  public virtual void UpdateStatsForAnimalDefinition ()
  {
    // Uses the preview clone when one exists, so the ready button or problem message reflects the
    // part being hovered over a connection area.
    var animalDefinitionToUse = animalDefinition;
    if (animalDefinitionWithTemporaryExtensions != null)
      animalDefinitionToUse = animalDefinitionWithTemporaryExtensions;
    if (uiView != null) {
      var problem = OrganismProblemDetection.DetectProblemInAnimal (animalDefinitionToUse, view.GetDistanceBetweenFeetAndGround ());
      uiView.ShowProblemOrReadyButton (problem);
    }
  }

  /// <summary>
  /// Picks the species whose example animal is most similar, counting only similarities strictly
  /// above minimumSimilarityToBelongToSpecies. With scores 0.6 and 0.8 and a threshold of 0.7, the
  /// 0.8 species wins. Ties keep the earlier species, and with no match the result and displayed
  /// name are null.
  /// </summary>
  public virtual string UpdateSpeciesForAnimalDefinition ()
  {
    AnimalDefinition animalDefinitionToUse = null;
    if (animalDefinitionWithTemporaryExtensions != null)
      animalDefinitionToUse = animalDefinitionWithTemporaryExtensions;
    else
      animalDefinitionToUse = animalDefinition;
    string associatedSpeciesName = null;
    var highestSimilarity = 0f;
    var animalComparator = new AnimalComparator ();
    float currentSimilarity = new float ();
    foreach (SpeciesDefinition speciesDefinition in existingAnimalSpecies) {
      currentSimilarity = animalComparator.Compare (animalDefinitionToUse, speciesDefinition.exampleOrganism as AnimalDefinition);
      if (currentSimilarity > minimumSimilarityToBelongToSpecies) {
        if (currentSimilarity > highestSimilarity) {
          highestSimilarity = currentSimilarity;
          associatedSpeciesName = speciesDefinition.name;
        }
      }
    }
    if (uiView != null)
      uiView.UpdateSpeciesName (associatedSpeciesName);
    return associatedSpeciesName;
  }

  /// <summary>
  /// The parameter hides the field, so a drag can test the preview clone while other callers pass
  /// the committed model.
  /// </summary>
  public virtual void UpdateInstinctButtonAvailability (AnimalDefinition animalDefinition)
  {
    AnimalStatsCalculator animalStatsCalculator = new AnimalStatsCalculator ();
    animalStatsCalculator.Calculate (animalDefinition);
    uiView.SetInstinctButtonAvailability (animalStatsCalculator.canSee || animalStatsCalculator.canHear);
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Stats
  ///////////////////////////////////////////////////////////////////////////////

  public virtual void SetAnimalEditorDetailModus (AnimalEditorDetailModus modus, object initiator)
  {
    // Every case except General casts the initiator to a shape button and reads its shape
    // definition, so the initiator's definition must match the modus; General ignores the
    // initiator.
    BodyPartShapeButtonController initiatorController = null;
    switch (modus) {
    case AnimalEditorDetailModus.General:
      uiView.ShowGeneralStats ();
      break;
    case AnimalEditorDetailModus.Ear:
      initiatorController = (BodyPartShapeButtonController)initiator;
      var earDefinition = (EarDefinition)initiatorController.shapeDefinition;
      uiView.ShowEarStats (earDefinition.pitchHearingRange, earDefinition.loudnessHearingRange);
      break;
    case AnimalEditorDetailModus.Mouth:
      initiatorController = (BodyPartShapeButtonController)initiator;
      var mouthDefinition = (MouthDefinition)initiatorController.shapeDefinition;
      uiView.ShowMouthStats (mouthDefinition.cryPitch, mouthDefinition.cryLoudness, mouthDefinition.energyCreatedFromOneMeal, mouthDefinition.carnivore);
      break;
    case AnimalEditorDetailModus.Limb:
      initiatorController = (BodyPartShapeButtonController)initiator;
      var limbDefinition = (LimbDefinition)initiatorController.shapeDefinition;
      uiView.ShowLimbStats (limbDefinition.stepSize, limbDefinition.stepPitch, limbDefinition.stepLoudness);
      break;
    case AnimalEditorDetailModus.Eye:
      initiatorController = (BodyPartShapeButtonController)initiator;
      var eyeDefinition = (EyeDefinition)initiatorController.shapeDefinition;
      uiView.ShowEyeStats (eyeDefinition.colorSeeingRange, eyeDefinition.distanceSeeingRange);
      break;
    }
    // The previous modus is recorded only when leaving a modus other than Ear or Mouth. Going from
    // General to Ear stores General, and the later BackToPrevious call returns to General.
    if (animalEditorDetailModus != AnimalEditorDetailModus.Ear && animalEditorDetailModus != AnimalEditorDetailModus.Mouth)
      previousAnimalEditorDetailModus = animalEditorDetailModus;
    animalEditorDetailModus = modus;
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Actions from other objects
  ///////////////////////////////////////////////////////////////////////////////

  public virtual void StartedHoveringShapeCallBack (System.Type t, object initiator)
  {
    // Hovering a shape button shows the stats for that shape's class; other types are ignored.
    if (t == typeof(EarDefinition))
      SetAnimalEditorDetailModus (AnimalEditorDetailModus.Ear, initiator);
    else if (t == typeof(MouthDefinition))
      SetAnimalEditorDetailModus (AnimalEditorDetailModus.Mouth, initiator);
    else if (t == typeof(LimbDefinition))
      SetAnimalEditorDetailModus (AnimalEditorDetailModus.Limb, initiator);
    else if (t == typeof(EyeDefinition))
      SetAnimalEditorDetailModus (AnimalEditorDetailModus.Eye, initiator);
  }

  public virtual void StoppedHoveringShapeCallback (System.Type t, object initiator)
  {
    // Leaving any of the four shape types restores the previously recorded modus, passing no
    // initiator.
    if (t == typeof(EarDefinition) || t == typeof(MouthDefinition) || t == typeof(LimbDefinition) || t == typeof(EyeDefinition))
      BackToPreviousAnimalEditorDetailModus ();
  }

  public virtual void BackToPreviousAnimalEditorDetailModus ()
  {
    SetAnimalEditorDetailModus (previousAnimalEditorDetailModus, null);
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Locking / unlocking functionality
  ///////////////////////////////////////////////////////////////////////////////

  public virtual void UpdateUnlockedFunctionality ()
  {
    // Shows or hides the sense body part tabs according to senseBodyPartsAreUnlocked.
    uiView.SetSenseBodyPartTabsVisibility (senseBodyPartsAreUnlocked);
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Instinct management
  ///////////////////////////////////////////////////////////////////////////////

  public virtual void UpdateInstincts ()
  {
    // Redraws the instinct list. The selected instinct is clamped and shown in the composer only
    // when a selection exists and the list is non-empty.
    instinctView.UpdateInstinctList (animalDefinition.instincts);
    if (instinctView.indexOfSelectedInstinct != -1 && animalDefinition.instincts.Length != 0) {
      MakeSureInstinctIsWithinBoundaries (animalDefinition.instincts [instinctView.indexOfSelectedInstinct]);
      instinctView.UpdateInstinctComposer (animalDefinition.instincts [instinctView.indexOfSelectedInstinct]);
    }
    // Up to four trash can buttons are rebound after each redraw, each with a fixed slot index
    // that the left-press handler uses to remove that instinct.
    if (instinctView.trashCanButtons.Count > 0)
    {
      instinctView.trashCanButtons [0].cursorEntered = Callable (delegate(object sender) {
        hoveredTrashCanButton = sender as HoverToDelegate;
        UITools.AddMoreOpaqueHoverEffectToImage (hoveredTrashCanButton.gameObject.GetComponent<Image> ());
        indexOfHoveredTrashCan = 0;
      });
      instinctView.trashCanButtons [0].cursorLeft = Callable (delegate(object sender) {
        UITools.RemoveMoreOpaqueHoverEffectToImage (hoveredTrashCanButton.gameObject.GetComponent<Image> ());
        hoveredTrashCanButton = null;
        indexOfHoveredTrashCan = -1;
      });
    }
    if (instinctView.trashCanButtons.Count > 1)
    {
      instinctView.trashCanButtons [1].cursorEntered = Callable (delegate(object sender) {
        hoveredTrashCanButton = sender as HoverToDelegate;
        UITools.AddMoreOpaqueHoverEffectToImage (hoveredTrashCanButton.gameObject.GetComponent<Image> ());
        indexOfHoveredTrashCan = 1;
      });
      instinctView.trashCanButtons [1].cursorLeft = Callable (delegate(object sender) {
        UITools.RemoveMoreOpaqueHoverEffectToImage (hoveredTrashCanButton.gameObject.GetComponent<Image> ());
        hoveredTrashCanButton = null;
        indexOfHoveredTrashCan = -1;
      });
    }
    if (instinctView.trashCanButtons.Count > 2)
    {
      instinctView.trashCanButtons [2].cursorEntered = Callable (delegate(object sender) {
        hoveredTrashCanButton = sender as HoverToDelegate;
        UITools.AddMoreOpaqueHoverEffectToImage (hoveredTrashCanButton.gameObject.GetComponent<Image> ());
        indexOfHoveredTrashCan = 2;
      });
      instinctView.trashCanButtons [2].cursorLeft = Callable (delegate(object sender) {
        UITools.RemoveMoreOpaqueHoverEffectToImage (hoveredTrashCanButton.gameObject.GetComponent<Image> ());
        hoveredTrashCanButton = null;
        indexOfHoveredTrashCan = -1;
      });
    }
    if (instinctView.trashCanButtons.Count > 3)
    {
      instinctView.trashCanButtons [3].cursorEntered = Callable (delegate(object sender) {
        hoveredTrashCanButton = sender as HoverToDelegate;
        UITools.AddMoreOpaqueHoverEffectToImage (hoveredTrashCanButton.gameObject.GetComponent<Image> ());
        indexOfHoveredTrashCan = 3;
      });
      instinctView.trashCanButtons [3].cursorLeft = Callable (delegate(object sender) {
        UITools.RemoveMoreOpaqueHoverEffectToImage (hoveredTrashCanButton.gameObject.GetComponent<Image> ());
        hoveredTrashCanButton = null;
        indexOfHoveredTrashCan = -1;
      });
    }
  }

  /// <summary>
  /// Clamps conditionValue into the instinct view's detectable range for its sense, treating a
  /// bound of -1 as no bound. With a highest color of 0.6, a See value of 0.8 becomes 0.6. Only one
  /// side is checked per call because of the else-if.
  /// </summary>
  public virtual void MakeSureInstinctIsWithinBoundaries (InstinctDefinition instinct)
  {
    if (instinct.conditionSense == InstinctConditionSense.See) {
      if (instinct.conditionValue > instinctView.highestDetectableColor && instinctView.highestDetectableColor != -1)
        instinct.conditionValue = instinctView.highestDetectableColor;
      else if (instinct.conditionValue < instinctView.lowestDetectableColor && instinctView.lowestDetectableColor != -1)
        instinct.conditionValue = instinctView.lowestDetectableColor;
    } else if (instinct.conditionSense == InstinctConditionSense.Hear) {
      if (instinct.conditionValue > instinctView.highestDetectablePitch && instinctView.highestDetectablePitch != -1)
        instinct.conditionValue = instinctView.highestDetectablePitch;
      else if (instinct.conditionValue < instinctView.lowestDetectablePitch && instinctView.lowestDetectablePitch != -1)
        instinct.conditionValue = instinctView.lowestDetectablePitch;   
    }
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Existing species
  ///////////////////////////////////////////////////////////////////////////////

  public virtual void AddActionsToClickableAreas ()
  {
    // Binds up to six clickable areas with fixed indexes 0 to 5 on the list's current page. Every
    // area's leave handler resets the index and the highlight.
    var speciesClickableAreas = speciesListView.clickableAreas.ToBuiltin (typeof(HoverToDelegate)) as HoverToDelegate[];
    if (speciesClickableAreas.Length > 0)
      speciesClickableAreas [0].cursorEntered = Callable (delegate(object sender) {
        indexOfHoveredSpecies = 0;
        speciesListView.HighlightClickableArea (0);
      });
    if (speciesClickableAreas.Length > 1)
      speciesClickableAreas [1].cursorEntered = Callable (delegate(object sender) {
        indexOfHoveredSpecies = 1;
        speciesListView.HighlightClickableArea (1);
      });
    if (speciesClickableAreas.Length > 2)
      speciesClickableAreas [2].cursorEntered = Callable (delegate(object sender) {
        indexOfHoveredSpecies = 2;
        speciesListView.HighlightClickableArea (2);
      });
    if (speciesClickableAreas.Length > 3)
      speciesClickableAreas [3].cursorEntered = Callable (delegate(object sender) {
        indexOfHoveredSpecies = 3;
        speciesListView.HighlightClickableArea (3);
      });
    if (speciesClickableAreas.Length > 4)
      speciesClickableAreas [4].cursorEntered = Callable (delegate(object sender) {
        indexOfHoveredSpecies = 4;
        speciesListView.HighlightClickableArea (4);
      });
    if (speciesClickableAreas.Length > 5)
      speciesClickableAreas [5].cursorEntered = Callable (delegate(object sender) {
        indexOfHoveredSpecies = 5;
        speciesListView.HighlightClickableArea (5);
      });
    foreach (HoverToDelegate h2d in speciesClickableAreas)
      h2d.cursorLeft = Callable (delegate(object sender) {
        indexOfHoveredSpecies = -1;
        speciesListView.AllClickableAreasBackToNormal ();
      });
  }

  /// <summary>
  /// Builds a mask over allExistingSpecies marking which species are selectable. A species is
  /// marked when the chosen property lies in [minimumValue, maximumValue], inclusive. For Cry and
  /// Noise, non-animal species are always unmarked; Color applies to every species. With a pitch
  /// range of 0.2 to 0.5, a cry pitch of 0.4 is marked and 0.6 is not.
  /// </summary>
  public virtual void ShowSpeciesListView (HoverToDelegate button, PropertyToSelectWithListView propertyToSelect, float minimumValue, float maximumValue)
  {
    speciesListView.organismObjectFileImporter = organismObjectFileImporter;
    UITools.RemoveDarkHoverEffect (button.gameObject.GetComponent<Image> ());
    speciesListView.changeSpeciesStatusColor = false;
    var selectedSpecies = new bool[allExistingSpecies.Length];
    var currentIndex = 0;
    float valueCurrentProperty = new float ();

    foreach (SpeciesDefinition speciesDefinition in allExistingSpecies) {
      if (propertyToSelect == PropertyToSelectWithListView.Color) {
        valueCurrentProperty = speciesDefinition.exampleOrganism.color;
      }
      else if (propertyToSelect == PropertyToSelectWithListView.Cry) {
        if (!speciesDefinition.isAnimal) {
          selectedSpecies [currentIndex] = false;
          currentIndex++;
          continue;
        }
        valueCurrentProperty = AnimalStats.GetCryPitchForAnimal ((AnimalDefinition)speciesDefinition.exampleOrganism);
      }
      else if (propertyToSelect == PropertyToSelectWithListView.Noise) {
        if (!speciesDefinition.isAnimal) {
          selectedSpecies [currentIndex] = false;
          currentIndex++;
          continue;
        }
        valueCurrentProperty = AnimalStats.GetNoisePitchForAnimal ((AnimalDefinition)speciesDefinition.exampleOrganism);
      }
      if (valueCurrentProperty >= minimumValue && valueCurrentProperty <= maximumValue)
        selectedSpecies [currentIndex] = true;
      else
        selectedSpecies [currentIndex] = false;
      currentIndex++;
    }
    // The list replaces the sidebar and instinct view, and the property is recorded so the later
    // click knows what to copy.
    uiView.SetSideBarVisibility (false);
    view.ResetPerspectivePoint ();
    speciesListView.speciesCanBeUnavailable = false;
    speciesListView.Activate (true, allExistingSpecies, selectedSpecies);
    currentPropertyToSelectWithListView = propertyToSelect;
    AddActionsToClickableAreas ();
    instinctView.Deactivate ();
  }

  /// <summary>
  /// Shows the alert with both name lists and binds its okay button to hoveredMiscButton, which the
  /// left-press handler checks to dismiss it.
  /// </summary>
  public virtual void ShowUnlockedShapesAlert ()
  {
    alertViewController.bodyPartBundles = bodyPartBundles;
    alertViewController.ShowUnlockedShapeNamesAlert (firstTimeUsedShapeNames.ToArray (), firstTimeUnlockedShapeNames.ToArray ());
    alertViewController.unlockedShapeNamesAlert.okayButtonExtraSection.cursorEntered = Callable (delegate(object sender) {
      hoveredMiscButton = alertViewController.unlockedShapeNamesAlert.okayButtonExtraSection;
      UITools.AddDarkHoverEffect (hoveredMiscButton.gameObject.GetComponent<Image> ());
    });
    alertViewController.unlockedShapeNamesAlert.okayButtonExtraSection.cursorLeft = Callable (delegate(object sender) {
      UITools.RemoveDarkHoverEffect (hoveredMiscButton.gameObject.GetComponent<Image> ());
      hoveredMiscButton = null;
    });
  }

  ///////////////////////////////////////////////////////////////////////////////
  // Callables
  ///////////////////////////////////////////////////////////////////////////////

  private class DelegateCallable : Boo.Lang.ICallable
  {
    /// <summary>
    /// Adapts a C# delegate to Boo.Lang.ICallable. Call forwards its argument array through
    /// DynamicInvoke, so the count and types must match the delegate at run time.
    /// processCursorPosition, for example, must be called with a Vector3 and an int.
    /// </summary>
    private readonly System.Delegate target;

    public DelegateCallable (System.Delegate target)
    {
      this.target = target;
    }

    public object Call (object[] args)
    {
      return target.DynamicInvoke (args);
    }
  }

  /// <summary>
  /// The overloads let each inline delegate pick the matching Action shape by parameter count. A
  /// delegate taking a Vector3 becomes an Action&lt;Vector3&gt;, and method groups such as
  /// StartedHoveringShapeCallBack need explicit type arguments.
  /// </summary>
  private static Boo.Lang.ICallable Callable (System.Action action)
  {
    return new DelegateCallable (action);
  }

  private static Boo.Lang.ICallable Callable<T> (System.Action<T> action)
  {
    return new DelegateCallable (action);
  }

  private static Boo.Lang.ICallable Callable<T1, T2> (System.Action<T1, T2> action)
  {
    return new DelegateCallable (action);
  }
}
