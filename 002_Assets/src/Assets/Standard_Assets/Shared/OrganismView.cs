/*
 * Holds the display state of one organism model: a young and an old skinned-mesh object, the
 * meshes and colours for its detailed and abstract looks, and, in gameObject, the object the
 * colour methods act on. UpdateAbstractFormColor swaps shader, colour and mesh on the young or old
 * object. TemporarilyChangeBaseColor and SetBackBaseColor form a pair that first fades gameObject
 * and its direct children to 0.3 alpha and then makes them opaque again with their base colours.
 * GenericGrowOld points gameObject at the old object, so later colour calls act on it.
 */
using UnityEngine;

[System.Serializable]
public class OrganismView 
{
    /// <summary>
    /// The object the fade and restore methods work on; GenericGrowOld replaces it with
    /// gameObjectOldVersion.
    /// </summary>
    public GameObject gameObject;
    public bool abstractedForm;
    /// <summary>
    /// Child names that take the detail colour in SetBackBaseColor, matched exactly against
    /// child.name with Array.IndexOf.
    /// </summary>
    public string[] namesOfSupportedChildren;
    public Material generalDetailMaterial;
    /// <summary>
    /// Only the entry at index 1 is read, by SetBackBaseColor.
    /// </summary>
    public Material[] detailMaterialOfChildren;
    public bool useYoungVersions = true;
    public GameObject gameObjectYoungVersion;
    public GameObject gameObjectOldVersion;
    public bool currentlyShowingYoungVersion = true;
    public int ageToGrowOld = 100;
    public Mesh modelMeshYoungVersion;
    public Mesh modelMeshOldVersion;
    public Mesh abstractMesh;
    public Color modelColor;
    public Color abstractFormColor;
    public AnimatorOverrideController animatorOverrideController;

    /// <summary>
    /// Picks the young or old object by the flag, then gives its renderer either the abstract look
    /// (unlit colour shader, abstractFormColor, abstractMesh) or the detailed look (Standard
    /// shader, modelColor and the mesh for that age).
    /// </summary>
    public virtual void UpdateAbstractFormColor (bool youngVersion) {
        GameObject currentModel = null;
        if (youngVersion == true)
            currentModel = gameObjectYoungVersion;
        else
            currentModel = gameObjectOldVersion;
        if (currentModel == null) return; //no young version is made when young versions are off
        SkinnedMeshRenderer meshRenderer = currentModel.GetComponent<SkinnedMeshRenderer>();
        if (abstractedForm == true) {
            // Reading .material gives the renderer its own material instance, so these changes do
            // not reach other objects that use the same material asset.
            meshRenderer.material.shader = Shader.Find("Unlit/Color");
            meshRenderer.material.color = abstractFormColor;
            meshRenderer.sharedMesh = abstractMesh;
        } else {
            meshRenderer.material.shader = Shader.Find("Standard");
            meshRenderer.material.color = modelColor;
            if (youngVersion == true) meshRenderer.sharedMesh = modelMeshYoungVersion;
            else meshRenderer.sharedMesh = modelMeshOldVersion;
        }
    }

    /// <summary>
    /// The color argument is not read: each material keeps its RGB and only its alpha drops to 0.3.
    /// </summary>
    public virtual void TemporarilyChangeBaseColor (UnityEngine.Color color) {
        Material material = gameObject.GetComponent<SkinnedMeshRenderer>().material;
        // In the abstract form the main object's material is left untouched and only the child
        // renderers below are faded.
        if (abstractedForm == false) {
            float transparency = 0.3f;
            Color modelColor = material.color;
            modelColor.a = transparency;
            material.color = modelColor;
            // Switches the Standard-shader blend state to alpha blending (source alpha over one
            // minus source alpha), turns depth writes off and moves the material to the
            // transparent queue 3000, so the lowered alpha shows.
            material.SetFloat("_Mode", 3);
            material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            material.SetInt("_ZWrite", 0);
            material.DisableKeyword("_ALPHATEST_ON");
            material.EnableKeyword("_ALPHABLEND_ON");
            material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            material.renderQueue = 3000;
        }

		// Only direct children are visited, and children without a SkinnedMeshRenderer are
		// skipped.
		foreach (Transform child in gameObject.transform) {
			SkinnedMeshRenderer childSkinnedMeshRenderer = child.gameObject.GetComponent<SkinnedMeshRenderer>();
			if (childSkinnedMeshRenderer != null) {
				material = childSkinnedMeshRenderer.material;
                float transparency = 0.3f;
                Color modelColor = material.color;
                modelColor.a = transparency;
                material.color = modelColor;
                material.SetFloat("_Mode", 3);
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.EnableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
			}
		}
	}

	/// <summary>
	/// Reverses TemporarilyChangeBaseColor: blending goes back to One/Zero, depth writes come on
	/// and the queue returns to 2000.
	/// </summary>
	public virtual void SetBackBaseColor () {
        SkinnedMeshRenderer meshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
        meshRenderer.material.SetFloat("_Mode", 0);
        meshRenderer.material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
        meshRenderer.material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
        meshRenderer.material.SetInt("_ZWrite", 1);
        meshRenderer.material.EnableKeyword("_ALPHATEST_ON");
        meshRenderer.material.DisableKeyword("_ALPHABLEND_ON");
        meshRenderer.material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
        meshRenderer.material.renderQueue = 2000;
        // The colour comes from the stored fields, not the faded material, so alpha returns to the
        // value held in abstractFormColor or modelColor.
        if (abstractedForm == true)
            meshRenderer.material.color = abstractFormColor;
        else 
            meshRenderer.material.color = modelColor;
        Material material = null;
        foreach (Transform child in gameObject.transform) {
            meshRenderer = child.gameObject.GetComponent<SkinnedMeshRenderer>();
            if (meshRenderer != null) {
                material = meshRenderer.material;
                material.SetFloat("_Mode", 0);
                material.SetFloat("_Mode", 0);
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.EnableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 2000;
                if (abstractedForm == true)
                    material.color = abstractFormColor;
                else {
                    // Example: with two detail materials and a non-null entry at index 1, a child
                    // named in namesOfSupportedChildren takes that material's colour while other
                    // children keep their current colour; with fewer than two entries or a null
                    // one, every child gets modelColor.
                    int detailMaterialOfChildrenIndex = 1;
                    if (detailMaterialOfChildren != null && detailMaterialOfChildren.Length > detailMaterialOfChildrenIndex && detailMaterialOfChildren[detailMaterialOfChildrenIndex] != null) {
                        int index = System.Array.IndexOf(namesOfSupportedChildren, child.name);
                        if (index != -1)
                            material.color = detailMaterialOfChildren[detailMaterialOfChildrenIndex].color;
                    } else 
                        material.color = modelColor;
                }
            }
        }
	}

    /// <summary>
    /// Returns an inactive clone of the young or old object, coloured with modelColor; in the
    /// abstract form the clone is given modelMeshOldVersion as its mesh.
    /// </summary>
    public virtual GameObject GetCopyOfDetailedGameObject (bool youngVersion) {
        GameObject copy = null;
        if (youngVersion == true)
            copy = MonoBehaviour.Instantiate(gameObjectYoungVersion);
        else 
            copy = MonoBehaviour.Instantiate(gameObjectOldVersion);
        // Deactivated at once, so the copy is not visible when it is returned.
        copy.SetActive(false);
        SkinnedMeshRenderer meshRenderer = copy.GetComponent<SkinnedMeshRenderer>();
        if (abstractedForm == true)
            meshRenderer.sharedMesh = modelMeshOldVersion;
        meshRenderer.material.color = modelColor;
        return copy;
    }

    /// <summary>
    /// Both the young and the old object must be assigned before this runs.
    /// </summary>
    public virtual void GenericGrowOld () {
        gameObjectYoungVersion.SetActive(false);
        gameObjectOldVersion.SetActive(true);
        gameObject = gameObjectOldVersion;
        currentlyShowingYoungVersion = false;
    }
}
