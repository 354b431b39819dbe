/*
 * Self-checks for AnimationSpecializer and ArmatureTraverser, handed to a TestCollectionObject
 * runner as callables wrapping two bool-returning methods. Each test builds a small armature under
 * a container object, runs the code and asserts on curve values or query results.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AnimationSpecializerTests : TestCollectionObject {
	/// <summary>
	/// Adapts a Func&lt;bool&gt; to Boo's ICallable, ignoring the arguments.
	/// </summary>
	private class TestCallable : Boo.Lang.ICallable {
		private readonly System.Func<bool> test;

		public TestCallable (System.Func<bool> test) {
			this.test = test;
		}

		public object Call (object[] args) {
			return test();
		}
	}

	public override Boo.Lang.ICallable[] GetTests () {
		return new Boo.Lang.ICallable[] {
			new TestCallable(AnimationCurvesAreCorrectlyCreated),
			new TestCallable(BoneQueriesReturnTheCorrectBones),
		};
	}

	/// <summary>
	/// Returns the root bone rather than the container, so armature.parent.Find resolves paths
	/// starting with the root bone's name; the children are all on side L, with child index equal
	/// to number.
	/// </summary>
	public virtual Transform CreateArmature () {
		var go = new GameObject("AnimationAnimal").transform;
		var rootBone = new GameObject("RootBone:0:N:0").transform;
		var child0 = new GameObject("ChildBone:0:L:0").transform;
		var child1 = new GameObject("ChildBone:1:L:1").transform;
		var child2 = new GameObject("ChildBone:2:L:2").transform;
		var child3 = new GameObject("ChildBone:3:L:3").transform;
		
		rootBone.SetParent(go, false);
		child0.SetParent(rootBone, false);
		child1.SetParent(rootBone, false);
		child2.SetParent(rootBone, false);
		child3.SetParent(rootBone, false);
		
		return rootBone;
    }
	
	public virtual bool AnimationCurvesAreCorrectlyCreated () {
		var armature = CreateArmature();
		var boneQuery = "RootBone:0:N:0/ChildBone:0:L:0";
		var positions = new Hashtable();
		// With no stored rotation and a zero rest position, each key is the raw offset; the keys
		// sort by time, so curves[0][2] is time 20 with x = 6.
		positions[(float) 0] = new Vector3(1, 2, 3);
		positions[10.0f] = new Vector3(3, 4, 5);
		positions[20.0f] = new Vector3(6, 7, 8);
		positions[30.0f] = new Vector3(9, 10, 11);
		var specializer = new AnimationSpecializer();
		specializer.armature = armature;
		
		var curves = specializer.CreateAnimationCurves(false, boneQuery, positions);
		
		AssertEquals(curves.Length, 4);
		AssertEquals(curves[0].length, 4);
        
        AssertApproximately(curves[0][2].value, 6.0f);
		
		var orientations = new Hashtable();
		orientations[(float) 0] = new Quaternion(0.9334533f,0.09887527f,-0.036225885f,0.34289455f);
		orientations[10.0f] = new Quaternion(0.99660504f,0.03195639f,-0.03290779f,-0.0683717f);
		
		curves = specializer.CreateAnimationCurves(true, boneQuery, orientations);
		
		// No normal is stored yet, so each orientation passes through unchanged.
		AssertEquals(curves[0].length, 2);
		AssertApproximately(curves[0][1].value, 0.996605f);
		AssertApproximately(curves[1][1].value, 0.03195639f);
		AssertApproximately(curves[2][1].value, -0.03290779f);

		// Only the normal changes rotation values. Back to left is a 90° turn about Y, mapping the
		// vector part (x, y, z) to (z, y, -x), so (0.9966, 0.0320, -0.0329) becomes (-0.0329,
		// 0.0320, -0.9966).
		specializer.boneRotations[boneQuery] = new Quaternion(-0.9334533f,-0.09887527f,-0.036225885f,0.34289455f);
		specializer.boneRotationNormals[boneQuery] = Vector3.left;
		
		curves = specializer.CreateAnimationCurves(true, boneQuery, orientations);
		AssertEquals(curves[0].length, 2);
		AssertApproximately(curves[0][1].value, -0.0329078f);
		AssertApproximately(curves[1][1].value, 0.03195639f);
		AssertApproximately(curves[2][1].value, -0.9966052f);
		
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool BoneQueriesReturnTheCorrectBones () {
		var armature = CreateArmature();
		var travers = new ArmatureTraverser(armature);
		
		// Across the four L children: the list 1,3 returns child 1 first in hierarchy order, -1
		// resolves to the highest number 3, and child index 1,3 matches two bones.
		AssertEquals(travers.Query("ChildBone:0:L:*").Length, 1);
		AssertEquals(travers.Query("ChildBone:*:L:*").Length, 4);
		AssertEquals(travers.Query("ChildBone:*:R:*").Length, 0);
		AssertEquals(travers.Query("ChildBone:1,3:L:*")[0], "RootBone:0:N:0/ChildBone:1:L:1");
		AssertEquals(travers.Query("ChildBone:-1:L:*")[0], "RootBone:0:N:0/ChildBone:3:L:3");
		AssertEquals(travers.Query("ChildBone:*:*:1,3").Length, 2);
		
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}
}
