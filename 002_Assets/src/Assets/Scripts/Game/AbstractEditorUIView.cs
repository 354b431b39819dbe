/*
 * Builds and restyles the sidebar of a Unity UI editor screen: tab and mode button opacities, a
 * grid of body-part shape buttons laid out by generation with lock icons, drop shadows and tree
 * lines between parents and children, and either a ready button or a problem message.
 * GenerateBodyPartShapeButtonsForNames does most of the work. It destroys what the previous call
 * created, counts buttons per generation, then places each button row by row, loading sprites from
 * asset bundles and recording parent positions so later children can be linked with lines. Screen
 * size is cached by Start and used for every position. bodyPartBundles and problemStrings are read
 * as lookup tables but never filled here.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Boo.Lang;
using System;

using Array = UnityScript.Lang.Array;

[System.Serializable] public class AbstractEditorUIView : MonoBehaviour {
	public RectTransform sideBarCollectionObject;

	public HoverToDelegate[] modeButtons;
	public HoverToDelegate[] orderedTabButtons;
	public float normalTabButtonOpacity = 0.4f;
	public float hoveredTabButtonOpacity = 0.6f;
	public float selectedTabButtonOpacity = 1;
	
	public GameObject[] bodyPartShapeButtons = new GameObject[0];
	public GameObject bodyPartShapeButtonPrefab;
	public float buttonAreaRelativeLeft; // all relative to screen size
	public float buttonAreaRelativeTop;
	public float horizontalDistanceBetweenBodyPartShapeButtons;
	public float verticalDistanceBetweenBodyPartShapeButtons;
	public float bodyPartShapeScale = 0.25f;	
	public Image blackBackground;
	public Image lockPrefab;
	public int maximumNumberOfBodyPartShapeButtonsPerRow = 3;
	public float shapeChildrenIconSize = 0.8f;
	public float opacityOfBodyPartShapeNotAvailable = 0.2f;
	public float shadowOpacity = 0.1f;
	public Vector3 shadowDirection = new Vector3(5,-5,0);
	/// <summary>
	/// A width and height of zero both mean Start has not run yet; the generator checks this and
	/// calls Start itself.
	/// </summary>
	[HideInInspector] public float screenWidth = 0;
	[HideInInspector] public float screenHeight = 0;
	/// <summary>
	/// Holds the shadow images made for available shapes; each generation pass destroys the ones
	/// still alive.
	/// </summary>
	[HideInInspector] public Array currentShadows = new Array();
	[HideInInspector] public Array lockIcons = new Array();
	[HideInInspector] public Array evolutionTreeLines = new Array();

	public float lineWidth = 2;
	public Color lineColor;
	[HideInInspector] public Hashtable bodyPartBundles;
	/// <summary>
	/// Sprite cache keyed by the shape name as given, while the bundle lookup in LoadIconForShape
	/// uses the lower-cased name.
	/// </summary>
	[HideInInspector] public Hashtable iconForShape = new Hashtable();

	public string speciesString = "Species: ";
	public Text speciesText;

	public HoverToDelegate readyButton;
	public Text readyButtonText;
	public Text problemText;
	public Hashtable problemStrings;
	
	public HoverToDelegate cancelButton;

	/// <summary>
	/// Caches the screen size used by every layout formula, fades the scene in when a background is
	/// set, and starts the problem text pulsing.
	/// </summary>
	public virtual void Start()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;

		if (blackBackground != null) {
			UITools.FadeInScene(blackBackground);
		}
		UIAnimator.Pulsate(problemText.gameObject.GetComponent<RectTransform>(),new Vector2(1.05F, 1.05F),1.0F,0.0F);
	}

	/// <summary>
	/// With exactly one child, the child's Image is tinted, otherwise the button's own Image. The
	/// tint is white, so only alpha changes.
	/// </summary>
	public virtual void SetOpacityOfButton(float opacity, HoverToDelegate button) {
		if (button != null) {
			Image icon = null;
			if (button.gameObject.transform.childCount == 1)
				icon = button.gameObject.transform.GetChild(0).gameObject.GetComponent<Image>();
			else
				icon = button.gameObject.GetComponent<Image>();
			icon.color = new Color(1,1,1,opacity);
		}
	}

	public virtual void SetOpacityOfIcon(float opacity, Image icon) {
		if (icon != null) {
			icon.color = new Color(1,1,1,opacity);
		}
	}

	/// <summary>
	/// Normal and Hovered touch only the indexed button. Selected also resets every other mode
	/// button to normal, so only one looks selected.
	/// </summary>
	public virtual void SetModeButtonState(int index, ButtonState state)
	{
		switch (state) {
		case ButtonState.Normal:
			SetOpacityOfIcon(normalTabButtonOpacity, GetIconOfHoverToDelegate(modeButtons[index]));
			break;
		case ButtonState.Hovered:
			SetOpacityOfIcon(hoveredTabButtonOpacity, GetIconOfHoverToDelegate(modeButtons[index]));
			break;
		case ButtonState.Selected:
			int currentIndex = 0;
			foreach( HoverToDelegate button in modeButtons ){
				if (currentIndex == index)
					SetOpacityOfIcon(selectedTabButtonOpacity, GetIconOfHoverToDelegate(button));
				else
					SetOpacityOfIcon(normalTabButtonOpacity, GetIconOfHoverToDelegate(button));
				currentIndex++;
			}
			break;
		}
	}

	/// <summary>
	/// Always uses the first child's Image, so the button must have at least one child.
	/// </summary>
	public virtual Image GetIconOfHoverToDelegate(HoverToDelegate hoverToDelegate) {
		if (hoverToDelegate != null)
			return hoverToDelegate.gameObject.transform.GetChild(0).gameObject.GetComponent<Image>();
		else
			return null;
	}

	public virtual void SetBodyPartTabState(int index, ButtonState state)
	{
		switch (state) {
		case ButtonState.Normal:
			SetOpacityOfButton(normalTabButtonOpacity, orderedTabButtons[index]);
			break;
		case ButtonState.Hovered:
			SetOpacityOfButton(hoveredTabButtonOpacity, orderedTabButtons[index]);
			break;
		case ButtonState.Selected:
			int currentIndex = 0;
			foreach( HoverToDelegate button in orderedTabButtons ){
				if (currentIndex == index)
					SetOpacityOfButton(selectedTabButtonOpacity, button);
				else
					SetOpacityOfButton(normalTabButtonOpacity, button);
				currentIndex++;
			}
			break;
		}
	}

	/// <summary>
	/// The names, availabilities and generations arrays are parallel and indexed by shape_num.
	/// Equal generations must be consecutive, because they are counted as runs. childNames maps a
	/// shape name to a string[] of its children.
	/// </summary>
	public virtual GameObject[] GenerateBodyPartShapeButtonsForNames(string bodyPartName, string[] bodyPartShapeNames, bool[] availabilities, int[] generations, Hashtable childNames){
		if(screenWidth == 0 && screenHeight == 0)
			Start ();
		foreach(GameObject g in bodyPartShapeButtons)
			Destroy(g);
		foreach(UnityEngine.UI.Image shadow in currentShadows){
			if(shadow != null){
				Destroy(shadow.gameObject);
			}
		}
		foreach(UnityEngine.UI.Image icon in lockIcons){
			Destroy (icon);
		}
		lockIcons = new Array();
		RemoveEvolutionTreeLines();
		Array buttonsInGeneration=new Array();
		int lastGeneration=0;
		int buttonsInCurrentGeneration=0;
		// Run-length count per generation. With generations {0,1,1,2}, the counts are 1, 2 and 1,
		// pushed as each run ends and after the loop. The counts line up with generationIndex when
		// the first generation is 0.
		foreach( int generation in generations ){
			if(generation==lastGeneration)
				buttonsInCurrentGeneration++;
			else{
				buttonsInGeneration.Push(buttonsInCurrentGeneration);
				buttonsInCurrentGeneration=1;
				lastGeneration=generation;
			}
		}
		buttonsInGeneration.Push(buttonsInCurrentGeneration);
		int[] buttonsInGenVec=buttonsInGeneration.ToBuiltin(typeof(int)) as int[];
		float horizontalCenter=screenWidth*0.5f;
		this.bodyPartShapeButtons = new GameObject[bodyPartShapeNames.Length];
		GameObject button=null;
		int shape_num=0;
		float spaceNeeded=0;
		float topLeftOffset=0;
		float verticalOffset=0f;
		int row=-1;
		int generationIndex=-1;
		int column=0;
		int lastGeneration2=-1;
		Hashtable buttonPositionByChildName = new Hashtable();
		UnityEngine.UI.Image lockIcon = null;
		// Width between the first and last centre of a full row. With 3 per row, a 0.1 distance
		// and a width of 1000, this is 200, so the row centre is 100. A one-button generation gets
		// offset 100, and a two-button one gets offset 50 with buttons at 50 and 150, both centred
		// on the full row.
		spaceNeeded = CalculateSpaceNeededForNButtons(maximumNumberOfBodyPartShapeButtonsPerRow);
		foreach( string shape in bodyPartShapeNames ){
			// Each new generation starts a new row at column 0 and recomputes the centring offset.
			if(generations[shape_num]!=lastGeneration2){
				column=0;
				row++;
				generationIndex++;
				horizontalCenter = (spaceNeeded * 0.5f);
				topLeftOffset=horizontalCenter-CalculateSpaceNeededForNButtons(Mathf.Min(buttonsInGenVec[generationIndex], maximumNumberOfBodyPartShapeButtonsPerRow))*0.5f;
			}
			int zValue = 1000;
			// Rows step down by twice the vertical distance, which leaves room between rows for
			// the tree lines.
			float xpos=topLeftOffset+screenWidth*(buttonAreaRelativeLeft + column * horizontalDistanceBetweenBodyPartShapeButtons);
			float ypos=screenHeight*buttonAreaRelativeTop - row * 2 * verticalDistanceBetweenBodyPartShapeButtons * screenHeight;					
			Vector3 buttonPosition=new Vector3(xpos,ypos,0);
			// The position is in world space, and assigning the parent keeps that world position.
			button = Instantiate(bodyPartShapeButtonPrefab,buttonPosition, Quaternion.identity);
			if (sideBarCollectionObject != null)
				button.transform.parent = sideBarCollectionObject.transform;

			RectTransform rect_transform=button.GetComponent<RectTransform>();
			if (rect_transform != null)
				rect_transform.localScale= new Vector3(bodyPartShapeScale,bodyPartShapeScale,bodyPartShapeScale);

			Image image=button.GetComponent<Image>();
			if(image != null){
				image.sprite=LoadIconForShape(bodyPartName, shape);
				// Unavailable shapes are dimmed, and they get a lock icon at the same spot only
				// when both a lock prefab and a sidebar exist.
				if(!availabilities[shape_num]){
					image.color = new Color(1,1,1,opacityOfBodyPartShapeNotAvailable);
					if (lockPrefab != null && sideBarCollectionObject != null) {
						lockIcon = Instantiate(lockPrefab, buttonPosition, Quaternion.identity);
						lockIcon.transform.SetParent(sideBarCollectionObject.transform, true);
						lockIcons.Push(lockIcon);
					}
				}
				else
					image.color = new Color(1,1,1,1);
			}
			bodyPartShapeButtons[shape_num]=button; 
			// Only available shapes get a shadow.
			if(availabilities[shape_num])
				currentShadows.Push(GenerateShadowForImage(image));
			
			// A shape missing from childNames yields null from the Hashtable, so it is treated as
			// having no children.
			string[] childrenNames=null;
			if(childNames[shape]!=null)
				childrenNames=childNames[shape] as string[];
			else{
				childrenNames=new string[0];
			}
			// Stores this button's position under each child's name. A child then finds its
			// parent's position when placed, so parents must come before their children in the
			// arrays.
			foreach( string child in childrenNames )
				buttonPositionByChildName[child]=buttonPosition;
			//Draw evolution tree line
			if(generations[shape_num]!=0) //If it's not the root
				DrawVerticalEvolutionTreeLine(buttonPosition+new Vector3(0,0.04f*screenHeight,0),buttonPosition+new Vector3(0,0.03f*screenHeight,0));
			//If there's at least one children
			if(childrenNames.Length > 0)
				DrawVerticalEvolutionTreeLine(buttonPosition-new Vector3(0,0.04f*screenHeight,0),buttonPosition+new Vector3(0,-0.05f*screenHeight,0));
			// When the generation rises by more than one since the previous button, a line about
			// one row spacing tall bridges the skipped row.
			if(lastGeneration2!=-1 && lastGeneration2 < generations[shape_num] ){
				if(lastGeneration2!=generations[shape_num]-1) // one generation up is already joined by the line above
					DrawVerticalEvolutionTreeLine(buttonPosition+new Vector3(0,0.04f*screenHeight,0),buttonPosition-new Vector3(0,screenHeight*verticalDistanceBetweenBodyPartShapeButtons*2-0.04f*screenHeight,0));
			}
			//Look for parent
			if(buttonPositionByChildName[shape]!=null){
				Vector3 parentPosition=(Vector3)buttonPositionByChildName[shape];
				if(buttonPosition.x!=parentPosition.x)
					DrawHorizontalEvolutionTreeLine(buttonPosition+new Vector3(0,0.045f*screenHeight,0),parentPosition-new Vector3(0,0.045f*screenHeight,0));
			}
						
			lastGeneration2=generations[shape_num];
			column++;
			shape_num++;
			// Wraps a generation longer than a row. With 3 per row and 5 buttons, the layout is
			// rows of 3 and 2, and the second row reuses the first row's offset, so it is
			// left-aligned under it.
			if(column==maximumNumberOfBodyPartShapeButtonsPerRow && shape_num<generations.Length && generations[shape_num]==lastGeneration2){
				column=0;
				row++;
			}
		}
		return bodyPartShapeButtons;
	}	

	/// <summary>
	/// Clones the button image as a shadow under the same parent, moved by shadowDirection. It is
	/// inserted at the button's sibling index, so it draws behind the button.
	/// </summary>
	public virtual Image GenerateShadowForImage(Image image){
		GameObject shadow= Instantiate(image.gameObject);
		shadow.name="Shadow";
		shadow.transform.SetParent(image.gameObject.transform.parent,false);
		shadow.transform.position=image.gameObject.transform.position+shadowDirection;
		shadow.transform.SetSiblingIndex(image.gameObject.transform.GetSiblingIndex());
		shadow.GetComponent<RectTransform>().localScale=image.gameObject.GetComponent<RectTransform>().localScale;
		// The clone's HoverToDelegate is removed so the shadow does not react to the pointer.
		Destroy(shadow.GetComponent<HoverToDelegate>());
		Image shadowImage=shadow.GetComponent<Image>();
		shadowImage.color=new Color(0,0,0,shadowOpacity);
		return shadowImage;
	}

	/// <summary>
	/// Shows the ready button and its text only when there is no problem, otherwise the problem
	/// text. A problem with no entry in problemStrings gives null text.
	/// </summary>
	public virtual void ShowProblemOrReadyButton(OrganismProblem problem){
		readyButtonText.gameObject.SetActive (problem == OrganismProblem.NoProblem);
		readyButton.gameObject.SetActive(problem == OrganismProblem.NoProblem);
		problemText.gameObject.SetActive(problem != OrganismProblem.NoProblem);
		if(problem!=OrganismProblem.NoProblem)
			problemText.text=problemStrings[problem] as string;
	}

	public virtual void FadeOut(){
		if (blackBackground != null)
			UITools.FadeOutScene(blackBackground);
	}

	/// <summary>
	/// A null name is shown as "new" after speciesString.
	/// </summary>
	public virtual void UpdateSpeciesName(string speciesName) {
		if (speciesName == null)
			speciesName = "new";
		speciesText.GetComponent<Text>().text = speciesString + speciesName;
	}

	/// <summary>
	/// This is the span from the first to the last button centre, not including button width. One
	/// button gives 0.
	/// </summary>
	public virtual float CalculateSpaceNeededForNButtons(int nrOfButtons)
	{
		return (nrOfButtons - 1) * (horizontalDistanceBetweenBodyPartShapeButtons*screenWidth);
	}

	/// <summary>
	/// Destroys every line drawn so far and starts a new list, so lines from an earlier layout do
	/// not stay on screen.
	/// </summary>
	public virtual void RemoveEvolutionTreeLines()
	{
		foreach( UnityEngine.Object line in evolutionTreeLines )
			Destroy(line);
		evolutionTreeLines=new Array();
	}

	/// <summary>
	/// Height is pointA.y minus pointB.y, so pointA must be the upper point. The rect's default
	/// pivot centres the line on pointA.
	/// </summary>
	public virtual void DrawVerticalEvolutionTreeLine(Vector3 pointA, Vector3 pointB)
	{
		GameObject line = new GameObject("VerticalLine");
		if (sideBarCollectionObject != null)
			line.transform.SetParent(sideBarCollectionObject.transform, true);

		Image lineImage = (Image)line.AddComponent(typeof(Image));
		lineImage.color = lineColor;
		RectTransform lineTransform = line.GetComponent<RectTransform>();
		lineTransform.position = pointA;
		lineTransform.sizeDelta = new Vector2(lineWidth, pointA.y - pointB.y);

		evolutionTreeLines.Push(line);
	}

	/// <summary>
	/// The points are swapped so pointA is the left end. With a left-middle pivot, the bar starts
	/// at pointA, takes its height from pointA, and uses only pointB's x for its width.
	/// </summary>
	public virtual void DrawHorizontalEvolutionTreeLine(Vector3 pointA, Vector3 pointB)
	{
		Vector3 temp;
		if( pointA.x > pointB.x ){
			temp=pointA;
			pointA=pointB;
			pointB=temp;
		}
		GameObject line = new GameObject("HorizontalLine");
		if (sideBarCollectionObject != null)
			line.transform.SetParent(sideBarCollectionObject.transform, true);
		Image lineImage = (Image)line.AddComponent(typeof(Image));
		lineImage.color = lineColor;

		RectTransform lineTransform = line.GetComponent<RectTransform>();
		lineTransform.pivot = new Vector2(0, 0.5f);
		lineTransform.position = pointA;
		lineTransform.sizeDelta = new Vector2(pointB.x - pointA.x, lineWidth);
		evolutionTreeLines.Push(line);
	}

	/// <summary>
	/// A cached sprite is returned first. Otherwise the bundle for the lower-cased name is looked
	/// up, its "icon.png" sprite is loaded, and a missing sprite throws before anything is cached.
	/// </summary>
	public virtual Sprite LoadIconForShape(string bodyPartName, string shapeName)
	{
		if( iconForShape[shapeName]!=null)
			return iconForShape[shapeName] as Sprite;

		AssetBundle bundle=bodyPartBundles[shapeName.ToLower()] as AssetBundle;
		Sprite icon=bundle.LoadAsset<Sprite>("icon.png");
		if(icon==null)
			throw new Exception("Bodypart icon not found");
		
		iconForShape[shapeName]=icon;

		return icon;
	}
}
