/*
 * Builds, when the object starts, a 2 by 5 quad skinned to two child bones and animates it. Start
 * adds Animation and SkinnedMeshRenderer components, binds the bottom and top vertex pairs to the
 * bones "Lower" and "Upper", and then registers and plays a legacy clip that moves "Lower" along
 * its local z axis.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class Bones : MonoBehaviour
{
	public Bones()
	{
	}
	public virtual void Start ()
	{
		this.gameObject.AddComponent(typeof(Animation));
		this.gameObject.AddComponent(typeof(SkinnedMeshRenderer));
		
		SkinnedMeshRenderer skin = this.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		Animation animation = this.GetComponent(typeof(Animation)) as Animation;
		
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[]
		{
			new Vector3(-1,0f,0f), new Vector3(1,0f,0f),
			new Vector3(-1,5,0f), new Vector3(1,5,0f),
		};
		mesh.uv = new Vector2[]
		{
			new Vector2(0,0f), new Vector2(1,0f), new Vector2(0,1), new Vector2(1,1),
		};
		mesh.triangles = new int[]{0,1,2, 1,3,2};
		mesh.RecalculateNormals();
		skin.material = new Material(Shader.Find("Diffuse"));
		
		BoneWeight[] weights = new BoneWeight[]
		{
			new BoneWeight(), new BoneWeight(), new BoneWeight(), new BoneWeight(),
		};
		// Each vertex is bound fully (weight 1) to one bone. Vertices 0 and 1 (y=0) follow Lower,
		// and vertices 2 and 3 (y=5) follow Upper.
		weights[0].boneIndex0 = 0;
		weights[0].weight0 = 1;
		
		weights[1].boneIndex0 = 0;
		weights[1].weight0 = 1;
		
		weights[2].boneIndex0 = 1;
		weights[2].weight0 = 1;
		
		weights[3].boneIndex0 = 1;
		weights[3].weight0 = 1;
		
		mesh.boneWeights = weights;
		
		Transform[] bones = new Transform[2];
		Matrix4x4[] bindPoses = new Matrix4x4[2];

		bones[0] = new GameObject("Lower").transform;
		bones[0].parent = this.transform;
		bones[0].localRotation = Quaternion.identity;
		bones[0].localPosition = Vector3.zero;
		bindPoses[0] = bones[0].worldToLocalMatrix * transform.localToWorldMatrix;
		
		bones[1] = new GameObject("Upper").transform;
		bones[1].parent = this.transform;
		bones[1].localRotation = Quaternion.identity;
		bones[1].localPosition = new Vector3(0, 5, 0);
		// The bind pose is the inverse of the bone's placement relative to this object, so the
		// mesh is undeformed at rest. For Upper at y=5 it shifts y by -5.
		bindPoses[1] = bones[1].worldToLocalMatrix * this.transform.localToWorldMatrix;
		
		mesh.bindposes = bindPoses;
		
		skin.bones = bones;
		skin.sharedMesh = mesh;
		
		
		// Do animation
		AnimationCurve curve = new AnimationCurve();
		curve.keys = new Keyframe[]
		{
			new Keyframe(0f, 0f, 0f, 0f),
			new Keyframe(1f, 3f, 0f, 0f),
			new Keyframe(2f, 0f, 0f, 0f),
			new Keyframe(5f, 10f, 0f, 0f)
		};
		AnimationClip clip = new AnimationClip();
		// The Animation component plays only legacy clips.
		clip.legacy = true;
		// "Lower" is a path relative to this object, matching the child created above. The keys
		// move it in z from 0 to 3 to 0 to 10 over 5 seconds, so only the bottom edge moves.
		clip.SetCurve("Lower", typeof(Transform), "m_LocalPosition.z", curve);
		animation.AddClip(clip, "test");
		animation.Play("test");
	}
	public virtual void Main ()
	{
	}
}
