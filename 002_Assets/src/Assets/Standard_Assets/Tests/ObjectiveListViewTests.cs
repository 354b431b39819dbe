/*
 * Checks the layout and slider behaviour of ObjectiveListView. Each test builds a fresh component
 * on a new GameObject, gives it a new scroll-content object with a RectTransform, calls one of its
 * show or slider methods and compares positions, names and counts with fixed values. The tests are
 * wrapped in TestCall objects so that GetTests can return them as callables. Each test reports
 * through the inherited Complete or AssertAndComplete, passing its own method. The two prefab
 * fields are assigned from outside and serve as the icon prefabs whose clone names are checked.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ObjectiveListViewTests : TestCollectionObject 
{
    public GameObject objectivePassedPrefab;
    public GameObject objectiveNotYetPassedPrefab;

    /// <summary>
    /// Adapts a parameterless bool method to Boo's ICallable; Call ignores its arguments and
    /// returns the boxed result.
    /// </summary>
    private class TestCall : Boo.Lang.ICallable
    {
        private readonly System.Func<bool> test;

        public TestCall (System.Func<bool> test) {
            this.test = test;
        }

        public object Call (object[] args) {
            return test();
        }
    }
    
    /// <summary>
    /// A new test is a bool method listed here, wrapped in TestCall.
    /// </summary>
    public override Boo.Lang.ICallable[] GetTests () {
        return new Boo.Lang.ICallable[]{
            new TestCall(ShowMileStonesGivesObjectsOnTheCorrectPositionsWithTheCorrectOpacities),
            new TestCall(ShowMainObjectiveShowsTheRightThingsOnTheRightLocations),
            new TestCall(TheSliderIsOnlyActiveWhenNeeded)
        };
    }

    /// <summary>
    /// Shows five milestones. Only the first is completed and has an objective that is currently
    /// met, while the rest have fresh objectives, so the first icon row should use the passed
    /// prefab and a later one the not-yet-passed prefab.
    /// </summary>
    public virtual bool ShowMileStonesGivesObjectsOnTheCorrectPositionsWithTheCorrectOpacities () {
        ObjectiveDefinition objective = new ObjectiveDefinition ();
        objective.currentlyMet = true;
        MilestoneDefinition passedMainObjective = new MilestoneDefinition ();
        passedMainObjective.name = "Name";
        passedMainObjective.objectives = new ObjectiveDefinition[]{objective};
        passedMainObjective.unlocks = new UnlockType[]{UnlockType.BasicPlantBodyparts};
        passedMainObjective.completed = true;
        MilestoneDefinition notPossibleAnymoreButNotPassed = new MilestoneDefinition ();
        notPossibleAnymoreButNotPassed.name = "Name";
        notPossibleAnymoreButNotPassed.objectives = new ObjectiveDefinition[]{new ObjectiveDefinition ()};
        notPossibleAnymoreButNotPassed.unlocks = new UnlockType[]{UnlockType.BasicPlantBodyparts};
        MilestoneDefinition possibleButNotYetPassed = new MilestoneDefinition ();
        possibleButNotYetPassed.name = "Name";
        possibleButNotYetPassed.objectives = new ObjectiveDefinition[]{new ObjectiveDefinition ()};
        possibleButNotYetPassed.unlocks = new UnlockType[]{UnlockType.BasicPlantBodyparts};
        MilestoneDefinition notPossibleAnymore = new MilestoneDefinition ();
        notPossibleAnymore.name = "Name";
        notPossibleAnymore.objectives = new ObjectiveDefinition[]{new ObjectiveDefinition ()};
        notPossibleAnymore.unlocks = new UnlockType[]{UnlockType.BasicPlantBodyparts};
        MilestoneDefinition possibleButNotPassedWithSlider = new MilestoneDefinition ();
        possibleButNotPassedWithSlider.name = "Name";
        possibleButNotPassedWithSlider.objectives = new ObjectiveDefinition[]{new ObjectiveDefinition ()};
        possibleButNotPassedWithSlider.unlocks = new UnlockType[]{UnlockType.BasicPlantBodyparts};
        GameObject test = new GameObject ("ObjectiveListView");
        ObjectiveListView objectiveListView = (ObjectiveListView)test.AddComponent (typeof(ObjectiveListView));
        objectiveListView.objectiveIconOffset = new Vector2 (5f, 26);
        objectiveListView.objectivePassedPrefab = objectivePassedPrefab;
        objectiveListView.objectiveNotYetPassedPrefab = objectiveNotYetPassedPrefab;
        objectiveListView.screenWidth = 200;
        objectiveListView.screenHeight = 200;
        GameObject viewObject = new GameObject ("ScrollViewContent");
        RectTransform scrollViewRect = (RectTransform)viewObject.AddComponent (typeof(RectTransform));
        // sizeDelta is a Vector2, so this Vector3 loses its z; the content is 200 by 200, and the
        // heading is expected at y 100, half that height.
        scrollViewRect.sizeDelta = new Vector3 (200, 200, 0);
        objectiveListView.scrollViewContent = viewObject.transform;

        // Update runs before any icon position is read because, as the second test shows, the icon
        // rows only move sideways in Update.
        objectiveListView.ShowMilestones(new MilestoneDefinition[]{passedMainObjective, notPossibleAnymoreButNotPassed, possibleButNotYetPassed, notPossibleAnymore, possibleButNotPassedWithSlider}, 0, 2);
        objectiveListView.Update();
        // Children are found by sibling index, so these checks depend on the exact order in which
        // ShowMilestones creates objects: heading text at 0, status at 2, icon rows at 3 and 6 and
        // NotAvailableText at 14.
        GameObject mainObjectiveText = viewObject.transform.GetChild(0).gameObject;
        GameObject mainObjectiveStatus = viewObject.transform.GetChild(2).gameObject;

        Transform mainObjective = viewObject.transform.GetChild(3);
        Transform possibleButNotYetPassedObjective = viewObject.transform.GetChild(6);
        GameObject mainObjectiveIcon = mainObjective.GetChild(0).gameObject;
        GameObject possibleButNotYetPassedObjectiveIcon = possibleButNotYetPassedObjective.GetChild(0).gameObject;
        GameObject notAvailableText = viewObject.transform.GetChild(14).gameObject;

        AssertEquals(((Text)mainObjectiveText.GetComponent(typeof(Text))).text, "Name");
        AssertEquals(((RectTransform)mainObjectiveText.GetComponent(typeof(RectTransform))).position, new Vector3(0, 100, 0));
        AssertEquals(((RectTransform)mainObjectiveStatus.GetComponent(typeof(RectTransform))).position, new Vector3(0, 67, 0));

        AssertEquals(mainObjectiveIcon.name, objectivePassedPrefab.name + "(Clone)");
        AssertEquals(possibleButNotYetPassedObjectiveIcon.name, objectiveNotYetPassedPrefab.name + "(Clone)");
        AssertEquals(mainObjectiveIcon.transform.position, new Vector3(-255, 26, 0));
        // The two icon rows share an x of -255 and sit 200 units apart in y (26 and -174).
        AssertEquals(possibleButNotYetPassedObjectiveIcon.transform.position, new Vector3(-255, -174, 0));

        AssertEquals(((RectTransform)notAvailableText.GetComponent(typeof(RectTransform))).position, new Vector3(0, -720, 0));
        AssertEquals(notAvailableText.name, "NotAvailableText");
        return (Complete(System.Reflection.MethodBase.GetCurrentMethod()));
    }

    /// <summary>
    /// Checks what ShowMainObjective records in mainObjectiveItems for a scenario whose objective
    /// has a deadline of 3. deadlineIconPrefab is filled with the passed prefab so that a deadline
    /// icon can be created. Five items are expected, the fifth being that icon.
    /// </summary>
    public virtual bool ShowMainObjectiveShowsTheRightThingsOnTheRightLocations () {
        GameObject test = new GameObject ("ObjectiveListView");
        ObjectiveListView objectiveListView = (ObjectiveListView)test.AddComponent (typeof(ObjectiveListView));
        objectiveListView.objectivePassedPrefab = objectivePassedPrefab;
        objectiveListView.objectiveNotYetPassedPrefab = objectiveNotYetPassedPrefab;
        objectiveListView.deadlineIconPrefab = objectivePassedPrefab;
        objectiveListView.objectiveIconOffset = new Vector2 (5f, 26);
        GameObject viewObject = new GameObject ("ScrollViewContent");
        RectTransform scrollViewRect = (RectTransform)viewObject.AddComponent (typeof(RectTransform));
        // With content 100 high the first item is expected at y 50, again half the height.
        scrollViewRect.sizeDelta = new Vector3 (100, 100, 100);
        objectiveListView.scrollViewContent = viewObject.transform;
        ScenarioDefinition scenario = new ScenarioDefinition();
        scenario.description = "test";
        scenario.objective = new ObjectiveDefinition();
        scenario.objective.deadline = 3;
        objectiveListView.ShowMainObjective(scenario);
        GameObject mainObjective = objectiveListView.mainObjectiveItems[0] as GameObject;
        GameObject possibleButNotYetPassedObjective = objectiveListView.mainObjectiveItems[1] as GameObject;
        GameObject whyNotMetText = objectiveListView.mainObjectiveItems[2] as GameObject;
        GameObject deadlineIcon = objectiveListView.mainObjectiveItems[4] as GameObject;
        Transform possibleButNotYetPassedObjectiveRowIcon = possibleButNotYetPassedObjective.transform.GetChild(0);

        AssertEquals(objectiveListView.mainObjectiveItems.Count, 5);
        AssertEquals(mainObjective.transform.position, new Vector3(0, 50, 0));
        AssertEquals(whyNotMetText.transform.position, new Vector3(0, -160, 0));
        AssertEquals(deadlineIcon.transform.position, new Vector3(-110, -250, 0));
        // Read before Update, the row icon still sits at x 0; the next check expects x -205 after
        // Update, so the horizontal placement happens there.
        AssertEquals(possibleButNotYetPassedObjectiveRowIcon.position, new Vector3(0, -160 ,0));
        objectiveListView.Update();
        AssertEquals(possibleButNotYetPassedObjectiveRowIcon.position, new Vector3(-205, -160, 0));
        return(Complete(System.Reflection.MethodBase.GetCurrentMethod()));
    }

    /// <summary>
    /// Passes only if the slider stays hidden when screenHeight is very large and becomes active
    /// when it is small. UpdateWhetherSliderIsNeeded runs before each SetSliderActivity(true) so
    /// that the need is re-evaluated for the new height first.
    /// </summary>
    public virtual bool TheSliderIsOnlyActiveWhenNeeded () {
        GameObject test = new GameObject ("ObjectiveListView");
        ObjectiveListView objectiveListView = (ObjectiveListView)test.AddComponent (typeof(ObjectiveListView));
        objectiveListView.slider = (Slider)new GameObject ("Slider").AddComponent (typeof(Slider));
        // Starting inactive means statusHigh can only be true if SetSliderActivity turned the
        // slider on.
        objectiveListView.slider.gameObject.SetActive(false);
        GameObject viewObject = new GameObject ("ScrollViewContent");
        RectTransform scrollViewRect = (RectTransform)viewObject.AddComponent (typeof(RectTransform));
        scrollViewRect.sizeDelta = new Vector3 (100, 100, 100);
        objectiveListView.scrollViewContent = viewObject.transform;
        objectiveListView.screenHeight = 500000;
        objectiveListView.UpdateWhetherSliderIsNeeded();
        objectiveListView.SetSliderActivity(true);
        bool statusHigh = objectiveListView.slider.gameObject.activeSelf;
        // A height of 50 is below the 100-high content, so here the slider is expected to become
        // active.
        objectiveListView.screenHeight = 50;
        objectiveListView.UpdateWhetherSliderIsNeeded();
        objectiveListView.SetSliderActivity(true);
        bool statusLow = objectiveListView.slider.gameObject.activeSelf;
        return(AssertAndComplete(!statusHigh && statusLow, System.Reflection.MethodBase.GetCurrentMethod()));
    }
}
