using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

// The part that PlantObjectBuilder and AnimalObjectBuilder share: turning the quad meshes of the body parts into
// GameObjects under the organism's GameObject, smoothed subdividerIterations times (Catmull-Clark) when built.
[Serializable]
public class OrganismObjectBuilder
{
	public int subdividerIterations = 1;
	public bool addLODGroup = true;

	// The name of a body-part class as the GameObjects, the BodyParts folders and the editors' tabs use it:
	// LeafDefinition -> "Leaf".
	public static string GetNameForBodyPartClass(object bodyPartClass)
	{
		// Accepts either a Type or an instance of the class. Null throws at GetType. Every
		// "Definition" in the name is removed, not only a trailing one.
		Type type = bodyPartClass as Type ?? bodyPartClass.GetType();
		return type.Name.Replace("Definition", string.Empty);
	}

	// One child of `parent` per mesh, named `name`, with the built mesh on a SkinnedMeshRenderer and a MeshCollider
	// (the editors pick body parts with it), and under it one child per submesh of the body part (teeth, pupils),
	// with the submesh materials: one for all meshes, or one per mesh. Limbs are merged into the body's own mesh:
	// their children only carry the collider, so their renderers are off.
	public virtual void CreateGameObjectsForBodyPartMeshArray(Array meshes, string name, Material material, Material[] materialsForSubmeshes, GameObject parent, bool isLimb)
	{
		int meshIndex = 0;
		foreach (object meshEntry in meshes)
		{
			QuadMesh quadMesh = (QuadMesh)meshEntry;
			GameObject bodyPart = new GameObject(name, new Type[] {typeof(SkinnedMeshRenderer), typeof(MeshCollider)});
			bodyPart.transform.parent = parent.transform;
			SkinnedMeshRenderer renderer = bodyPart.GetComponent<SkinnedMeshRenderer>();
			// The one built mesh serves both the renderer and the collider.
			Mesh mesh = quadMesh.Build(subdividerIterations);
			renderer.sharedMesh = mesh;
			renderer.material = material;
			renderer.enabled = !isLimb;
			bodyPart.GetComponent<MeshCollider>().sharedMesh = mesh;
			if (quadMesh.submeshes != null)
			{
				Material submeshMaterial = material;
				if (materialsForSubmeshes != null && materialsForSubmeshes.Length > 0)
					submeshMaterial = materialsForSubmeshes[Math.Min(meshIndex, materialsForSubmeshes.Length - 1)];
				foreach (QuadMesh submesh in quadMesh.submeshes)
				{
					GameObject part = new GameObject(name + "Part", new Type[] {typeof(SkinnedMeshRenderer)});
					part.transform.parent = bodyPart.transform;
					SkinnedMeshRenderer partRenderer = part.GetComponent<SkinnedMeshRenderer>();
					partRenderer.sharedMesh = submesh.Build(subdividerIterations);
					partRenderer.material = submeshMaterial;
				}
			}
			if (addLODGroup && !isLimb)
			{
				LODGroup group = bodyPart.AddComponent(typeof(LODGroup)) as LODGroup;
				// A single LOD level at 0.025: once the object takes up less than 2.5% of the
				// screen height, Unity culls it.
				group.SetLODs(new LOD[] {new LOD(0.025f, new Renderer[] {renderer})});
			}
			meshIndex++;
		}
	}

	public virtual void Main()
	{
	}
}
