/*
 * Scrolls the main menu camera sideways in a loop once the menu is activated. Start records the
 * camera's starting point and the spacing between the two tree transforms. Update then moves the
 * camera along x by cameraSpeed per step and snaps it back to the start once it has travelled
 * farther than that spacing.
 */
#pragma warning disable 1591

[System.Serializable]
public class MainMenuView : UnityEngine.MonoBehaviour
{
	public UnityEngine.Camera mainMenuCamera;
	public float cameraSpeed;
	public UnityEngine.Light sunshafts;
	public UnityEngine.Transform treeLeft;
	public UnityEngine.Transform treeRight;
	public bool movingCamera;
	[UnityEngine.HideInInspector]
	public UnityEngine.Vector3 cameraStartPosition;
	[UnityEngine.HideInInspector]
	public float distanceBetweenBackGroundHalves;
	[UnityEngine.HideInInspector]
	public float time;

	public MainMenuView() {}
	#region Start
	public virtual void Start()
	{
		cameraStartPosition = mainMenuCamera.transform.position;
                
		distanceBetweenBackGroundHalves = treeRight.position.x - treeLeft.position.x;
	}
	#endregion Start

	#region Update
	public virtual void Update()
	{
		if (movingCamera)
		{
			float deltaTimeToUse = default(float);
			// A nonzero time replaces the frame delta with a fixed step, so movement is repeatable
			// when Update is called directly.
			if((time == null || time == 0))
			{
				deltaTimeToUse = UnityEngine.Time.deltaTime;
			}
			else
			{
				deltaTimeToUse = time;
			}
                        
			float cameraXPosition = mainMenuCamera.transform.position.x + cameraSpeed * deltaTimeToUse;
                        
			UnityEngine.Vector3 newCameraPosition = mainMenuCamera.transform.position;
			newCameraPosition.x = cameraXPosition;
			mainMenuCamera.transform.position = newCameraPosition;
			// Example: with start x 10 and spacing 10, the camera resets once x passes 20, and the
			// reset also restores y and z.
			if ((mainMenuCamera.transform.position.x - cameraStartPosition.x > distanceBetweenBackGroundHalves))
			{
				mainMenuCamera.transform.position = cameraStartPosition;
			}
		}
	}
	#endregion Update

	#region ActivateMainMenu
	public virtual void ActivateMainMenu()
	{
		sunshafts.gameObject.SetActive(true);
                
		movingCamera = true;
	}
	#endregion ActivateMainMenu
}
