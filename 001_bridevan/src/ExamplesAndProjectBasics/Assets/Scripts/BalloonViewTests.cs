/*
 * Builds a balloon at (100, 200, 300) and checks where UpdateView places the background, text and
 * arrow, and that the label shows the given text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;

[System.Serializable]
public class BalloonViewTests : TestCollectionObject{
    public GameObject exampleGameObject;
    
    public override Boo.Lang.ICallable[] GetTests(){
        return new Boo.Lang.ICallable[]{new TestCallable(UpdateViewCreatesTheCorrectCreatesTheCorrectPartsInTheCorrectLocations)};
    }
    
    public virtual bool UpdateViewCreatesTheCorrectCreatesTheCorrectPartsInTheCorrectLocations(){
        GameObject balloonGameObject = new GameObject("balloon");
        RectTransform balloonRectTransform = balloonGameObject.AddComponent(typeof(RectTransform)) as RectTransform;
        balloonRectTransform.position = new Vector3(100, 200, 300);
        BalloonView balloonView = balloonGameObject.AddComponent(typeof(BalloonView)) as BalloonView;
        balloonView.text = "Text";
        // The arrow prefab needs a RectTransform and an Image, since DrawArrow reads both.
        balloonView.arrowPrefab = this.exampleGameObject;
        balloonView.UpdateView();
        // Expected y values: 200 + 38 for the background and 2 more for the text. The arrow's
        // 211.8, with a 19 half-height, implies an arrow rect 14.4 high.
        return this.AssertAndComplete(balloonView.background.GetComponent<RectTransform>().position == new Vector3(100, 238, 300) && balloonView.arrow.GetComponent<RectTransform>().position == new Vector3(100, 211.8f, 300) && balloonView.textObject.GetComponent<RectTransform>().position == new Vector3(100, 240, 300) && balloonView.textObject.GetComponent<Text>().text == "Text", MethodBase.GetCurrentMethod());
    }
}
