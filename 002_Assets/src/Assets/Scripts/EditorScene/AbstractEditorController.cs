/*
 * Holds the shared state of an organism editor: the selected and hovered mode button and body-part
 * tab, the dragged handle, the hovered connection area, the joint dots and one list of shape
 * button controllers per body-part tab. Cursor input is turned into clamped displacements and step
 * indices with help from abstractView, and each joint dot update is passed on to the view for
 * every dot in jointDotControllers. Body-part tabs are filled by a recursive walk over a
 * parent-to-children table, and SelectBodyPartTab later reads that list into parallel arrays for
 * abstractUIView. Start must run before any unlock check, because it creates the lists that
 * CheckWhetherShapeWithNameIsUnlocked appends to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class AbstractEditorController : MonoBehaviour
{
	public AbstractEditorView abstractView; 
	public AbstractEditorUIView abstractUIView;
	public SoundEffectController soundEffectController;
	public AbstractUserInputController userInputController;
	public Conductor musicConductor;

	public bool sandBoxModus = false;

	/// <summary>
	/// Multiplies the cursor distance in CalculateDisplacementFromDistanceToCursor before the
	/// result is clamped to plus or minus maximumDisplacement.
	/// </summary>
	public float cursorDistanceToOrganismDisplacementFactor = 0.3f;
	public float maximumDisplacement = 3;
	public string bodyPartsFolder = "Resources/BodyParts/";


	[HideInInspector]
	public Array availableBodyParts;

    [HideInInspector]
    public Array[] bodyPartShapeButtonControllersPerTab;

    public float sceneFadeOutTime = 0.3f;
	
	[HideInInspector]
	public HandleController handleCurrentlyBeingDragged = null;

	[HideInInspector]
	public ConnectionArea connectionAreaCurrentlyHovered = null;

	[HideInInspector]
	public Array jointDotControllers = new Array();

	public float minimumSimilarityToBelongToSpecies = 0.97f;

	[HideInInspector]
	public bool rotatingCamera = false;
	[HideInInspector]
	public Vector3 lastCursorPositionWhenRotating;
	[HideInInspector]
	public int indexOfSelectedModeButton = -1;
	[HideInInspector]
	public int indexOfHoveredModeButton = -1;
	[HideInInspector]
	public int indexOfSelectedBodyPartTab = -1;
	[HideInInspector]
	public int indexOfHoveredBodyPartTab = -1;
	[HideInInspector]
	public string[] bodyPartShapeNamesInSpeciesBeingEdited;
	[HideInInspector]
	public bool debugAllBodyPartShapesAvailable = false;

	[HideInInspector]
	public Boo.Lang.ICallable delayingFunction;
	[HideInInspector]
	public float delayedFunctionUntil = -1;

	[HideInInspector]
	public SpeciesDefinition[] existingPlantSpecies = new SpeciesDefinition[0];
	[HideInInspector]
	public SpeciesDefinition[] existingAnimalSpecies = new SpeciesDefinition[0];
	[HideInInspector]
	public SpeciesDefinition[] allExistingSpecies = new SpeciesDefinition[0];

	// this structure is used to sort the shapes for bodyPartTabs in order for parents to have nrOfChilden smaller or equal to theirs
	[HideInInspector]
	public Hashtable parentChildRelationsForShapesInCurrentBodyPartTab;

	[HideInInspector]
	public Boo.Lang.ICallable checkIfShapeNameIsJustUnlocked;

	/// <summary>
	/// Names are added on every first-time hit without a duplicate check, while
	/// firstTimeUsedShapeNames keeps each parent name once.
	/// </summary>
	[HideInInspector]
	public List<string> firstTimeUnlockedShapeNames;
	[HideInInspector]
	public List<string> firstTimeUsedShapeNames;

	public virtual void Start()
	{
		// Reset on every Start; SelectBodyPartTab takes a parameter of the same name that hides
		// this field.
		debugAllBodyPartShapesAvailable = false;

		indexOfSelectedModeButton = 0;
		indexOfHoveredModeButton = -1;
		indexOfSelectedBodyPartTab = -1;
		indexOfHoveredBodyPartTab = -1;

		handleCurrentlyBeingDragged = null;
		connectionAreaCurrentlyHovered = null;

		// Created here, so a first-time unlock reported before Start would call Add on a null
		// list.
		firstTimeUnlockedShapeNames = new List<string>();
		firstTimeUsedShapeNames = new List<string>();
	}

	public virtual float CalculateDisplacementFromDistanceToCursor(float distanceToCursor, float startingDisplacement)
	{
		float newDisplacement;
		// Example: with factor 0.3 and startingDisplacement 1, a distance of 10 gives 4, clamped
		// to 3; a distance of -20 gives -5, clamped to -3.
		newDisplacement = startingDisplacement + distanceToCursor * cursorDistanceToOrganismDisplacementFactor;
		if (newDisplacement > maximumDisplacement)
			newDisplacement = maximumDisplacement;
		else if (newDisplacement < -maximumDisplacement)
			newDisplacement = -maximumDisplacement;
		
		return newDisplacement;
	}

	public virtual int UpdateStepIndexAndReturnDifferenceToPreviousStepIndex(Vector3 cursorPosition, StepHandleController handleController)
	{
		// The cursor is projected onto the handle's movement line, turned into a local distance
		// from the start position, mapped to a step index by the view, and the handle controller
		// stores it and returns the change.
		var view = handleController.view as StepHandleView;
		Vector3 pointOnMovementLine = abstractView.CursorPositionToCoordinateOnHandleViewMovementLine(cursorPosition, view);
		float localDistance = view.CalculateLocalDistanceBetweenStartPositionAndPointOnMovementLine(pointOnMovementLine);

		int newStepIndex = abstractView.DistanceBetweenCursorAndHandleToNewStepIndex(localDistance);
		return handleController.UpdateStepIndexAndReturnDifferenceToPreviousStepIndex(newStepIndex);
	}

	public virtual void UpdateJointDotPositions()
	{
		// Each dot's own index is passed so the view can place that dot; the size and opacity
		// loops below work the same way.
		foreach (JointDotController jointDotController in jointDotControllers)
		{
			abstractView.UpdateJointDotPosition(jointDotController.view as JointDotView, jointDotController.index);
		}
	}

	public virtual void UpdateJointDotSizes()
	{
		foreach (JointDotController jointDotController in jointDotControllers)
		{
			abstractView.UpdateJointDotSize(jointDotController.view as JointDotView, jointDotController.index);
		}
	}

	public virtual void UpdateJointDotOpacitiesForCursorPosition(Vector3 cursorPosition)
	{
		foreach (JointDotController jointDotController in jointDotControllers)
		{
			abstractView.UpdateJointDotOpacityForCursorPosition(jointDotController.view as JointDotView, cursorPosition);
		}
	}

	public virtual void SetJointDotActivity(bool active)
	{
		JointDotView view = null;

		foreach (JointDotController jointDotController in jointDotControllers)
		{
			view = jointDotController.view as JointDotView;
			view.SetActive(active);
		}
	}

	#region abstractUIView interaction

	public virtual void BindAllOrderedTabButtonActions()
	{
		// Hovering highlights a tab only when it is not the selected one, so the Selected state is
		// never overwritten, while the hovered index is always set.
		abstractUIView.orderedTabButtons[0].cursorEntered = new CallableDelegate(delegate(object sender){
			if (indexOfSelectedBodyPartTab != 0)
				abstractUIView.SetBodyPartTabState(0, ButtonState.Hovered);
			indexOfHoveredBodyPartTab = 0;
		});
		abstractUIView.orderedTabButtons[1].cursorEntered = new CallableDelegate(delegate(object sender){
			if (indexOfSelectedBodyPartTab != 1)
				abstractUIView.SetBodyPartTabState(1, ButtonState.Hovered);
			indexOfHoveredBodyPartTab = 1;
		});
		abstractUIView.orderedTabButtons[2].cursorEntered = new CallableDelegate(delegate(object sender){
			if (indexOfSelectedBodyPartTab != 2)
				abstractUIView.SetBodyPartTabState(2, ButtonState.Hovered);
			indexOfHoveredBodyPartTab = 2;
		});
		abstractUIView.orderedTabButtons[3].cursorEntered = new CallableDelegate(delegate(object sender){
			if (indexOfSelectedBodyPartTab != 3)
				abstractUIView.SetBodyPartTabState(3, ButtonState.Hovered);
			indexOfHoveredBodyPartTab = 3;
		});
		
		
		// Leaving sets the hovered index to -1 whichever tab it was, and restores Normal only for
		// tabs that are not selected.
		abstractUIView.orderedTabButtons[0].cursorLeft = new CallableDelegate(delegate(object sender){
			if (indexOfSelectedBodyPartTab != 0)
				abstractUIView.SetBodyPartTabState(0, ButtonState.Normal);
			indexOfHoveredBodyPartTab = -1;
		});
		abstractUIView.orderedTabButtons[1].cursorLeft = new CallableDelegate(delegate(object sender){
			if (indexOfSelectedBodyPartTab != 1)
				abstractUIView.SetBodyPartTabState(1, ButtonState.Normal);
			indexOfHoveredBodyPartTab = -1;
		});
		abstractUIView.orderedTabButtons[2].cursorLeft = new CallableDelegate(delegate(object sender){
			if (indexOfSelectedBodyPartTab != 2)
				abstractUIView.SetBodyPartTabState(2, ButtonState.Normal);
			indexOfHoveredBodyPartTab = -1;
		});
		abstractUIView.orderedTabButtons[3].cursorLeft = new CallableDelegate(delegate(object sender){
			if (indexOfSelectedBodyPartTab != 3)
				abstractUIView.SetBodyPartTabState(3, ButtonState.Normal);
			indexOfHoveredBodyPartTab = -1;
		});

		// The first four tabs are bound without a check, so orderedTabButtons needs at least four
		// entries; a fifth is optional.
		if (abstractUIView.orderedTabButtons.Length > 4)
		{
			abstractUIView.orderedTabButtons[4].cursorEntered = new CallableDelegate(delegate(object sender){
				if (indexOfSelectedBodyPartTab != 4)
					abstractUIView.SetBodyPartTabState(4, ButtonState.Hovered);
				indexOfHoveredBodyPartTab = 4;
			});

			abstractUIView.orderedTabButtons[4].cursorLeft = new CallableDelegate(delegate(object sender){
				if (indexOfSelectedBodyPartTab != 4)
					abstractUIView.SetBodyPartTabState(4, ButtonState.Normal);
				indexOfHoveredBodyPartTab = -1;
			});
		}
	}

    
	#endregion

	#region bodyPart utilities

	public virtual string[] GetShapeNamesForBodyPartClass(string bodyPartClassName)
	{
		return OrganismDefinition.GetShapeNamesForBodyPartClass(bodyPartsFolder, bodyPartClassName);
	}

	public virtual void CreateBodyPartShapeButtonControllersAfterParent(string parentName, Hashtable childrenOverview, Hashtable bodyPartShapeButtonControllers, int bodyPartIndex)
	{
		// Kept in a field so CompareNrOfChildrenForBodyPartShapeNames can read child counts while
		// sorting; it reflects only the tab built most recently.
		parentChildRelationsForShapesInCurrentBodyPartTab = childrenOverview;

		string[] childrenOfParent = ChildrenNamesIn(childrenOverview, parentName);

		if (childrenOfParent != null)
		{
			// Only parents with exactly three children are reordered. Example: children X, Y, Z
			// with 0, 2 and 1 children sort to Y, Z, X and end up as Y, X, Z.
			if (childrenOfParent.Length == 3)
			{
				System.Array.Sort<string>(childrenOfParent, CompareNrOfChildrenForBodyPartShapeNames);
				// switch locations of smallest and biggest child because of how body part shapes are laid out in AbstractEditorView.LayoutBodyPartShapeButtonsForOrderedNames
				childrenOfParent = new string[] {childrenOfParent[0], childrenOfParent[2], childrenOfParent[1]};
			}
		}



		if (childrenOfParent != null)
		{
			List<string> childrenToContinueWith = new List<string>();

			foreach (string childName in childrenOfParent)
			{
				// Every child of this parent is pushed before any grandchild, and the parent
				// itself is not pushed here. A name missing from bodyPartShapeButtonControllers
				// pushes null, since a Hashtable returns null for an absent key.
				bodyPartShapeButtonControllersPerTab[bodyPartIndex].Push(bodyPartShapeButtonControllers[childName]);
				
				if (childrenOverview.ContainsKey(childName))
					childrenToContinueWith.Add(childName);
			}

			foreach (string childToContinueWith in childrenToContinueWith)
			{
				// Recursion stops at names with no entry in childrenOverview, so the table must
				// not contain a cycle.
				CreateBodyPartShapeButtonControllersAfterParent(childToContinueWith, childrenOverview, bodyPartShapeButtonControllers, bodyPartIndex);
			}
		}
	}

	public virtual int CompareNrOfChildrenForBodyPartShapeNames(string itemA, string itemB)
	{
		int lengthOfA = 0;
		int lengthOfB = 0;

		string[] arrayA = ChildrenNamesIn(parentChildRelationsForShapesInCurrentBodyPartTab, itemA);
		string[] arrayB = ChildrenNamesIn(parentChildRelationsForShapesInCurrentBodyPartTab, itemB);

		if (arrayA != null)
			lengthOfA = arrayA.Length;

		if (arrayB != null)
			lengthOfB = arrayB.Length;

		// Returns -1 when A has more children, 1 when fewer and 0 when equal, so sorting puts
		// larger counts first; a name without an entry counts as zero children.
		return lengthOfA <= lengthOfB ? (lengthOfA >= lengthOfB ? 0 : 1 ) : -1;
	}

	// the editors store the children per parent as UnityScript Arrays, callers may pass string[]
	public virtual string[] ChildrenNamesIn(Hashtable childrenOverview, string parentName)
	{
		Array children = childrenOverview[parentName] as Array;
		// A UnityScript Array entry is converted to string[]; otherwise the entry is cast to
		// string[], and a missing key or any other type gives null.
		return children != null ? children.ToBuiltin(typeof(string)) as string[] : childrenOverview[parentName] as string[];
	}

	public virtual bool CheckWhetherShapeWithNameIsUnlocked(string ownName, string parentName)
	{
		// A shape with an empty parent name is a root shape and always counts as unlocked.
		if (parentName == string.Empty)
			return true;
		else
		{
			if (bodyPartShapeNamesInSpeciesBeingEdited != null)
			{
				foreach (string nameOfShape in bodyPartShapeNamesInSpeciesBeingEdited)
				{
					// if either the own or the parentName is in the list of shapes for the species being edited
					if (ownName == nameOfShape || parentName == nameOfShape)
					{
						// check whether it's the first time that the shapeName we're looking for is unlocked
						if (checkIfShapeNameIsJustUnlocked != null && Boo.Lang.Runtime.RuntimeServices.ToBool(checkIfShapeNameIsJustUnlocked.Call(new object[] { ownName })))
						{
							// The own name is recorded on each such hit; the parent is added to
							// firstTimeUsedShapeNames only when not already listed.
							firstTimeUnlockedShapeNames.Add(ownName);
							
							bool parentNameIsAlreadyRegistered = false;
							
							foreach (string usedParentName in firstTimeUsedShapeNames)
							{
								if (usedParentName == parentName)
								{
									parentNameIsAlreadyRegistered = true;
									break;
								}
							}
							
							if (!parentNameIsAlreadyRegistered)
								firstTimeUsedShapeNames.Add(parentName);
						}

						// Returns true on the first match, whether or not
						// checkIfShapeNameIsJustUnlocked is set.
						return true;
					}
				}
			}
		}

		// Reached when the species shape list is null or neither name appears in it.
		return false;
	}

	public virtual void AddChildrenToShapeButtons(Hashtable childrenNamesPerParent, int bodyPartIndex)
	{
		Array array = null;

		// Controllers whose shape has no Array entry keep their previous childrenNames; unlike
		// ChildrenNamesIn, string[] entries are ignored here.
		foreach(BodyPartShapeButtonController invisibleShapeButtonController in bodyPartShapeButtonControllersPerTab[bodyPartIndex])
		{
			array = childrenNamesPerParent[invisibleShapeButtonController.shapeName] as Array;
			if (array != null)
			{
				invisibleShapeButtonController.childrenNames = array.ToBuiltin(typeof(string)) as string[];
			}
		}
	}

	public virtual GameObject[] SelectBodyPartTab(int tabIndex, string bodyPartName, bool debugAllBodyPartShapesAvailable)
	{
		indexOfSelectedBodyPartTab = tabIndex;
		
		// The tab state update is skipped when the view or its tab buttons are missing, yet the
		// final call still uses abstractUIView.
		if (abstractUIView != null && abstractUIView.orderedTabButtons != null)
			abstractUIView.SetBodyPartTabState(indexOfSelectedBodyPartTab, ButtonState.Selected);

		// tabIndex must be a valid index into bodyPartShapeButtonControllersPerTab, and the tab's
		// Array must already exist.
		Array bodyPartShapeButtonControllersOfTab = bodyPartShapeButtonControllersPerTab[indexOfSelectedBodyPartTab];
		
		// parallel arrays for shapeNames, whether each shapeName is unlocked, the generationIndex and a Hashtable with children per shapeName
		string[] bodyPartShapeNamesInTab = new string[bodyPartShapeButtonControllersOfTab.length];
		bool[] bodyPartShapeNameIsUnlocked = new bool[bodyPartShapeButtonControllersOfTab.length];
		int[] bodyPartShapeNameGenerationIndex = new int[bodyPartShapeButtonControllersOfTab.length];
		Hashtable childrenNamesPerParent = new Hashtable();
		
		int bodyPartIndex = 0;
		foreach(BodyPartShapeButtonController invisibleShapeButtonController in bodyPartShapeButtonControllersOfTab)
		{
			bodyPartShapeNamesInTab[bodyPartIndex] = invisibleShapeButtonController.shapeName;
			bodyPartShapeNameGenerationIndex[bodyPartIndex] = invisibleShapeButtonController.generationIndex;
			childrenNamesPerParent[invisibleShapeButtonController.shapeName] = invisibleShapeButtonController.childrenNames;
			
			// The parameter, not the field, is read here; it or sandBoxModus unlocks every shape,
			// otherwise the controller's own flag decides.
			if (debugAllBodyPartShapesAvailable || sandBoxModus)
				bodyPartShapeNameIsUnlocked[bodyPartIndex] = true;
			else
				bodyPartShapeNameIsUnlocked[bodyPartIndex] = invisibleShapeButtonController.unlocked;
			
			bodyPartIndex++;
		}
		
		// Returns the GameObjects abstractUIView creates from the parallel arrays built in the
		// loop.
		return abstractUIView.GenerateBodyPartShapeButtonsForNames(bodyPartName, bodyPartShapeNamesInTab, bodyPartShapeNameIsUnlocked, bodyPartShapeNameGenerationIndex, childrenNamesPerParent);
	}

	#endregion
}
