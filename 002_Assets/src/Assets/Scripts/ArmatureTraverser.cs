/*
 * Finds bones in an armature by name pattern, for use as animation curve paths. Bone names have
 * four colon-separated fields, name:number:side:childIndex. A query has the same shape, where a
 * field may be "*", a comma list, or, for the number, a negative value counted back from the
 * highest number that name has. The constructor walks the hierarchy once to fill
 * highestIndicesPerName, and each Query then checks descendants recursively. It returns
 * '/'-separated paths that begin with the root bone's name, so Transform.Find on the armature's
 * parent resolves them.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ArmatureTraverser {
    public Transform armature;
    
	/// <summary>
	/// Rebuilt by each Query; matchingBones holds the Transforms in the same order, but only the
	/// paths are returned.
	/// </summary>
	public System.Collections.Generic.List<string> pathsOfMatchingBones;
	public System.Collections.Generic.List<Transform> matchingBones;
    
	/// <summary>
	/// Maps a name to the highest number seen below the armature; it is filled once at
	/// construction, so bones added later are not counted.
	/// </summary>
	public Hashtable highestIndicesPerName = new Hashtable();
	
	public ArmatureTraverser(Transform armature) {
		this.armature = armature;
		FindHighestNameIndicesPerBoneName(this.armature);
	}
	
	public virtual string[] Query (string q) {
		pathsOfMatchingBones = new System.Collections.Generic.List<string>();
        matchingBones = new System.Collections.Generic.List<UnityEngine.Transform>();
		
		// The armature itself matches only a query exactly equal to this name, and its children
		// are searched under this prefix whatever the armature is actually called.
		var rootBoneName = "RootBone:0:N:0";
		if (q == rootBoneName) {
			pathsOfMatchingBones.Add(rootBoneName);
			matchingBones.Add(this.armature);
		}
		
		CheckChildrenForQuery(this.armature, rootBoneName + "/", q);
		
		return pathsOfMatchingBones.ToArray();
    }
	
	public virtual void CheckChildrenForQuery (Transform bone, string path, string q) {
		var qParts = q.Split(":"[0]);
		// Queries without four fields, including slash-separated paths, match nothing at this
		// level or below.
		if (qParts.Length != 4) return;
			
		var qBoneName = qParts[0];
		var qBoneNumberDescriptor = qParts[1];
		var qBoneLeftOrRight = qParts[2];
		var qBoneChildIndex = qParts[3];
		
		// Resolves a negative number: with ChildBone numbers 0 to 3 the highest is 3, so -1
		// becomes 3 + (-1) + 1 = 3 and -2 becomes 2. A non-numeric single value here makes
		// int.Parse throw.
		if (
			qBoneNumberDescriptor != "*" && 
			!qBoneNumberDescriptor.Contains(",") && 
			int.Parse(qBoneNumberDescriptor) < 0 && 
			this.highestIndicesPerName[qBoneName] != null
		) {
			var highestIndexForThisName = (int) this.highestIndicesPerName[qBoneName];
			qBoneNumberDescriptor = (string.Empty + ( highestIndexForThisName + int.Parse(qBoneNumberDescriptor) + 1 ));
		}
		
		
		foreach (Transform childBone in bone) {
			// An exact full-name match skips the field checks, and names without four fields can
			// match only this way.
			if (q == childBone.name) {
				pathsOfMatchingBones.Add(path + childBone.name);
				matchingBones.Add(childBone);
			} else {
				var bnArray = childBone.name.Split(":"[0]);
				
				if (bnArray.Length == 4) {
					
					var bnName = bnArray[0];
					var bnBoneNumberDescriptor = bnArray[1];
					var bnBoneLeftOrRight = bnArray[2];
					var bnBoneChildIndex = bnArray[3];
					
					var isMatch = true;
					if (bnName != qBoneName) isMatch = false;
					
					if (qBoneNumberDescriptor.Contains(",")) {
						var descriptorContained = false;
						var qBoneNumberDescriptorsInArray = qBoneNumberDescriptor.Split(","[0]);
						for (int x = 0, c = qBoneNumberDescriptorsInArray.Length; x < c; x++) if (qBoneNumberDescriptorsInArray[x] == bnBoneNumberDescriptor) descriptorContained = true;
						if (!descriptorContained) isMatch = false;
					} else {
						if (qBoneNumberDescriptor != "*" && bnBoneNumberDescriptor != qBoneNumberDescriptor) isMatch = false;
					}
					
					if (qBoneLeftOrRight != "*" && bnBoneLeftOrRight != qBoneLeftOrRight) isMatch = false;
					
					if (qBoneChildIndex.Contains(",")) {
						var childIndexContained = false;
						var qBoneChildIndicesInArray = qBoneChildIndex.Split(","[0]);
						for (int y = 0, d = qBoneChildIndicesInArray.Length; y < d; y++) if (qBoneChildIndicesInArray[y] == bnBoneChildIndex) childIndexContained = true;
						if (!childIndexContained) isMatch = false;
					} else {
						if (qBoneChildIndex != "*" && bnBoneChildIndex != qBoneChildIndex) isMatch = false;
					}
					
					if (isMatch) {
						pathsOfMatchingBones.Add(path + childBone.name);
						matchingBones.Add(childBone);
					}
				}
			}
			
			// Recursion continues below every child, matched or not, so matches at any depth come
			// back in depth-first order.
			CheckChildrenForQuery(childBone, path + childBone.name + "/", q);
		}
	}
	
	/// <summary>
	/// Every descendant's name needs a numeric second field or int.Parse throws; the armature's own
	/// name is not read, and the return value is always 0.
	/// </summary>
	public virtual int FindHighestNameIndicesPerBoneName (Transform bone) {
		string[] bnArray;
		string bnName;
		int bnBoneNumberDescriptor = default(int);
		int oldIndex;
		
		foreach (Transform childBone in bone)
		{
			bnArray = childBone.name.Split(":"[0]);
			bnName = bnArray[0];
			bnBoneNumberDescriptor = int.Parse(bnArray[1]);
			if (this.highestIndicesPerName[bnName] == null) {
				this.highestIndicesPerName[bnName] = bnBoneNumberDescriptor;
			} else {
				oldIndex = (int) this.highestIndicesPerName[bnName];
				if (bnBoneNumberDescriptor > oldIndex) {
					this.highestIndicesPerName[bnName] = bnBoneNumberDescriptor;
				}
			}
			
			FindHighestNameIndicesPerBoneName(childBone);
		}
		
		return 0;
	}
}
