/*
 * Builds a root bone with four child bones under a parent object, then checks ArmatureExporter's
 * exact output string for it.
 */
using UnityEngine;

[System.Serializable]
public class ExportArmatureToJSONTests: TestCollectionObject
{
    /// <summary>
    /// Registers the single test with the collection through TestCallable.
    /// </summary>
    public override Boo.Lang.ICallable[] GetTests() { return new Boo.Lang.ICallable[]{ new TestCallable(ArmatureIsCorrectlyExported) }; }

    public virtual GameObject CreateArmature()
    {
        Transform animal = new GameObject("AnimationAnimal").transform;
        Transform rootBone = new GameObject("RootBone:0:N:0").transform;
        // The children are parented at local origin with worldPositionStays false, so they share
        // the root's world position (1,2,3). That is why every bone in the expected string reads
        // 1.00,2.00,3.00.
        rootBone.position = new Vector3(1, 2, 3);
        Transform childBone0 = new GameObject("ChildBone:0:L:0").transform;
        Transform childBone1 = new GameObject("ChildBone:1:L:1").transform;
        Transform childBone2 = new GameObject("ChildBone:2:L:2").transform;
        Transform childBone3 = new GameObject("ChildBone:3:L:3").transform;

        rootBone.SetParent(animal, false);
        childBone0.SetParent(rootBone, false);
        childBone1.SetParent(rootBone, false);
        childBone2.SetParent(rootBone, false);
        childBone3.SetParent(rootBone, false);
        return animal.gameObject;
    }

    public virtual bool ArmatureIsCorrectlyExported()
    {
        GameObject armature = CreateArmature();
        ArmatureExporter armatureExporter = new ArmatureExporter();
        
        
        // An empty path keeps the export in memory. The children appear in the order SetParent
        // attached them.
        AssertEquals(
            armatureExporter.Export(armature, string.Empty),
            "[[\"RootBone:0:N:0\",[1.00,2.00,3.00],\"AnimationAnimal\"], [\"ChildBone:0:L:0\",[1.00,2.00,3.00],\"RootBone:0:N:0\"], [\"ChildBone:1:L:1\",[1.00,2.00,3.00],\"RootBone:0:N:0\"], [\"ChildBone:2:L:2\",[1.00,2.00,3.00],\"RootBone:0:N:0\"], [\"ChildBone:3:L:3\",[1.00,2.00,3.00],\"RootBone:0:N:0\"]]"
        );
        return Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }
}
