/*
 * Static helpers for UI feedback: full-screen fades driven by a black Image, and hover effects
 * that shift the HSV brightness or the alpha of an Image or Text color by fixed amounts. Each Add
 * helper has a Remove counterpart that applies the opposite amount, so paired calls return the
 * color to its starting value.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UITools : MonoBehaviour
{
	public static void FadeInScene(Image blackBackground){
		// Moving the image to the last sibling makes the canvas draw it above its siblings during
		// the fade.
		blackBackground.gameObject.transform.SetAsLastSibling();
		blackBackground.gameObject.SetActive(true);
		//fade from black to game
		blackBackground.GetComponent<CanvasRenderer>().SetAlpha(1.0f);
		// The false argument makes the one-second fade follow scaled time, so a time scale of zero
		// stalls it.
		blackBackground.CrossFadeAlpha(0.0f, 1.0f, false); 
	}
	
	public static void FadeOutScene(Image blackBackground){
		blackBackground.gameObject.transform.SetAsLastSibling();
		blackBackground.gameObject.SetActive(true);
		blackBackground.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
		// Starts transparent and fades to opaque over 0.3 seconds.
		blackBackground.CrossFadeAlpha(1.0f, 0.3f, false);
	}
	
	
	public static void AddDarkHoverEffect(Image button) => UITools.ChangeDarknessOfImageColor(button, -0.08f);
		
	
	
	public static void RemoveDarkHoverEffect(Image button) => UITools.ChangeDarknessOfImageColor(button, 0.08f);
		

	
	public static void AddDarkHoverEffectToText(Text button) => UITools.ChangeDarknessOfTextColor(button, -0.5f);
	
	
	
	public static void RemoveDarkHoverEffectToText(Text button) => UITools.ChangeDarknessOfTextColor(button, 0.5f);
	
	
	public static void ChangeDarknessOfImageColor(Image image, float brightnessDelta)
	{
		Color currentColor = image.color;
		float h;
		float s;
		float v;
		// HSVToRGB returns an alpha of 1, so the original alpha is saved and written back below.
		// Example: gray 0.5 with a delta of -0.08 becomes 0.42.
		Color.RGBToHSV(currentColor, out h, out s, out v);
		image.color = Color.HSVToRGB(h, s, v + brightnessDelta);
		
		float alpha = currentColor.a;
		Color color = image.color;
		color.a = alpha;
		image.color = color;
	}
	
	public static void ChangeDarknessOfTextColor(Text text, float brightnessDelta)
	{
		Color currentColor = text.color;
		float h;
		float s;
		float v;
		Color.RGBToHSV(currentColor, out h, out s, out v);
		text.color = Color.HSVToRGB(h, s, v + brightnessDelta);
		
		float alpha = currentColor.a;
		Color color = text.color;
		color.a = alpha;
		text.color = color;
	}
	
	public static void AddMoreOpaqueHoverEffectToImage(Image button)
	{
		// Adds 0.2 to alpha, and the Remove helper subtracts the same amount, so 0.5 becomes 0.7
		// and then 0.5 again.
		float alpha = button.color.a + 0.2f;
		Color color = button.color;
		color.a = alpha;
		button.color = color;
	}
	
	public static void RemoveMoreOpaqueHoverEffectToImage(Image button)
	{
		float alpha = button.color.a - 0.2f;
		Color color = button.color;
		color.a = alpha;
		button.color = color;
	}
	
	public static void AddMoreOpaqueHoverEffectToText(Text button)
	{
		float alpha = button.color.a + 0.2f;
		Color color = button.color;
		color.a = alpha;
		button.color = color;
	}
	
	public static void RemoveMoreOpaqueHoverEffectToText(Text button)
	{
		float alpha = button.color.a - 0.2f;
		Color color = button.color;
		color.a = alpha;
		button.color = color;
	}
}
