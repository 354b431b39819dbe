using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The part that PlantMeshBuilder and AnimalMeshBuilder share: the quad model they build (baseMesh, the body
// parts' meshes per body-part class in subMeshes, every mesh in allMeshes), where the body parts sit
// (locationsOfBodyParts: body-part class -> Array of OrganismLocation), the joints, and the free faces on which
// the editors let the player drop a body part (connectionAreas). The subclasses' constructors fill the tables
// at once, so they are made here.
[System.Serializable]
public class OrganismMeshBuilder
{
	public OrganismObjectFileImporter organismObjectFileImporter;
	/// <summary>
	/// The escaped backslashes leave the path ending in a separator, so a subfolder name can be
	/// appended directly.
	/// </summary>
	public string bodyPartsFolder = "Resources\\BodyParts\\";
	public Hashtable bodyPartsSubFolders = new Hashtable();
	/// <summary>
	/// Keys are body-part classes such as typeof(MouthDefinition). Values are read back as QuadMesh
	/// arrays.
	/// </summary>
	public Hashtable subMeshes = new Hashtable();
	public Hashtable locationsOfBodyParts = new Hashtable();
	public List<QuadMesh> allMeshes = new List<QuadMesh>();
	public QuadMesh baseMesh;
	public Vector3[] jointPositions;
	public bool saveConnectionAreas = true;
	public List<ConnectionArea> connectionAreas = new List<ConnectionArea>();
	// When not -1, the face of every body-part model that is attached to the organism (instead of the model's own).
	public int cheaterFaceToAttach = -1;
}
