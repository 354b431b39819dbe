using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class SaveGameControllerTests : TestCollectionObject
{
    public override ICallable[] GetTests() => new ICallable[] { new TestCallable(UnlockChecksReturnTheCorrectResults) };

    public virtual bool UnlockChecksReturnTheCorrectResults()
    {
        AssetBundleController assetBundleController = new AssetBundleController();
        assetBundleController.Start();
        SaveGameController saveGameController = new SaveGameController();
        saveGameController.scenarioBundles = assetBundleController.scenarioBundles;
        saveGameController.debugScenarioWithIndex = 0;
        saveGameController.Start();
        saveGameController.SetScenario(0);

        bool onFirstMilestone1 = saveGameController.CheckWhetherComplexPlantBodyPartsAreAlreadyUnlocked();
        bool onFirstMilestone2 = saveGameController.CheckWhetherSculptingToolsAreAlreadyUnlocked();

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
