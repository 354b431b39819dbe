/*
 * Turns an AnimalDefinition into a Unity GameObject. An AnimalMeshBuilder produces a quad base
 * mesh and per-body-part submeshes; Run subdivides the base mesh, skins it, attaches body-part
 * child objects with their materials, and can hand the result to an AnimalArmatureBuilder for a
 * rig. The static helpers work on QuadMesh geometry: they glue two meshes at matching faces, match
 * vertex and edge order by nearest position, even out faces, rotate points and bones toward face
 * normals and map a hue value onto the animal palette. The mesh builder is created once in the
 * constructor and re-run by every Run call.
 */
#pragma warning disable 108

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityScript.Lang;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AnimalObjectBuilder : OrganismObjectBuilder
{
	/// <summary>
	/// Created in the constructor; Run re-runs it on every call and then reads its baseMesh,
	/// subMeshes and eyeShapeNames.
	/// </summary>
	public AnimalMeshBuilder animalMeshBuilder;
	/// <summary>
	/// Assigned only when Run is called with includingRig set.
	/// </summary>
	public AnimalArmatureBuilder armatureBuilder;
	public AnimalDefinition animalDefinition;
	/// <summary>
	/// Body-part types that Run walks in order; the same list goes to the mesh builder, and each
	/// entry is a key into its subMeshes.
	/// </summary>
	public UnityScript.Lang.Array availableBodyParts;

	public AnimalObjectBuilder(AnimalDefinition animalDefinition)
	{
		// This order is the order in which Run passes each part type to
		// CreateGameObjectsForBodyPartMeshArray.
		availableBodyParts = (UnityScript.Lang.Array)(new System.Type[]{typeof(LimbDefinition), typeof(MouthDefinition), typeof(EarDefinition), typeof(EyeDefinition)});
		this.animalDefinition = animalDefinition;
		animalMeshBuilder = new AnimalMeshBuilder(animalDefinition as AnimalDefinition, availableBodyParts);
	}

	public virtual GameObject Run(bool includingRig, bool youngVersion)
	{
		// Rebuilds the base mesh and submeshes, passing youngVersion through.
		animalMeshBuilder.Run(youngVersion);
		GameObject creature = new GameObject("Organism", new System.Type[]{typeof(SkinnedMeshRenderer), typeof(MeshCollider)});
		QuadMesh finalMesh = animalMeshBuilder.baseMesh;
		CatmullClarkSubdivider subdivider = null;
		// Each pass subdivides the previous pass's result, so the passes compound; subdivider
		// keeps only the last one and stays null when subdividerIterations is zero.
		for ( var different_subdivision_i = 0; different_subdivision_i < subdividerIterations; different_subdivision_i++ )
		{
			subdivider = new CatmullClarkSubdivider(finalMesh);
			finalMesh = subdivider.Run();
		}
		Mesh skinnedMesh = finalMesh.Build(0);
		SkinnedMeshRenderer skinnedMeshRenderer = creature.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		skinnedMeshRenderer.sharedMesh = skinnedMesh;
		string meshName = null;
		foreach ( object providedBodyPartType in availableBodyParts )
		{
			List<Material> materialsForSubmeshesOfThisPart = new List<Material>();
			// Mouths get a single tooth material and eyes one material per shape name from the
			// mesh builder; limbs and ears keep an empty list and get only the base material
			// passed below.
			if ( providedBodyPartType == typeof(MouthDefinition) )
			{
				materialsForSubmeshesOfThisPart = ((IEnumerable<Material>)(new Material[]{GenerateToothMaterial()})).ToList();
			}
			if ( providedBodyPartType == typeof(EyeDefinition) )
			{
				foreach ( string eyeShapeName in animalMeshBuilder.eyeShapeNames )
				{
					materialsForSubmeshesOfThisPart.Add(GenerateEyeMaterial(eyeShapeName));
				}
			}
			meshName = GetNameForBodyPartClass(providedBodyPartType);
			// A fresh base-colour material is made for each part type; the last argument is true
			// only for limbs.
			CreateGameObjectsForBodyPartMeshArray((animalMeshBuilder.subMeshes[providedBodyPartType] as UnityScript.Lang.Array), meshName, GenerateMaterialForBaseMesh(), materialsForSubmeshesOfThisPart.ToArray(), creature, providedBodyPartType == typeof(LimbDefinition));
		}
		// The body gets yet another separate base material instance.
		Material baseMaterial = GenerateMaterialForBaseMesh();
		((Renderer)(skinnedMeshRenderer)).material = baseMaterial;
		if ( includingRig )
		{
			armatureBuilder = new AnimalArmatureBuilder(animalDefinition, creature, animalMeshBuilder);
			// The armature builder receives the subdivider only when at least one subdivision pass
			// ran.
			if ( subdivider != null )
			{
				armatureBuilder.subdivider = subdivider;
			}
			armatureBuilder.BuildAndAddToGameObject();
		}
		return creature;
	}

	/// <summary>
	/// Standard shader with _Glossiness and _Shininess set to zero, tinted by HueFloatToAnimalColor
	/// of the definition's hue.
	/// </summary>
	public virtual Material GenerateMaterialForBaseMesh()
	{
		Shader shader = Shader.Find("Standard");
		Material material = new Material(shader);
		material.SetFloat("_Glossiness", (float)(0));
		material.SetFloat("_Shininess", (float)(0));
		material.color = HueFloatToAnimalColor(animalDefinition.color);
		return material;
	}

	public virtual Material GenerateToothMaterial()
	{
		Shader shader = Shader.Find("Standard");
		Material material = new Material(shader);
		material.SetFloat("_Glossiness", (float)(0));
		material.color = new Color((float)(1), (float)(1), (float)(1));
		return material;
	}

	/// <summary>
	/// Fully glossy. It uses texture.png from the bundle found under the lower-cased shape name, or
	/// plain black when that bundle has no such texture. The importer's bodyPartBundles must hold
	/// an entry for that key.
	/// </summary>
	public virtual Material GenerateEyeMaterial(string shapeName)
	{
		Shader shader = Shader.Find("Standard");
		Material material = new Material(shader);
		material.SetFloat("_Glossiness", (float)(1));
		material.SetFloat("_Shininess", (float)(1));
		AssetBundle assetBundle = animalMeshBuilder.organismObjectFileImporter.bodyPartBundles[shapeName.ToLower()] as AssetBundle;
		Texture texture = assetBundle.LoadAsset<Texture>("texture.png");
		if ( texture != null )
		{
			material.SetTexture("_MainTex", texture);
		}
		else
		{
			material.color = new Color((float)(0), (float)(0), (float)(0));
		}
		return material;
	}

	/// <summary>
	/// Ignores type; every part type gets the base-mesh material.
	/// </summary>
	public virtual Material GenerateMaterialForBodyPartType(object type)
	{
		return GenerateMaterialForBaseMesh();
	}

	/// <summary>
	/// Joins meshB onto meshA. It drops face faceIndexMeshA from A and face faceIndexMeshB from B,
	/// then rewires B's other faces so the removed B face's edges and vertices are replaced by
	/// their nearest counterparts on the removed A face. The result shares vertex, edge and face
	/// objects with both inputs, and meshB's faces and edges are changed in place.
	/// </summary>
	public static QuadMesh MergeQuadMeshesAtFaces(QuadMesh meshA, QuadMesh meshB, int faceIndexMeshA, int faceIndexMeshB)
	{
		QuadMeshEdge[] edgesB = meshB.faces[faceIndexMeshB].edges;
		QuadMeshVertex[] verticesB = meshB.faces[faceIndexMeshB].vertices;
		QuadMeshEdge[] edgesA = meshA.faces[faceIndexMeshA].edges;
		QuadMeshVertex[] verticesA = meshA.faces[faceIndexMeshA].vertices;
		// After reordering, index i in edgesB and verticesB pairs with index i in edgesA and
		// verticesA; the rewiring loop below relies on this pairing.
		edgesB = ReorderEdgesBasedOnOtherEdges(edgesB, edgesA);
		verticesB = ReorderVerticesBasedOnOtherVertices(verticesB, verticesA);
		List<QuadMeshVertex> verticesMerged = new List<QuadMeshVertex>();
		List<QuadMeshEdge> edgesMerged = new List<QuadMeshEdge>();
		List<QuadMeshFace> facesMerged = new List<QuadMeshFace>();
		foreach ( QuadMeshVertex vertexMeshA in meshA.vertices )
		{
			verticesMerged.Add(vertexMeshA);
		}
		// Vertices of B's glued face are left out because A's face vertices take their place.
		foreach ( QuadMeshVertex vertexMeshB in meshB.vertices )
		{
			if ( !ArrayUtils.Contains(verticesB, vertexMeshB) )
			{
				verticesMerged.Add(vertexMeshB);
			}
		}
		foreach ( QuadMeshEdge edgeMeshA in meshA.edges )
		{
			edgesMerged.Add(edgeMeshA);
		}
		foreach ( QuadMeshEdge edgeMeshB in meshB.edges )
		{
			if ( !ArrayUtils.Contains(edgesB, edgeMeshB) )
			{
				edgesMerged.Add(edgeMeshB);
			}
		}
		var iterator_faceIndex = 0;
		foreach ( QuadMeshFace faceMeshA in meshA.faces )
		{
			if ( iterator_faceIndex != faceIndexMeshA )
			{
				facesMerged.Add(faceMeshA);
			}
			iterator_faceIndex++;
		}
		int iterator_edgeIndex;
		int iterator_vertexIndex_A;
		int iterator_vertexIndex_B;
		QuadMeshEdge[] newEdgeList;
		var iterator_faceIndex_B = 0;
		foreach ( QuadMeshFace faceMeshB in meshB.faces )
		{
			// The glued B face is skipped; every other face gets a new four-slot edge array, so
			// faces must be quads.
			if ( iterator_faceIndex_B != faceIndexMeshB )
			{
				iterator_edgeIndex = 0;
				newEdgeList = new QuadMeshEdge[4];
				foreach ( QuadMeshEdge edge in faceMeshB.edges )
				{
					iterator_vertexIndex_A = 0;
					newEdgeList[iterator_edgeIndex] = edge;
					// This counter counts edges despite its name; a match swaps in A's edge at the
					// same position.
					foreach ( QuadMeshEdge edgeB in edgesB )
					{
						if ( edge == edgeB )
						{
							newEdgeList[iterator_edgeIndex] = edgesA[iterator_vertexIndex_A];
							break;
						}
						iterator_vertexIndex_A++;
					}
					iterator_vertexIndex_B = 0;
					// Endpoints are remapped on every edge of each kept B face, so B edges
					// touching the glued face end up pointing at A's vertices.
					foreach ( QuadMeshVertex vertexB in verticesB )
					{
						if ( edge.pointA == vertexB )
						{
							edge.pointA = verticesA[iterator_vertexIndex_B];
						}
						else if ( edge.pointB == vertexB )
						{
							edge.pointB = verticesA[iterator_vertexIndex_B];
						}
						iterator_vertexIndex_B++;
					}
					iterator_edgeIndex++;
				}
				// Set only after all four slots are filled, then the face's derived data is
				// updated.
				faceMeshB.edges = newEdgeList;
				faceMeshB.UpdateVertices();
				faceMeshB.UpdateFaceInfo();
				facesMerged.Add(faceMeshB);
			}
			iterator_faceIndex_B++;
		}
		QuadMesh mergedQuadMesh = new QuadMesh(verticesMerged.ToArray());
		mergedQuadMesh.edges = edgesMerged.ToArray();
		mergedQuadMesh.faces = facesMerged.ToArray();
		return mergedQuadMesh;
	}

	/// <summary>
	/// For each reference vertex, picks the closest candidate by position. Strict &lt; keeps the
	/// first candidate on ties, and one candidate may be picked for several references. The output
	/// always has four slots: more than four references throw, and fewer leave nulls. Example:
	/// references at x=0 and x=1 with candidates at x=1.1 and x=0.1 give [x=0.1, x=1.1, null,
	/// null].
	/// </summary>
	public static QuadMeshVertex[] ReorderVerticesBasedOnOtherVertices(QuadMeshVertex[] verticesToReorder, QuadMeshVertex[] referenceVertices)
	{
		float shorterDistance = 0;
		QuadMeshVertex currentClosestVertex = null;
		float distance = 0;
		QuadMeshVertex[] reorderedVertices = new QuadMeshVertex[4];
		int reorderedVerticesIndex = 0;
		foreach ( QuadMeshVertex refVertex in referenceVertices )
		{
			currentClosestVertex = null;
			foreach ( QuadMeshVertex vertexToReorder in verticesToReorder )
			{
				distance = Vector3.Distance(refVertex.position, vertexToReorder.position);
				if ( currentClosestVertex == null )
				{
					currentClosestVertex = vertexToReorder;
					shorterDistance = distance;
				}
				else if ( distance < shorterDistance )
				{
					currentClosestVertex = vertexToReorder;
					shorterDistance = distance;
				}
			}
			reorderedVertices[reorderedVerticesIndex] = currentClosestVertex;
			reorderedVerticesIndex++;
		}
		return reorderedVertices;
	}

	/// <summary>
	/// Same nearest-match scheme as ReorderVerticesBasedOnOtherVertices, but compares edge
	/// midpoints from CalculateMidPoint.
	/// </summary>
	public static QuadMeshEdge[] ReorderEdgesBasedOnOtherEdges(QuadMeshEdge[] edgesToReorder, QuadMeshEdge[] referenceEdges)
	{
		float shorterDistance = 0;
		QuadMeshEdge currentClosestEdge = null;
		float distance = 0;
		QuadMeshEdge[] reorderedEdges = new QuadMeshEdge[4];
		var reorderedEdgesIndex = 0;
		foreach ( QuadMeshEdge refEdge in referenceEdges )
		{
			currentClosestEdge = null;
			foreach ( QuadMeshEdge edgeToReorder in edgesToReorder )
			{
				distance = Vector3.Distance(refEdge.CalculateMidPoint(), edgeToReorder.CalculateMidPoint());
				if ( currentClosestEdge == null )
				{
					currentClosestEdge = edgeToReorder;
					shorterDistance = distance;
				}
				else if ( distance < shorterDistance )
				{
					currentClosestEdge = edgeToReorder;
					shorterDistance = distance;
				}
			}
			reorderedEdges[reorderedEdgesIndex] = currentClosestEdge;
			reorderedEdgesIndex++;
		}
		return reorderedEdges;
	}

	/// <summary>
	/// Only touches edges whose two endpoints have exactly equal z. Both endpoints move by the same
	/// y amount: the gap between the edge midpoint's y and the face centre's y. The centre is taken
	/// once before the loop, so moving shared vertices does not shift the target for later edges.
	/// The face is changed in place and returned.
	/// </summary>
	public static QuadMeshFace RemoveSkewOfFace(QuadMeshFace face)
	{
		Vector3 faceCenter = face.CalculateCenter();
		foreach ( QuadMeshEdge edge in face.edges )
		{
			if ( edge.pointA.position.z - edge.pointB.position.z == 0 )
			{
				var edgeMidDistanceToFaceCenter = default(float);
				edgeMidDistanceToFaceCenter = edge.CalculateMidPoint().y - faceCenter.y;
				Vector3 tempVectorA = edge.pointA.position;
				tempVectorA.y -= edgeMidDistanceToFaceCenter;
				edge.pointA.position = tempVectorA;
				Vector3 tempVectorB = edge.pointB.position;
				tempVectorB.y -= edgeMidDistanceToFaceCenter;
				edge.pointB.position = tempVectorB;
				edgeMidDistanceToFaceCenter = edge.CalculateMidPoint().y - faceCenter.y;
				Vector3 tempVectorA2 = edge.pointA.position;
				tempVectorA2.y -= edgeMidDistanceToFaceCenter;
				edge.pointA.position = tempVectorA2;
				Vector3 tempVectorB2 = edge.pointB.position;
				tempVectorB2.y -= edgeMidDistanceToFaceCenter;
				edge.pointB.position = tempVectorB2;
			}
		}
		return face;
	}

	/// <summary>
	/// Applies the same rotation twice about the anchor, so a 45-degree rotation gives a 90-degree
	/// turn.
	/// </summary>
	public static void ApplyDoubleRotationAroundAnchorToVertex(QuadMeshVertex vertex, Quaternion singleRotation, Vector3 anchor)
	{
		vertex.position = (anchor + singleRotation * (vertex.position - anchor));
		vertex.position = (anchor + singleRotation * (vertex.position - anchor));
	}

	/// <summary>
	/// Rotates from +z onto the face normal. When the normal points mostly backwards (z below -0.5)
	/// with x exactly zero, it applies the up-to-left rotation, a quarter turn about z, twice. That
	/// adds a half turn about the world z axis after the face rotation.
	/// </summary>
	public static Vector3 RotatePositionToMatchDirectionOfFace(Vector3 position, QuadMeshFace face)
	{
		Vector3 faceNormal = face.CalculateNormal();
		faceNormal.Normalize();
		Quaternion singleRotation = Quaternion.FromToRotation(Vector3.forward, faceNormal);
		position = singleRotation * position;
		if ( faceNormal.z < -0.5f && faceNormal.x == 0 )
		{
			singleRotation = Quaternion.FromToRotation(Vector3.up, Vector3.left);
			position = singleRotation * position;
			position = singleRotation * position;
		}
		return position;
	}

	/// <summary>
	/// Same normal-based rotation, but the half turn is composed on the right, so it acts about the
	/// bone's local z axis, and only when keepUpsideUp is set.
	/// </summary>
	public static Quaternion CalculateBoneRotationForFace(QuadMeshFace face, bool keepUpsideUp)
	{
		Vector3 normal = face.CalculateNormal();
		normal.Normalize();
		Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, normal);
		if ( keepUpsideUp && normal.z < -0.5f && normal.x == 0 )
		{
			rotation *= Quaternion.FromToRotation(Vector3.up, Vector3.left);
			rotation *= Quaternion.FromToRotation(Vector3.up, Vector3.left);
		}
		return rotation;
	}

	/// <summary>
	/// Starts from the origin, so only vertices below y = 0 can be returned; an empty mesh, or one
	/// entirely at or above y = 0, yields (0, 0, 0).
	/// </summary>
	public static Vector3 GetLowestVertex(Mesh mesh)
	{
		Vector3 lowestVertex = new Vector3();
		foreach ( Vector3 vertex in mesh.vertices )
		{
			if ( vertex.y < lowestVertex.y )
			{
				lowestVertex = vertex;
			}
		}
		return lowestVertex;
	}

	/// <summary>
	/// Keeps the saturation and value of a fixed base colour and replaces its hue with (goalHue -
	/// 0.2) / 0.8, clamped to 0..0.8. For example, 0.2 gives 0, 0.5 gives 0.375, 0.9 gives 0.875
	/// clamped to 0.8, and anything below 0.2 gives 0.
	/// </summary>
	public static Color HueFloatToAnimalColor(float goalHue)
	{
		float originalHue = 0.2f;
		Color originalColor = new Color(0.6196f, 0.5764f, 0.4745f);
		float createdHue;
		float oldSaturation;
		float oldValue;
		// The hue from this conversion is overwritten next; only saturation and value are used.
		Color.RGBToHSV(originalColor, out createdHue, out oldSaturation, out oldValue);
		createdHue = ((goalHue - originalHue) / ((1) - originalHue));
		if ( createdHue > 0.8 )
		{
			createdHue = 0.8f;
		}
		else if ( createdHue < 0 )
		{
			createdHue = 0;
		}
		return Color.HSVToRGB(createdHue, oldSaturation, oldValue);
	}
}
