/*
 * Exercises PlantEditorUIView against a live Unity scene. Each test builds a fresh view by
 * assigning its fields directly, then drives one of its methods. It reads back image opacities,
 * transform positions, sibling order or child counts, and reports through the base class's
 * AssertAndComplete or Complete. GetTests wraps the test methods in TestCallable so a runner can
 * invoke them through Boo's ICallable interface. Every test starts a new AssetBundleController,
 * hands its bodyPartBundles to the view and closes its bundles before returning.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class PlantEditorUIViewTests : TestCollectionObject {
    /// <summary>
    /// Reassigned by CreateUiViewWithThreeButtons and by each test that builds its own view, so the
    /// CloseAllBundles call at the end of a test reaches the controller that test started.
    /// </summary>
    public AssetBundleController assetBundleController;
    /// <summary>
    /// Set in the Inspector; instances of it are queried for Image, HoverToDelegate and
    /// RectTransform, and GetComponent returns null for any component the prefab lacks.
    /// </summary>
    public GameObject buttonPrefab;
    /// <summary>
    /// Handed to the view as uiCanvas by CreateUiViewWithThreeButtons; tests that build their own
    /// view leave uiCanvas unset.
    /// </summary>
    public Canvas canvas;
    
    /// <summary>
    /// Builds the array the runner receives; a test method left out of it is never wrapped and so
    /// never reaches the runner.
    /// </summary>
    public override Boo.Lang.ICallable[] GetTests() {
        Boo.Lang.ICallable[] tests = {
            // PlantEditorUIView button state tests
            new TestCallable(SettingTheOpacityOfAButtonReallyChangesTheOpacity),
            new TestCallable(SettingATabButtonStateToNormalOrHoveredChangesTheOpacityOfOneButton),
            new TestCallable(SettingATabButtonStateToSelectedChangesTheOpacityOfTwoButtons),
            new TestCallable(SettingAModeButtonStateToNormalOrHoveredChangesTheOpacityOfOneButton),
            new TestCallable(SettingAModeButtonStateToSelectedChangesTheOpacityOfTwoButtons),
            
            // PlantEditorUIView body part shape button generation tests
            new TestCallable(EachBodyPartShapeButtonIsGeneratedOnTheCorrectPositionWithTheCorrectOpacity),
            
            new TestCallable(AttentionGettersArePutOnTheCorrectPositions),
            
            new TestCallable(ShadowsArePutBehindTheirCasters),
            
            new TestCallable(ShapeChildrenAreGeneratedOnTheCorrectPositions),
            
            new TestCallable(RoundingWorksCorrectly)
        };
        return tests;
    }
    
    // Wraps a test method so it can be called by the test runner.
    private class TestCallable : Boo.Lang.ICallable {
        /// <summary>
        /// Bound at construction; each Call runs it once.
        /// </summary>
        private readonly System.Func<bool> test;
        
        public TestCallable(System.Func<bool> test) {
            this.test = test;
        }
        
        /// <summary>
        /// The runner's arguments are ignored and the test's bool result is returned boxed as an
        /// object.
        /// </summary>
        public object Call(object[] args) {
            return test();
        }
    }
    
    // Get the opacity of the image on the given button.
    public virtual float GetOpacityOfButton(GameObject button) {
        // Opacity is checked as the alpha of the Image colour; on an object without an Image,
        // GetComponent returns null and the property access throws.
        var image = button.GetComponent<Image>();
        return image.color.a;
    }
    
    // Create a UI view with three HoverToDelegate buttons and 0.2, 0.3, 0.6 normal, hovered, and selected button opacities.
    public virtual PlantEditorUIView CreateUiViewWithThreeButtons() {
        assetBundleController = new AssetBundleController();
        assetBundleController.Start();
        
        // The view is created with new and its fields assigned by hand, so each test controls
        // exactly which inputs the view sees.
        var uiView = new PlantEditorUIView();
        uiView.normalTabButtonOpacity = 0.2f;
        uiView.hoveredTabButtonOpacity = 0.3f;
        uiView.selectedTabButtonOpacity = 0.6f;
        uiView.bodyPartBundles = assetBundleController.bodyPartBundles; // to ensure it won't complain about a null reference

        // Three fresh instances are placed at the origin; newButton only ever holds the latest one
        // and is not read after the loop.
        var buttons = new HoverToDelegate[3];
        GameObject newButton = null;
        for (var i = 0; i < 3; i++) {
            newButton = GameObject.Instantiate(buttonPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            buttons[i] = newButton.GetComponent<HoverToDelegate>();
        }
        // One array backs both the tab list and the mode list, so an opacity change made through
        // either list shows up in the other, and the mode-button tests rely on that.
        uiView.orderedTabButtons = buttons;
        uiView.modeButtons = buttons;
        uiView.uiCanvas = canvas;
        
        return uiView;
    }
    
    /// <summary>
    /// Sets 1.0 and then 0.4 on the same button and demands exact float equality both times, so the
    /// value must reach the Image alpha unaltered.
    /// </summary>
    public virtual bool SettingTheOpacityOfAButtonReallyChangesTheOpacity() {
        assetBundleController = new AssetBundleController();
        assetBundleController.Start();
        var uiView = new PlantEditorUIView();
        uiView.bodyPartBundles = assetBundleController.bodyPartBundles;
        
        var buttonObject = GameObject.Instantiate(buttonPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        var button = buttonObject.GetComponent<HoverToDelegate>();
        
        uiView.SetOpacityOfButton(1.0f, button);
        var opacityBeforeChange = GetOpacityOfButton(buttonObject);
        
        uiView.SetOpacityOfButton(0.4f, button);
        var opacityAfterChange = GetOpacityOfButton(buttonObject);
        
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(opacityBeforeChange == 1.0f && opacityAfterChange == 0.4f, System.Reflection.MethodInfo.GetCurrentMethod());
    }
    
    public virtual bool SettingATabButtonStateToNormalOrHoveredChangesTheOpacityOfOneButton() {
        var uiView = CreateUiViewWithThreeButtons();
        
        // Forces all three tabs to full opacity first, so any later reading other than 1.0 can
        // only come from SetBodyPartTabState.
        foreach (var button in uiView.orderedTabButtons) {
            uiView.SetOpacityOfButton(1.0f, button);
        }
        
        var tab0OpacityBefore = GetOpacityOfButton(uiView.orderedTabButtons[0].gameObject);
        var tab1OpacityBefore = GetOpacityOfButton(uiView.orderedTabButtons[1].gameObject);
        var tab2OpacityBefore = GetOpacityOfButton(uiView.orderedTabButtons[2].gameObject);
        
        // Expected afterwards: tab 0 at the normal opacity 0.2 while tabs 1 and 2 still sum to
        // 2.0, i.e. Normal changes only the named tab.
        uiView.SetBodyPartTabState(0, ButtonState.Normal);
        var tab0OpacityAfterNormal = GetOpacityOfButton(uiView.orderedTabButtons[0].gameObject);
        var tab1OpacityAfterNormal = GetOpacityOfButton(uiView.orderedTabButtons[1].gameObject);
        var tab2OpacityAfterNormal = GetOpacityOfButton(uiView.orderedTabButtons[2].gameObject);
        
        // Hovering tab 1 should give it 0.3 while tab 0 keeps 0.2 from the previous step and tab 2
        // stays at 1.0.
        uiView.SetBodyPartTabState(1, ButtonState.Hovered);
        var tab0OpacityAfterNormalAndHovered = GetOpacityOfButton(uiView.orderedTabButtons[0].gameObject);
        var tab1OpacityAfterNormalAndHovered = GetOpacityOfButton(uiView.orderedTabButtons[1].gameObject);
        var tab2OpacityAfterNormalAndHovered = GetOpacityOfButton(uiView.orderedTabButtons[2].gameObject);
        
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(tab0OpacityBefore + tab1OpacityBefore + tab2OpacityBefore == 3.0f
            && tab0OpacityAfterNormal == 0.2f && tab1OpacityAfterNormal + tab2OpacityAfterNormal == 2.0f
            && tab0OpacityAfterNormalAndHovered == 0.2f && tab1OpacityAfterNormalAndHovered == 0.3f && tab2OpacityAfterNormalAndHovered == 1.0f
        , System.Reflection.MethodInfo.GetCurrentMethod());
    }
    
    public virtual bool SettingAModeButtonStateToNormalOrHoveredChangesTheOpacityOfOneButton() {
        var uiView = CreateUiViewWithThreeButtons();
        
        // Iterates orderedTabButtons, which is the same array as modeButtons, so this presets the
        // mode buttons read below.
        foreach (var button in uiView.orderedTabButtons) {
            uiView.SetOpacityOfButton(1.0f, button);
        }
        
        var mode0OpacityBefore = GetOpacityOfButton(uiView.modeButtons[0].gameObject);
        var mode1OpacityBefore = GetOpacityOfButton(uiView.modeButtons[1].gameObject);
        var mode2OpacityBefore = GetOpacityOfButton(uiView.modeButtons[2].gameObject);
        
        // SetBodyPartTabState is still the call under test; since both lists share instances, the
        // mode readings repeat the tab test's expected 0.2, 0.3 and 1.0.
        uiView.SetBodyPartTabState(0, ButtonState.Normal);
        var mode0OpacityAfterNormal = GetOpacityOfButton(uiView.modeButtons[0].gameObject);
        var mode1OpacityAfterNormal = GetOpacityOfButton(uiView.modeButtons[1].gameObject);
        var mode2OpacityAfterNormal = GetOpacityOfButton(uiView.modeButtons[2].gameObject);
        
        uiView.SetBodyPartTabState(1, ButtonState.Hovered);
        var mode0OpacityAfterNormalAndHovered = GetOpacityOfButton(uiView.modeButtons[0].gameObject);
        var mode1OpacityAfterNormalAndHovered = GetOpacityOfButton(uiView.modeButtons[1].gameObject);
        var mode2OpacityAfterNormalAndHovered = GetOpacityOfButton(uiView.modeButtons[2].gameObject);
        
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(mode0OpacityBefore + mode1OpacityBefore + mode2OpacityBefore == 3.0f
            && mode0OpacityAfterNormal == 0.2f && mode1OpacityAfterNormal + mode2OpacityAfterNormal == 2.0f
            && mode0OpacityAfterNormalAndHovered == 0.2f && mode1OpacityAfterNormalAndHovered == 0.3f && mode2OpacityAfterNormalAndHovered == 1.0f
        , System.Reflection.MethodInfo.GetCurrentMethod());
    }
    
    public virtual bool SettingATabButtonStateToSelectedChangesTheOpacityOfTwoButtons() {
        var uiView = CreateUiViewWithThreeButtons();
        
        // Nothing is preset here, so tabs 1 and 2 must read 0.2 after this call: selecting one tab
        // is expected to put it at 0.6 and leave the others at the normal opacity.
        uiView.SetBodyPartTabState(0, ButtonState.Selected);
        var tab0OpacityAfterSelected = GetOpacityOfButton(uiView.orderedTabButtons[0].gameObject);
        var tab1OpacityAfterSelected = GetOpacityOfButton(uiView.orderedTabButtons[1].gameObject);
        var tab2OpacityAfterSelected = GetOpacityOfButton(uiView.orderedTabButtons[2].gameObject);

        // Moving the selection to tab 2 should drop tab 0 back to 0.2 and raise tab 2 to 0.6, the
        // two buttons the test name refers to.
        uiView.SetBodyPartTabState(2, ButtonState.Selected);
        var tab0OpacityAfterSelectedAndSelected = GetOpacityOfButton(uiView.orderedTabButtons[0].gameObject);
        var tab1OpacityAfterSelectedAndSelected = GetOpacityOfButton(uiView.orderedTabButtons[1].gameObject);
        var tab2OpacityAfterSelectedAndSelected = GetOpacityOfButton(uiView.orderedTabButtons[2].gameObject);
        
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(tab0OpacityAfterSelected == 0.6f && tab1OpacityAfterSelected == 0.2f && tab2OpacityAfterSelected == 0.2f
            && tab0OpacityAfterSelectedAndSelected == 0.2f && tab1OpacityAfterSelectedAndSelected == 0.2f && tab2OpacityAfterSelectedAndSelected == 0.6f
        , System.Reflection.MethodInfo.GetCurrentMethod());
    }
    
    public virtual bool SettingAModeButtonStateToSelectedChangesTheOpacityOfTwoButtons() {
        var uiView = CreateUiViewWithThreeButtons();
        
        // Same sequence and expected values as the tab selection test, read through modeButtons,
        // which holds the same three instances.
        uiView.SetBodyPartTabState(0, ButtonState.Selected);
        var mode0OpacityAfterSelected = GetOpacityOfButton(uiView.modeButtons[0].gameObject);
        var mode1OpacityAfterSelected = GetOpacityOfButton(uiView.modeButtons[1].gameObject);
        var mode2OpacityAfterSelected = GetOpacityOfButton(uiView.modeButtons[2].gameObject);

        uiView.SetBodyPartTabState(2, ButtonState.Selected);
        var mode0OpacityAfterSelectedAndSelected = GetOpacityOfButton(uiView.modeButtons[0].gameObject);
        var mode1OpacityAfterSelectedAndSelected = GetOpacityOfButton(uiView.modeButtons[1].gameObject);
        var mode2OpacityAfterSelectedAndSelected = GetOpacityOfButton(uiView.modeButtons[2].gameObject);
        
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(mode0OpacityAfterSelected == 0.6f && mode1OpacityAfterSelected == 0.2f && mode2OpacityAfterSelected == 0.2f
            && mode0OpacityAfterSelectedAndSelected == 0.2f && mode1OpacityAfterSelectedAndSelected == 0.2f && mode2OpacityAfterSelectedAndSelected == 0.6f
        , System.Reflection.MethodInfo.GetCurrentMethod());
    }
    
    public virtual bool EachBodyPartShapeButtonIsGeneratedOnTheCorrectPositionWithTheCorrectOpacity() {
        assetBundleController = new AssetBundleController();
        assetBundleController.Start();
        
        var uiView = new PlantEditorUIView();
        uiView.bodyPartShapeButtonPrefab = buttonPrefab;
        // Layout inputs: 10 units between buttons in both directions and a 100 by 478 screen, with
        // the button area starting at half the width and height; the expected coordinates below
        // are derived from these values.
        uiView.horizontalDistanceBetweenBodyPartShapeButtons = 10;
        uiView.verticalDistanceBetweenBodyPartShapeButtons = 10;
        uiView.screenWidth = 100;
        uiView.screenHeight = 478;
        
        uiView.buttonAreaRelativeLeft = 0.5f;
        uiView.buttonAreaRelativeTop = 0.5f;
        uiView.bodyPartBundles = assetBundleController.bodyPartBundles; // to ensure it won't complain about a null reference

        // Maps each shape name to the names it evolves into: shield to ogre and elephant, ogre to
        // sharp and knob, elephant to primate.
        var evolutionTree = new Hashtable();
        
        evolutionTree["shield"] = new string[] {"ogre", "elephant"};
        evolutionTree["ogre"] = new string[] {"sharp", "knob"};
        evolutionTree["elephant"] = new string[] {"primate"};

        // Parallel arrays indexed alike: only shield and ogre are unlocked, and the ranks are 0
        // for shield, 1 for ogre and elephant, and 2 for the rest.
        var shapeNames = new string[] {"shield", "ogre", "elephant", "sharp", "knob", "primate"};
        var shapesAreUnlocked = new bool[] {true, true, false, false, false, false};
        var shapeRanks = new int[] {0, 1, 1, 2, 2, 2};

        uiView.GenerateBodyPartShapeButtonsForNames("ear", shapeNames, shapesAreUnlocked, shapeRanks, evolutionTree);
        
        // large tolerance margin included since distances can be approximations
        var shieldPosition = uiView.bodyPartShapeButtons[0].transform.position;
        // Buttons are read by index from bodyPartShapeButtons; the local names record which shape
        // each index is expected to hold.
        var ogrePosition = uiView.bodyPartShapeButtons[1].transform.position;
        var sharpPosition = uiView.bodyPartShapeButtons[2].transform.position;
        var knobPosition = uiView.bodyPartShapeButtons[3].transform.position;
        var shieldOpacity = uiView.bodyPartShapeButtons[0].GetComponent<Image>().color.a;
        var sharpOpacity = uiView.bodyPartShapeButtons[2].GetComponent<Image>().color.a;

        // The top row sits at y 239, half the screen height of 478, and each lower row steps down
        // by 9560: 239 - 9560 = -9321 and -9321 - 9560 = -18881.
        AssertSmallDistance(shieldPosition, new Vector3(1050.0f, 239.0f, 0.0f));
        AssertSmallDistance(ogrePosition, new Vector3(550.0f, -9321.0f, 0.0f));
        AssertSmallDistance(sharpPosition, new Vector3(1550.0f, -9321.0f, 0.0f));
        AssertSmallDistance(knobPosition, new Vector3(50.0f, -18881.0f, 0.0f));
        
        // The button at index 0 is expected fully opaque and the one at index 2 at 0.2.
        AssertEquals(shieldOpacity, 1);
        AssertEquals(sharpOpacity, 0.2f);
        
        AssertEquals(uiView.evolutionTreeLines.Count, 13);
        var lineZeroObject = uiView.evolutionTreeLines[0] as GameObject;
        var lineSixObject = uiView.evolutionTreeLines[6] as GameObject;
        var lineTwelveObject = uiView.evolutionTreeLines[12] as GameObject;
        AssertSmallDistance(lineZeroObject.transform.position, new Vector3(1050.0f, 219.9f, 0.0f));
        AssertSmallDistance(lineSixObject.transform.position, new Vector3(1050.0f, 217.5f, 0.0f));
        AssertSmallDistance(lineTwelveObject.transform.position, new Vector3(1550.0f, -9342.5f, 0.0f));
        assetBundleController.CloseAllBundles();
        // The assertions above do not feed the return value; the method returns whatever Complete
        // reports.
        return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
    }

    public virtual bool AttentionGettersArePutOnTheCorrectPositions() {
        var uiView = CreateUiViewWithThreeButtons();
        // Each tab gets a distinct position, including z, so swapped indices or a dropped
        // coordinate would show up in the comparisons.
        var tabZeroRectTransform = uiView.orderedTabButtons[0].gameObject.GetComponent<RectTransform>();
        var tabOneRectTransform = uiView.orderedTabButtons[1].gameObject.GetComponent<RectTransform>();
        var tabTwoRectTransform = uiView.orderedTabButtons[2].gameObject.GetComponent<RectTransform>();
        tabZeroRectTransform.position = new Vector3(10, 10, 10);
        tabOneRectTransform.position = new Vector3(100, 100, 100);
        tabTwoRectTransform.position = new Vector3(200, 300, 400);
        // The prefab's Image doubles as the attention-getter template.
        uiView.smallAttentionGetterPrefab = buttonPrefab.GetComponent<Image>();
        // Each attention getter is expected at its tab's world position, compared with Unity's
        // Vector3 equality, which tolerates only tiny differences.
        var attentionGetterOnePosition = uiView.PutAttentionGetterOnBodyPartWithIndex(0).gameObject.GetComponent<RectTransform>().position;
        var attentionGetterTwoPosition = uiView.PutAttentionGetterOnBodyPartWithIndex(1).gameObject.GetComponent<RectTransform>().position;
        var attentionGetterThreePosition = uiView.PutAttentionGetterOnBodyPartWithIndex(2).gameObject.GetComponent<RectTransform>().position;
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(attentionGetterOnePosition == new Vector3(10, 10, 10)
                                 && attentionGetterTwoPosition == new Vector3(100, 100, 100)
                                 && attentionGetterThreePosition == new Vector3(200, 300, 400)
                                 , System.Reflection.MethodInfo.GetCurrentMethod());
    }

    public virtual bool ShadowsArePutBehindTheirCasters() {
        assetBundleController = new AssetBundleController();
        assetBundleController.Start();
        var uiView = new PlantEditorUIView();
        uiView.bodyPartBundles = assetBundleController.bodyPartBundles; // to ensure it won't complain about a null reference
        
        // Two children are added first, so the image below is not the parent's first child and the
        // check can see where the shadow is inserted.
        var testObject = new GameObject("Parent");
        var testSubObject = new GameObject("Sibling A");
        testSubObject.transform.SetParent(testObject.transform, false);
        var testSiblingObject = new GameObject("Sibling B");
        testSiblingObject.transform.SetParent(testObject.transform, false);
        
        var image = new GameObject(string.Empty).AddComponent(typeof(Image)) as Image;
        image.transform.SetParent(testObject.transform, false);
        var result = uiView.GenerateShadowForImage(image);

        assetBundleController.CloseAllBundles();
        // Passes only if the shadow is the sibling directly before the image; Unity UI draws later
        // siblings on top, so that order keeps the shadow behind its caster.
        return AssertAndComplete(image.transform.GetSiblingIndex() - result.transform.GetSiblingIndex() == 1,
            System.Reflection.MethodInfo.GetCurrentMethod());
    }
    
    public virtual bool ShapeChildrenAreGeneratedOnTheCorrectPositions() {
        assetBundleController = new AssetBundleController();
        assetBundleController.Start();

        var testObject = new GameObject("ShapeChildrenCollectionObject");
        // Adding a RectTransform turns the plain GameObject into the container the view fills with
        // child images.
        var images = testObject.AddComponent(typeof(RectTransform)) as RectTransform;
        images.position = Vector3.zero;
        // The Vector3 converts implicitly to a Vector2, so the container is 10 by 10 and the z
        // value is dropped.
        images.sizeDelta = new Vector3(10, 10, 10);
        var uiView = new PlantEditorUIView();
        uiView.bodyPartBundles = assetBundleController.bodyPartBundles; // to ensure it won't complain about a null reference
        uiView.childrenImagesCollectionObject = testObject;
        // An empty name array is expected to leave the container with no children.
        uiView.ShowLeafStats(0, 0, 0, 0, 0, string.Empty, new string[]{});

        var test0 = testObject.transform.childCount;
        uiView.ShowLeafStats(0, 0, 0, 0, 0, string.Empty, new string[]{"basicLeaf"});
        
        var test1 = testObject.transform.childCount;
        // A single leaf is expected at x = -3 relative to the container at the origin.
        var test2 = testObject.transform.GetChild(0).position;
        
        uiView.ShowLeafStats(0, 0, 0, 0, 0, string.Empty, new string[]{"basicLeaf", "basicLeaf"});
        // Three children are expected after the two-leaf call, so the child from the previous call
        // is still counted and the new leaves are read at indices 1 and 2, expected at x = -8.5
        // and 6.5.
        var test3 = testObject.transform.childCount;
        var test4 = testObject.transform.GetChild(1).position;
        var test5 = testObject.transform.GetChild(2).position;
        
        assetBundleController.CloseAllBundles();
        return AssertAndComplete(test0 == 0 && test1 == 1 && test3 == 3 && test2 == new Vector3(-3, 0, 0) && test4 == new Vector3(-8.5f, 0, 0) && test5 == new Vector3(6.5f, 0, 0)
            , System.Reflection.MethodInfo.GetCurrentMethod());
    }
    
    public virtual bool RoundingWorksCorrectly() {
        assetBundleController = new AssetBundleController();
        assetBundleController.Start();
        var uiView = new PlantEditorUIView();
        uiView.bodyPartBundles = assetBundleController.bodyPartBundles; // to ensure it won't complain about a null reference
        
        // The first two cases show the result is not plain rounding of the first argument: 2.4
        // with 5.6 must give 3 and 2.6 with 5.4 must give 2, and both pairs sum to 8.
        AssertEquals(uiView.RoundTakingIntoAccountARoundedTotal(2.4f, 5.6f), 3);
        AssertEquals(uiView.RoundTakingIntoAccountARoundedTotal(2.6f, 5.4f), 2);
        // Here 1.4 with 9.4 must give 1 and 4.8 with 11.7 must give 5, the same as ordinary
        // rounding of the first argument.
        AssertEquals(uiView.RoundTakingIntoAccountARoundedTotal(1.4f, 9.4f), 1);
        AssertEquals(uiView.RoundTakingIntoAccountARoundedTotal(4.8f, 11.7f), 5);
        
        assetBundleController.CloseAllBundles();
        return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
    }
}
