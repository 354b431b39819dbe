/*
 * Play-mode checks of how the save-game controller sets up scenarios: unlock checks as milestones
 * complete, the sandbox's own config, and when the tutorial delays a step behind the main
 * objective. Each test loads the scenario bundles with an AssetBundleController, hands them to a
 * new SaveGameController, picks a scenario with SetScenario, asserts, then closes all bundles and
 * reports through Complete. GetTests exposes the three tests as ICallable objects wrapped in
 * TestCallable.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class SaveGameControllerTests : TestCollectionObject
{
    public override ICallable[] GetTests() => new ICallable[] { new TestCallable(UnlockChecksReturnTheCorrectResults), new TestCallable(TheSandboxPlaysWithItsOwnConfig), new TestCallable(TheTutorialWaitsOnlyForAShownMainObjective) };

    public virtual bool UnlockChecksReturnTheCorrectResults()
    {
        AssetBundleController assetBundleController = new AssetBundleController();
        assetBundleController.Start();
        SaveGameController saveGameController = new SaveGameController();
        saveGameController.scenarioBundles = assetBundleController.scenarioBundles;
        saveGameController.debugScenarioWithIndex = 0;
        saveGameController.Start();
        saveGameController.SetScenario(0);

        // Results are gathered first and asserted together at the end, so the state after each
        // milestone is read before the next one is marked complete.
        bool onFirstMilestone1 = saveGameController.CheckWhetherComplexPlantBodyPartsAreAlreadyUnlocked();
        bool onFirstMilestone2 = saveGameController.CheckWhetherSculptingToolsAreAlreadyUnlocked();

        // Milestones are completed in order; the asserts expect sculpting tools to unlock after
        // the first milestone and complex plant body parts only after the second.
        saveGameController.currentScenario.milestones[0].completed = true;

        bool onSecondMilestone1 = saveGameController.CheckWhetherComplexPlantBodyPartsAreAlreadyUnlocked();
        bool onSecondMilestone2 = saveGameController.CheckWhetherSculptingToolsAreAlreadyUnlocked();

        saveGameController.currentScenario.milestones[1].completed = true;

        bool onThirdMilestone1 = saveGameController.CheckWhetherComplexPlantBodyPartsAreAlreadyUnlocked();
        bool onThirdMilestone2 = saveGameController.CheckWhetherSculptingToolsAreAlreadyUnlocked();

        AssertEquals(onFirstMilestone1, false);
        AssertEquals(onFirstMilestone2, false);
        AssertEquals(onSecondMilestone1, false);
        AssertEquals(onSecondMilestone2, true);
        AssertEquals(onThirdMilestone1, true);
        AssertEquals(onThirdMilestone2, true);

        assetBundleController.CloseAllBundles();
        return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
    }

    public virtual bool TheSandboxPlaysWithItsOwnConfig()
    {
        AssetBundleController assetBundleController = new AssetBundleController();
        assetBundleController.Start();
        SaveGameController saveGameController = new SaveGameController();
        saveGameController.scenarioBundles = assetBundleController.scenarioBundles;
        // No Start call here: index 999 is expected to pick the sandbox config rather than a
        // numbered scenario.
        saveGameController.SetScenario(999);

        AssertEquals(saveGameController.currentScenario.index, 999);
        AssertEquals(saveGameController.currentScenario.sandBoxModus, true);
        AssertEquals(saveGameController.currentScenario.milestones.Length, 0);
        AssertEquals(saveGameController.currentScenario.sexualPlantOrgansEnabled, true); //the first scenario's is false

        assetBundleController.CloseAllBundles();
        return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
    }

    public virtual bool TheTutorialWaitsOnlyForAShownMainObjective()
    {
        AssetBundleController assetBundleController = new AssetBundleController();
        assetBundleController.Start();
        SaveGameController saveGameController = new SaveGameController();
        saveGameController.scenarioBundles = assetBundleController.scenarioBundles;
        saveGameController.SetScenario(2); //the valley: its bark step starts with a pause
        PlantEditorController plantEditorController = new PlantEditorController();
        // The plant editor gets just what the tutorial step needs: a main objective view and an
        // empty list instead of a null one.
        plantEditorController.mainObjectiveView = new MainObjectiveView();
        plantEditorController.firstTimeUnlockedShapeNames = new System.Collections.Generic.List<string>();
        saveGameController.plantEditorController = plantEditorController;

        // With the main objective on screen, the step is parked in delayedTutorialStep rather than
        // queued for after initialization.
        plantEditorController.mainObjectiveView.active = true;
        saveGameController.ShowTutorialStepIfInScene(TutorialScene.PlantEditor);
        AssertEquals(plantEditorController.delayedTutorialStep, "bark"); //shown after the main objective's Let's go

        plantEditorController.mainObjectiveView.active = false; //back in the editor from the world
        saveGameController.ShowTutorialStepIfInScene(TutorialScene.PlantEditor);
        AssertEquals(plantEditorController.delayedTutorialStep, string.Empty);
        AssertEquals(plantEditorController.tutorialStepToShowAfterInitialization, "bark");

        SaveGameController loadedGame = new SaveGameController();
        loadedGame.scenarioBundles = assetBundleController.scenarioBundles;
        // The flag is set before SetScenario, which is the case the phase-pause assert checks for
        // a loaded game.
        loadedGame.mainObjectiveHasBeenShown = true;
        loadedGame.SetScenario(2);
        AssertEquals(loadedGame.tutorialController.phases[0].startWithPause, false); //what the OverallController's load shows it with

        assetBundleController.CloseAllBundles();
        return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Adapts a Func&lt;bool&gt; to ICallable; Call ignores its arguments and returns the test's
    /// bool, boxed.
    /// </summary>
    private class TestCallable : ICallable
    {
        private readonly System.Func<bool> test;

        public TestCallable(System.Func<bool> test)
        {
            this.test = test;
        }

        public object Call(object[] args)
        {
            return test();
        }
    }
}
