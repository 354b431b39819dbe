using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// A generator which uses a plant's `PlantDefinition` object to build GameObjects from its constituent meshes.
/// This flexibly outputs variations of plants, such as varying the number of leaves or including fruit.
[Serializable()]
public class PlantObjectBuilder : OrganismObjectBuilder
{

	/// <summary>
	/// This hides the base class member of the same name, so code typed as OrganismObjectBuilder
	/// does not see this field.
	/// </summary>
	public new PlantMeshBuilder plantMeshBuilder;

	public Array availablePlantBodyParts;

	public Array availableFruitBodyParts;

	public string barkNormalMapFilename = "HelmsStudios-TreeBark3_NRM";

	public Color barkColor = new Color(0.713f, 0.588f, 0.42f, 1);

	public Color greenColor = new Color(0.506f, 0.706f, 0.318f, 1);

	public Color stamenColor = new Color(0.706f, 0.478f, 0.318f, 1);

	public Color stigmaColor = new Color(0.706f, 0.478f, 0.318f, 1);

	public Color rootColor = new Color(0.74f, 0.69f, 0.54f, 1);

	public Color pappusColor = new Color(0.725f, 0.850f, 0.605f, 1);

	public Vector3 fruitPositionCorrection = new Vector3(0, -3.9f, 0);

	public PlantDefinition plantDefinition;

	public Array fruitGameObjects = new Array();

	public PlantObjectBuilder(PlantDefinition plantDefinition)
	{
		// The order of these types sets the order in which body part GameObjects are created. The
		// same arrays are given to the mesh builder, whose subMeshes are keyed by these types.
		this.availablePlantBodyParts = (Array)(System.Array)new Type[] {typeof(LeafDefinition), typeof(OvuleDefinition), typeof(StigmaDefinition), typeof(StamenDefinition)};
		this.availableFruitBodyParts = (Array)(System.Array)new Type[] {typeof(PappusDefinition)};
		this.plantDefinition = plantDefinition;
		plantMeshBuilder = new PlantMeshBuilder(plantDefinition, availablePlantBodyParts, availableFruitBodyParts);
	}

	/// Uses the `definition` object and the MeshBuilder object to construct new GameObjects from meshes representing a whole plant.
	/// Returns the parent plant GameObject.
	public virtual GameObject Run(bool includingFruit, bool includingBones, bool youngVersion)
	{
		// The mesh builder must run first so that baseMesh, subMeshes and ovulePositions are
		// filled for this build.
		plantMeshBuilder.Run(youngVersion);
		// The components are listed at creation so the GetComponent calls below find them.
		GameObject mainPlantGameObject = new GameObject("Organism", new Type[] {typeof(SkinnedMeshRenderer), typeof(MeshCollider), typeof(Animator)});

		Mesh mainMesh = plantMeshBuilder.baseMesh.Build(subdividerIterations);
		SkinnedMeshRenderer mainPlantSkinnedMeshRenderer = mainPlantGameObject.GetComponent<SkinnedMeshRenderer>();
		mainPlantSkinnedMeshRenderer.sharedMesh = mainMesh;
		Material mainMaterial = GenerateMaterialForBaseMesh();
		mainPlantSkinnedMeshRenderer.material = mainMaterial;

		// Create GameObjects for the leaves, ovules, etc.
		String name = null;
		foreach(object bodyPartEntry in availablePlantBodyParts) {
			Type bodyPartClass = (Type)bodyPartEntry;
			name = OrganismObjectBuilder.GetNameForBodyPartClass(bodyPartClass);
			// The submesh lookup uses the Type itself as the key, so it must match the types
			// passed to PlantMeshBuilder.
			CreateGameObjectsForBodyPartMeshArray(plantMeshBuilder.subMeshes[bodyPartClass] as Array, name, GenerateMaterialForBodyPartType(bodyPartClass),  null, mainPlantGameObject, false);
		}

		// Create the plant's roots
		CreateGameObjectForRoots(plantMeshBuilder.subMeshes["Roots"] as QuadMesh[], GenerateBasicMaterialWithColor(rootColor), mainPlantGameObject);

		// Create the plant's fruit and fruit components (pappus, receptacle, etc.)
		if(includingFruit && plantMeshBuilder.subMeshes[typeof(FruitDefinition)]!= null)
		{
			// This fills fruitGameObjects, one entry per ovule position. The fruit body parts
			// below are attached to those entries, so this call must come first.
			CreateGameObjectsForFruit(plantMeshBuilder.subMeshes[typeof(FruitDefinition)] as QuadMesh, plantMeshBuilder.ovulePositions.ToBuiltin(typeof(Vector3)) as Vector3[], GenerateBasicMaterialWithColor(greenColor), mainPlantGameObject);
			foreach(object fruitPartEntry in availableFruitBodyParts) {
				Type fruitPartType = (Type)fruitPartEntry;
				name = OrganismObjectBuilder.GetNameForBodyPartClass(fruitPartType);
				CreateGameObjectsForFruitBodyPartMeshArray(plantMeshBuilder.subMeshes[fruitPartType] as Array, name, GenerateBasicMaterialWithColor(pappusColor));
			}
		}

		// Bones are added only after every child has been created, because the collection below
		// and the bone assignment both walk the children that exist at this point.
		if(includingBones)
		{
			// Compile all of the leaf meshes, ovule meshes, etc. and add a simple 2 bone structure to them
			Mesh[] otherBodyPartMeshes = CollectMeshesFromChildrenWithNames(mainPlantGameObject, new string[] {"Leaf", "Ovule", "Stigma", "Stamen"});
			AddSimpleTwoBoneStructureToBuiltMeshAndSubMeshes(mainMesh, otherBodyPartMeshes);
			// Create a simple 2 bone armature for the whole plant
			CreateBonesWithNamesForGameObject(new string[] {"RootBone", "MovementBone"}, mainPlantGameObject);	
		}
		
		return mainPlantGameObject;
	}

	/// Builds renderers from an array of meshes - each mesh in the array is a fruit's part, such as a pappus.
	/// This function is specialized for fruit because each fruit may have a different number of the given part.
	public virtual void CreateGameObjectsForFruitBodyPartMeshArray(Array bodyPartArray, String name, Material material)
	{
		QuadMesh[] meshes = bodyPartArray.ToBuiltin(typeof(QuadMesh)) as QuadMesh[];
		GameObject newFruitPart = null;
		SkinnedMeshRenderer renderer = null;
		GameObject go;
		foreach(object fruitEntry in fruitGameObjects) {
			go = ((GameObject)fruitEntry);
			{
				// Every fruit in fruitGameObjects gets one child for each mesh in the array.
				for(int j = 0; j < meshes.Length; j++) {
					newFruitPart = new GameObject(name, new Type[] {typeof(SkinnedMeshRenderer), typeof(MeshCollider)});
					newFruitPart.transform.parent = go.transform;
					newFruitPart.transform.position = go.transform.position;
					renderer = newFruitPart.GetComponent<SkinnedMeshRenderer>();
					renderer.material = material;
					renderer.sharedMesh = meshes[j].Build(subdividerIterations);
				}
			}
		}
	}

	/// Builds renderers from an array of meshes -  through `this.plantMeshBuilder.subMeshes.Roots`
	/// Each mesh in the array is a root of the plant. This function is specialized for roots
	/// because each plant has a different number of roots and we need to set all of them as children of
	/// the first root mesh which is returned by `this.plantMeshBuilder.subMeshes.Roots[0]
	public virtual void CreateGameObjectForRoots(QuadMesh[] meshes, Material material, GameObject parent)
	{
		int i = 0;
		GameObject firstRoot = null;
		GameObject go = null;
		SkinnedMeshRenderer renderer;
		{
			for(int j = 0; j < meshes.Length; j++) {
				go = new GameObject("Root", new Type[] {typeof(SkinnedMeshRenderer), typeof(MeshCollider)});
				renderer = go.GetComponent<SkinnedMeshRenderer>();
				renderer.sharedMesh = meshes[j].Build(subdividerIterations);
				renderer.material = material;
				// Set the first mesh in the parent hierarchy as the parent
				if(i == 0)
				{
					firstRoot = go;
					// Add the first root to the parent hierarchy
					if(parent != null)
						go.transform.parent = parent.transform;
				}
				else
					go.transform.parent = firstRoot.transform;
				i++;
			}
		}
	}
	/// Constructs the main receptacle GameObject and then constructs all ovule/seed-related GameObjects
	public virtual void CreateGameObjectsForFruit(QuadMesh mesh, Vector3[] positions, Material material, GameObject parent)
	{
		int receptacleResolution = 4;
		float mainPlantHeight = parent.GetComponent<SkinnedMeshRenderer>().sharedMesh.bounds.size.y;
		QuadMesh receptacleMesh = null;
		Mesh subdividedReceptacle = null;
		GameObject go = null;
		SkinnedMeshRenderer renderer = null;
		int partNumber = 0;
		Vector3 position;
		foreach(Vector3 fruitPosition in positions)
		{
			position = fruitPosition;
			go = UnityEngine.Object.Instantiate(Resources.Load("Fruit")) as GameObject;
			// Fruit are placed at the ovule position shifted by fruitPositionCorrection.
			go.transform.position = position + fruitPositionCorrection;
			go.transform.parent = parent.transform;
			go.name = "Fruit" + (partNumber);
			fruitGameObjects.Push(go);
			// This is the actual "fruit" part.
			go = go.transform.Find("Cube").gameObject;
			LODGroup group = go.AddComponent(typeof(LODGroup)) as LODGroup;
			// There is a single LOD level, so the renderer is culled once the fruit's screen
			// height drops below 2.5% of the screen.
			LOD LOD = new LOD(0.025f, new SkinnedMeshRenderer[] {go.GetComponent<SkinnedMeshRenderer>()});
			group.SetLODs(new LOD[] {LOD});
			partNumber++;
		}
	}

	/// Uses a Standard shader with a normal map of tree bark applied for plants
	/// If it doesn't have a bark surface, it uses a green color instead
	public virtual Material GenerateMaterialForBaseMesh()
	{
		Shader shader = Shader.Find("Standard");
		Texture2D normalMapTexture = Resources.Load(barkNormalMapFilename) as Texture2D;
		Material material = new Material(shader);
		material.SetFloat("_Glossiness", 0);
		material.SetFloat("_Shininess", 0);
		material.SetTexture("_BumpMap", normalMapTexture);
		float blend = 0;
		// The blend is always 0 or 1, so the color is exactly greenColor or exactly barkColor.
		if(plantDefinition.bark)
			blend = 1;
		material.color = Color.Lerp(greenColor, barkColor, blend);
		return material;
	}

	/// Builds a basic material for a given body part type (typically leaf, ovule, stigma, or stamen)
	public virtual Material GenerateMaterialForBodyPartType(Type type)
	{
		Color color;
		color = new Color();
		
		if(type == typeof(StamenDefinition))
			color = stamenColor;
		else if(type == typeof(StigmaDefinition))
			color = stigmaColor;
		else
			color = greenColor;
		return GenerateBasicMaterialWithColor(color);
	}

	/// Builds a simple material using the Standard shader with a given color.
	public virtual Material GenerateBasicMaterialWithColor(Color color)
	{
		Shader shader = Shader.Find("Standard");
		Material material = new Material(shader);
		material.SetFloat("_Glossiness", 0);
		material.color = color;
		return material;
	}

	/// Builds a simple material using the Standard shader.
	public virtual Material GenerateMaterialForFruit()
	{
		Shader shader = Shader.Find("Standard");
		Material material = new Material(shader);
		material.SetFloat("_Glossiness", 0.8f);
		material.color = greenColor;
		return material;
	}

	/// Creates a custom array of `BoneWeight` objects for a given Mesh in which the vertices of the mesh are influenced by the 
	/// ground bone depending on how close they are to the ground - the vertices at the ground are 100% influenced by the ground bone and
	/// the vertices higher are more influenced by the 'movement' bone, which will be used to move parts of a plant with a skeleton.
	public virtual void AddBoneWeightsToMeshBasedOnDistanceFromGround(Mesh mesh, float plantHeight)
	{
		BoneWeight[] weights = new BoneWeight[mesh.vertices.Length];
		int index = 0;
		{
			foreach(Vector3 vertex in mesh.vertices) {
				weights[index] = new BoneWeight();
				weights[index].boneIndex0 = 0;
				weights[index].boneIndex1 = 1;
				// Bone 1's weight is the vertex height as a fraction of plantHeight, and bone 0
				// takes the rest, so each pair sums to 1. For example, plantHeight 10 and vertex.y
				// 2.5 give weight1 0.25 and weight0 0.75. This assumes local y runs from 0 up to
				// plantHeight, and plantHeight must be nonzero.
				weights[index].weight1 = vertex.y/plantHeight;
				weights[index].weight0 = 1 - weights[index].weight1;
				index++;
			}
		}
		mesh.boneWeights = weights;
	}
	/// Constructs custom bone weights on the main mesh which accounts for the relative distance of each vertex to the ground (bind1)
	/// And on the submeshes (like the leaves and ovules) knowing their Y positions in the world space (all leaves are relative to the
	/// tallest point of the plant).
	public virtual void AddSimpleTwoBoneStructureToBuiltMeshAndSubMeshes(Mesh mesh, Mesh[] subMeshes)
	{
		AddBoneWeightsToMeshBasedOnDistanceFromGround(mesh, mesh.bounds.size.y);
		BoneWeight[] weights = new BoneWeight[mesh.vertices.Length];
		int index = 0;
		{
			foreach(Mesh subMesh in subMeshes) {
				// Submeshes are scaled against the main mesh's height rather than their own, so a
				// leaf's weights reflect where it sits on the whole plant.
				AddBoneWeightsToMeshBasedOnDistanceFromGround(subMesh, mesh.bounds.size.y);
			}
		}
	}

	/// Constructs the bind poses, binds, and structures all of the `gameObject`'s vertices according to its two bones (a ground bone and a movement bone)
	public virtual void CreateBonesWithNamesForGameObject(String[] boneNames, GameObject gameObject)
	{
		Transform[] bones = new Transform[boneNames.Length];
		Matrix4x4[] bindPoses = new Matrix4x4[boneNames.Length];
		int index = 0;
		String boneName;
		{
			for(int i = 0; i < boneNames.Length; i++) {
				boneName = boneNames[i];
				bones[index] = new GameObject(boneName).transform;
				bones[index].parent = gameObject.transform;
				bindPoses[index] = new Matrix4x4();
				// This is computed after parenting, so the bone's worldToLocalMatrix reflects its
				// place under gameObject.
				bindPoses[index] = bones[index].worldToLocalMatrix * gameObject.transform.localToWorldMatrix;
				index++;
			}
		}
		SkinnedMeshRenderer renderer = gameObject.GetComponent<SkinnedMeshRenderer>();
		renderer.bones = bones;
		// The bind poses array has one matrix per bone, in the same order as renderer.bones, and
		// it is written onto the shared mesh.
		renderer.sharedMesh.bindposes = bindPoses;
		{
			// Only direct children are visited. Roots parented under the first root, and parts
			// under each fruit, get no bones here.
			foreach(Transform part in gameObject.transform) {
				renderer = part.gameObject.GetComponent<SkinnedMeshRenderer>();
				// Only when there's a skinned mesh renderer on the part
				if(renderer != null)
				{
					renderer.bones = bones;
					renderer.sharedMesh.bindposes = bindPoses;
				}
			}
		}
	}

	/// Returns the middle of the side of a MeshFace that is closest to the ground.
	/// This piece of a plant may have a body part built from it.
	public static Vector3 CalculateBodyPartSpawnPointForFace(QuadMeshFace face)
	{
		Vector3 normal = face.CalculateNormal();
		float edgeLength = face.CalculateAverageEdgeLength();
		// The spawn point is the face center moved back along the face normal by one average edge
		// length.
		return face.CalculateCenter()-(edgeLength*normal);
	}

	/// Modifies the indices of Vertices for a QuadMeshFace using the data in the `meshChange` object
	public static void ApplyMeshChangeToQuadMesh(MeshChange meshChange, QuadMesh mesh)
	{
		{
			for(int i = 0; i < meshChange.indicesOfVerticesAffected.Length; i++) {
				QuadMeshVertex vertex = mesh.vertices[meshChange.indicesOfVerticesAffected[i]];
				switch (meshChange.changeType)
				{
					case MeshChangeType.Move:
						vertex.position = vertex.position+meshChange.changeVector;
						break;
					case MeshChangeType.Scale:
						Vector3 center = mesh.CalculateCenter();
						Vector3 localOriginatingPosition = vertex.position-center;
						localOriginatingPosition.Scale(meshChange.changeVector);
						vertex.position = localOriginatingPosition+vertex.position;
						break;
				}
			}
		}
	}

	/// Returns the mesh objects associated with a given parent game object and array of names.
	/// The children are searched to see if they start with a given name.
	public static Mesh[] CollectMeshesFromChildrenWithNames(GameObject parent, String[] names)
	{
		Array meshes = new Array();
		SkinnedMeshRenderer renderer = null;
		{
			foreach(Transform part in parent.transform) {
				{
					for(int i = 0; i < names.Length; i++) {
						// This is a prefix match. The length check keeps Substring in range when a
						// name is shorter than the prefix.
						if(part.gameObject.name.Length >= names[i].Length && part.gameObject.name.Substring(0, names[i].Length) == names[i])
						{
							renderer = part.GetComponent<SkinnedMeshRenderer>();
							// Only when there's a skinned mesh renderer on the part
							if(renderer != null)
								meshes.Push(renderer.sharedMesh);
							// Stopping at the first matching name means a part is collected at
							// most once.
							break;
						}
					}
				}
			}
		}
		return meshes.ToBuiltin(typeof(Mesh)) as Mesh[];
	}

	/// Returns the mean of two values using a numerical `ratio`
	/// For example, calling CalculateMeanOfTwoValuesUsingRatio(value1: 4, value2: 2, ratio: 0.5) returns 3.
	public virtual float CalculateMeanOfTwoValuesUsingRatio(float value1, float value2, float ratio)
	{
		float difference = value2-value1;
		// A ratio of 0 returns value1 and a ratio of 1 returns value2. For example, 4, 2 and 0.25
		// give 4 + (-2 × 0.25) = 3.5.
		return value1+(difference*ratio);
	}


	public override void Main()
	{
	}
}
