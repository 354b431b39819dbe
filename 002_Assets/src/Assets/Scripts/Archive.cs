/*
 * Builds a branching mesh from a QuadMesh plane and places it in the scene as a new "Organism"
 * object. Each ExtrudeFromFace call returns the new end face, which the following Move and Scale
 * reshape. The first four extrusions therefore grow one chained limb, and the last two start side
 * branches from faces[3] and faces[9].
 */
using System;
using UnityEngine;

[System.Serializable]
public class Archive : MonoBehaviour
{
	public Archive()
	{
	}
	
	public virtual void BuildPlantLikeMeshAndPutItInTheWorld()
	{
		QuadMesh quadMesh = QuadMesh.CreatePlane(10);
		QuadMeshFace quadMeshFace = quadMesh.ExtrudeFromFace(quadMesh.faces[0]);
		quadMeshFace.Move(new Vector3(0f, 30f, 0f));
		quadMeshFace = quadMesh.ExtrudeFromFace(quadMeshFace);
		quadMeshFace.Scale(new Vector3(-0.4f, 0f, -0.4f));
		quadMeshFace.Move(new Vector3(0f, 30f, 10f));
		quadMeshFace = quadMesh.ExtrudeFromFace(quadMeshFace);
		quadMeshFace.Scale(new Vector3(-0.2f, 0f, -0.2f));
		quadMeshFace.Move(new Vector3(15f, 30f, 0f));
		quadMeshFace = quadMesh.ExtrudeFromFace(quadMeshFace);
		quadMeshFace.Scale(new Vector3(-0.3f, 0f, -0.3f));
		quadMeshFace.Move(new Vector3(20f, 40f, -5f));
		// faces is read at the moment of the call, so adding or reordering earlier extrusions may
		// change which face index 3 or 9 picks.
		quadMeshFace = quadMesh.ExtrudeFromFace(quadMesh.faces[3]);
		quadMeshFace.Move(new Vector3(-20f, 10f, 15f));
		quadMeshFace.Scale(new Vector3(-0.5f, -0.5f, -0.5f));
		quadMeshFace = quadMesh.ExtrudeFromFace(quadMesh.faces[9]);
		quadMeshFace.Move(new Vector3(-5f, 25f, 15f));
		Mesh mesh = quadMesh.Build(0);
		// The built mesh is assigned only through the MeshFilter. The renderer and collider are
		// added as bare components by type.
		GameObject gameObject = new GameObject("Organism", new Type[]
		{
			typeof(MeshRenderer),
			typeof(MeshFilter),
			typeof(MeshCollider)
		});
		((MeshFilter)gameObject.GetComponent(typeof(MeshFilter))).mesh = mesh;
	}
}
