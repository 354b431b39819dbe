using UnityEngine;

// A free face of an organism's model on which the player may drop a body part in an editor: where it is on the
// organism, the face, whether it is on the main stem (only there may a plant grow a branch), and the GameObject
// the editor shows for it.
[System.Serializable]
public class ConnectionArea
{
	public OrganismLocation location;
	public QuadMeshFace face;
	public bool isOnMainStem;
	public GameObject gameObject;

	/// <summary>
	/// gameObject is not set here and stays null until assigned.
	/// </summary>
	public ConnectionArea(OrganismLocation location, QuadMeshFace face, bool isOnMainStem)
	{
		this.location = location;
		this.face = face;
		this.isOnMainStem = isOnMainStem;
	}
}
