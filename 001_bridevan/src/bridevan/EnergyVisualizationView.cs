using UnityEngine; 

/// <summary>
/// A full dot stands for 5 units and each further whole unit gets a single dot. For 2.6, that is 0
/// full dots, 2 single dots and a half dot.
/// </summary>
[System.Serializable]
public class EnergyVisualizationView : MonoBehaviour {
   
    //for halves
    public float amountOfEnergy = 2.6f;
    /// <summary>
    /// This is an int, so maximumAmountOfEnergy/5 is integer division before FloorToInt.
    /// </summary>
    public int maximumAmountOfEnergy = 0;

    //for full dots
	public GameObject halveEnergyDotPrefab=null;
	public GameObject[] orderedEmptyEnergyDotPrefabs=null;
	public GameObject[] orderedEnergyDotPrefabs=null;
	
	
	//Attributes for design
	public Vector3 energyDotSize=new Vector3(0.12f, 0.12f);
	public float distanceBetweenDotsFactor=0.025f;
	
	public bool screenSizeInfluencesDistanceBetweenDots=false;
	public bool center=true;

	[HideInInspector]
	public float distanceBetweenDots; //calculated from above controlled distanceBetweenDotsFactor
	[HideInInspector]
	public Vector3 startingPoint; //calculated by above controlled centering

	//used for centering
	[HideInInspector]
 	public float canvasScaleFactor=1;
    public float screenWidth = 0;
    public float screenHeight = 0;

    virtual public void Start () {

        
        //get screen size
	    screenWidth = Screen.width;
	    screenHeight = Screen.height;

		//setting the pivot so it is in the middle vertical at the very left side
		this.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
		
        //draw energy into view
        UpdateView();
    }

	virtual public void Update () {
		
	}

	virtual public void UpdateView() {

        // remove previous visualization, unless an animation is still running
        {
            UIAnimator animator = null;
            foreach (Transform child in transform)
            {
                animator = child.GetComponent<UIAnimator>();
                if (animator != null && !animator.done)
                {
                    return;
                }
                Destroy(child.gameObject);
            }
        }
        //determine how many dots need to be drawn
        var fullEmptyDotCount = Mathf.FloorToInt(maximumAmountOfEnergy/5);
	    var leftEmptyDotCount = Mathf.FloorToInt(maximumAmountOfEnergy-fullEmptyDotCount * 5); //casting to float can cause problems!
	    var fullDotCount = Mathf.FloorToInt(amountOfEnergy/5);
	    var leftDotCount = Mathf.FloorToInt(amountOfEnergy-fullDotCount * 5); //casting to float can cause problems!
        // remainder is 1 for any fractional amount, so 2.1 also shows a half dot.
        var remainder = Mathf.CeilToInt(amountOfEnergy)-Mathf.FloorToInt(amountOfEnergy);
	    var showHalfDot = (remainder > 0.5f ? true : false);

	    var totalDotCount = fullDotCount + leftDotCount;
	    if (showHalfDot) { totalDotCount += 1; }
	    // Empty dots reuse the same position indices as filled dots, so the row width follows
	    // whichever row is longer.
	    if ((fullEmptyDotCount + leftEmptyDotCount) > totalDotCount) { totalDotCount = fullEmptyDotCount + leftEmptyDotCount; }

        //When screenSizeInfluencesDistanceBetweenDots, bigger screens show larger distances between dots
	    if (screenSizeInfluencesDistanceBetweenDots) { distanceBetweenDots = screenWidth * distanceBetweenDotsFactor; }
		else { distanceBetweenDots = distanceBetweenDotsFactor; }
		
	    var totalWidthOfDots = (totalDotCount - 1) * distanceBetweenDots;

	    var marginLeft = default(float);
			// Splits the free width equally on both sides. For a width of 100, 6 dots and a
			// spacing of 2, the margin is 0.5*(100-10)=45.
			if (center) {marginLeft = 0.5f*((GetComponent<RectTransform>().rect.width*canvasScaleFactor) - totalWidthOfDots);}
			else {marginLeft = 0;}

		startingPoint = new Vector2(transform.position.x + marginLeft, transform.position.y);

		//draw energy 
	    var i = default(int);
	    // Index 1 holds the five-unit dot and index 0 the single dot, so the array needs at least
	    // two entries. The empty arrays are only read when the maximum is above 0.
	    for (i = 0; i < fullDotCount; i++)
        {
		    CreateEnergyDot(i, orderedEnergyDotPrefabs[1]);
        }
	    for (i = fullDotCount; i < leftDotCount+fullDotCount; i++)
        {
		    CreateEnergyDot(i, orderedEnergyDotPrefabs[0]);
        }
	    if (showHalfDot == true)
        {
		  // i now equals the number of filled dots, so the half dot goes right after the last
		  // single dot.
		  CreateEnergyDot(i, halveEnergyDotPrefab);
        }
	    if (fullEmptyDotCount+leftEmptyDotCount > 0)
        {
            for (i = 0; i < fullEmptyDotCount; i++)
            {
                CreateEnergyDot(i, orderedEmptyEnergyDotPrefabs[1]);
            }
            for (i = fullEmptyDotCount; i < leftEmptyDotCount + fullEmptyDotCount; i++)
            {
                CreateEnergyDot(i, orderedEmptyEnergyDotPrefabs[0]);
            }
        }
    }

	virtual public void CreateEnergyDot(int positionIndex, GameObject prefab) {

		// The dot is placed in world space. SetParent keeps that world position, and only the
		// scale is set locally.
		var anEnergyDot = Instantiate(prefab, startingPoint+ new Vector3(positionIndex*distanceBetweenDots,0,0),Quaternion.identity);
		var rectTransform = anEnergyDot.GetComponent<RectTransform>();
		//set parent and size
		anEnergyDot.transform.SetParent(transform,true);
		rectTransform.localScale = energyDotSize;
	}
}
