/*
 * Records one mesh edit: its type, affected vertex indices and change vector.
 */
using UnityEngine;

[System.Serializable]
public class MeshChange {

    public MeshChangeType changeType;
    public int[] indicesOfVerticesAffected;
    public Vector3 changeVector;

	public MeshChange ()
    {
	}
}
