/*
 * Exercises AmountVisualizationView through its public fields and UpdateView, checking child
 * counts, icon positions and which prefab was used. Each scenario reuses one view. Unity destroys
 * children only at the end of the frame, so old children stay counted, the expected counts grow
 * cumulatively, and new children are read at the end of the child list.
 */
using UnityEngine;
using System.Reflection;

[System.Serializable]
public class AmountVisualizationViewTests : TestCollectionObject{
    public GameObject prefab;
    public GameObject highlightedPrefab;
    
    /// <summary>
    /// Lists the test methods, wrapped as TestCallable, for the TestCollectionObject runner.
    /// </summary>
    public override Boo.Lang.ICallable[] GetTests(){
        return new Boo.Lang.ICallable[]{new TestCallable(UpdatingTheViewLeadsToTheCorrectAmountOfObjectsOnTheCorrectLocation), new TestCallable(WhenAHighlightedPrefabIsProvidedItIsUsed)};
    }
    
    public virtual AmountVisualizationView CreateAmountVisualizationView(string name){
        GameObject gameObject = new GameObject(name);
        gameObject.AddComponent<AmountVisualizationView>();
        // Adding RectTransform replaces the default Transform; the view reads it through
        // GetComponent<RectTransform>.
        gameObject.AddComponent<RectTransform>();
        return gameObject.GetComponent<AmountVisualizationView>();
    }
    
    public virtual bool UpdatingTheViewLeadsToTheCorrectAmountOfObjectsOnTheCorrectLocation(){
        AmountVisualizationView visualization = this.CreateAmountVisualizationView("vis test 1");
        visualization.amount = 4;
        visualization.distanceBetweenObjectsFactor = 0.025f;
        visualization.screenSizeInfluencesDistanceBetweenObjects = true;
        // UpdateView is called directly, so the screen size is supplied here instead of through
        // Start.
        visualization.screenWidth = 100;
        visualization.screenHeight = 100;
        visualization.prefab = this.prefab;
        visualization.UpdateView();
        this.AssertEquals(visualization.transform.childCount, 4);
        // Spacing 2.5, row width 8.3 and default rect width 100 give 45.85 + 3 * 2.5 = 53.35.
        this.AssertSmallDistance(visualization.transform.GetChild(3).position, new Vector3(53.4f, 0, 0));
        visualization.amount = 7; //Should no longer be displayed as a row but with text
        visualization.UpdateView();
        // The 4 old icons plus the new label and icon.
        this.AssertEquals(visualization.transform.childCount, 6);
        // Label at 0.25 and icon at 0.75 of the width 100 * 100 * 0.001 = 10.
        this.AssertSmallDistance(visualization.transform.GetChild(4).position, new Vector3(2.5f, 0, 0));
        this.AssertSmallDistance(visualization.transform.GetChild(5).position, new Vector3(7.5f, 0, 0));
        visualization.showTextIfNeeded = false; //Should only show the image part
        visualization.UpdateView();
        // Only one icon is added this time.
        this.AssertEquals(visualization.transform.childCount, 7);
        this.AssertSmallDistance(visualization.transform.GetChild(6).position, new Vector3(7.5f, 0, 0));
        visualization.amount = 1.1f; //when amount is a non whole number
        visualization.UpdateView();
        // 1.1 rounds up to 2, adding two icons to the 7.
        this.AssertEquals(visualization.transform.childCount, 9); //rounded up to next full number
        this.AssertEquals(visualization.lastPrefabWasHalvePrefab, false);
        visualization.amount = 1.6f;
        visualization.UpdateView();
        this.AssertEquals(visualization.transform.childCount, 11); //rounded up to next full number
        this.AssertEquals(visualization.lastPrefabWasHalvePrefab, false);
        visualization.halvePrefab = this.prefab;
        visualization.amount = 1.1f;
        visualization.UpdateView();
        // 1.1 rounds to 1.5: a full icon, then a half icon, so the flag ends true.
        this.AssertEquals(visualization.transform.childCount, 13); //rounded up to next half number
        this.AssertEquals(visualization.lastPrefabWasHalvePrefab, true);
        visualization.amount = 1.6f;
        visualization.UpdateView();
        // 1.6 rounds to 2.0, so the last slot is full and the flag ends false.
        this.AssertEquals(visualization.transform.childCount, 15); //rounded up to next half number
        this.AssertEquals(visualization.lastPrefabWasHalvePrefab, false);
        visualization = this.CreateAmountVisualizationView("vis test 2");
        visualization.amount = 4;
        visualization.center = false;
        visualization.distanceBetweenObjectsFactor = 0.025f;
        visualization.screenSizeInfluencesDistanceBetweenObjects = true;
        visualization.screenWidth = 100;
        visualization.screenHeight = 100;
        visualization.prefab = this.prefab;
        visualization.UpdateView();
        // Without centering, the row starts at the object's own position, so icons lie at i * 2.5.
        this.AssertSmallDistance(visualization.transform.GetChild(0).position, new Vector3(0, 0, 0));
        this.AssertSmallDistance(visualization.transform.GetChild(1).position, new Vector3(2.5f, 0, 0));
        this.AssertSmallDistance(visualization.transform.GetChild(3).position, new Vector3(7.5f, 0, 0));
        return this.Complete(MethodBase.GetCurrentMethod());
    }
    
    public virtual bool WhenAHighlightedPrefabIsProvidedItIsUsed(){
        AmountVisualizationView visualization = this.CreateAmountVisualizationView("vis test 2");
        visualization.amount = 3;
        visualization.indexToHighlight = 1;
        visualization.prefab = this.prefab;
        visualization.UpdateView();
        visualization.highlightedPrefab = this.highlightedPrefab;
        // The first call adds three plain icons at indices 0 to 2. The second adds three more,
        // with the highlighted one at 1 + 3 = 4.
        visualization.UpdateView();
        // Instantiate names each copy after its prefab plus "(Clone)".
        return this.AssertAndComplete(visualization.transform.GetChild(1).name == prefab.name + "(Clone)" && visualization.transform.GetChild(4).name == highlightedPrefab.name + "(Clone)", MethodBase.GetCurrentMethod());
    }
}
