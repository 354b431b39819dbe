/*
 * Grows a root system as QuadMesh objects. Run extrudes a cube downward depth times for the main
 * root, shrinking each new face, and may branch off a subroot at each step. CreateSubRoot tilts a
 * smaller cube sideways, extrudes it outward, turns it to one of four directions and extrudes it
 * downward, possibly branching again. All randomness comes from RandomRangeInt and RandomValue,
 * which read two fixed tables through one shared index, so a fresh builder repeats the same draws
 * in the same order. Every finished mesh is appended to meshes, and UpdateStats records the widest
 * and lowest face centers; neither meshes nor the stats is cleared, so reusing a builder adds to
 * earlier results.
 */
using System;
using UnityScript.Lang;
using UnityEngine;
using Boo.Lang;
using UnityEngine.UI;
using Array = UnityScript.Lang.Array;

[Serializable]
public class RootBuilder
{
	/// <summary>
	/// How long each root part is in relation to its width.
	/// </summary>
	public  float rootPartLengthToDiameterRatio = 1.5f;

	/// <summary>
	/// How much smaller the next root part is than the previous. A value of 0.5 means that the next root part is half the size of its parent.
	/// </summary>
	public  float downScaleRatio;
	/// <summary>
	/// Compared with RandomValue: a branch is grown when the draw is below this value.
	/// </summary>
	public  float chanceOfBranching = 0.8f;
	/// <summary>
	/// Overwritten by Run with coverage; multiplied by the subroot scale, it sets how far a subroot
	/// first moves out sideways.
	/// </summary>
	public  int distanceForSubrootsToGrowSideways = 10;

	/// <summary>
	/// How large the subroot is in relation to the main root.
	/// </summary>
	public  float scaleRatioSubRootToMainRoot = 0.8f;
	/// <summary>
	/// Nested subroots are grown only while recursionDepth + 1 is below this value; Run overwrites
	/// it from coverage.
	/// </summary>
	public  int maximumRecursionDepth = 3;
	/// <summary>
	/// Finished meshes in push order: in Run the main root comes first, and each subroot comes
	/// after its own nested subroots.
	/// </summary>
	public  Array meshes = new Array();
	/// <summary>
	/// Index into the direction list that PickPrettyGrowingDirection last returned; starts at 0.
	/// </summary>
	public  int lastChosenGrowingDirectionIndex;
	/// <summary>
	/// Both stats start at 0 and only move outward or downward, truncated to int.
	/// </summary>
	public  int largestDistanceFromStem;
	public  int smallestY;

	/// <summary>
	/// Fixed draw tables cycled by randomValueIndex; their contents decide every branch, depth and
	/// direction.
	/// </summary>
	public  int[] randomInts = new [] {0,2,3,0,1,3,2,0,1,0,3,2,2,2,3,0,1,2,0,0,1,2,3,3,1,2,0,0,1,2,2,0};
	public  float[] randomFloats = new [] {0.4f,0.6f,0.3f,0.4f,0.5f,0.1f,0.7f,0.8f,0.9f,0.4f,0.6f,0.1f,0.4f,0.5f,0.6f,0.7f,0.8f,0.9f};
	/// <summary>
	/// Shared by both tables and advanced before each read, so the first draw of a fresh builder
	/// reads entry 1.
	/// </summary>
	public int randomValueIndex;
	
	public virtual QuadMesh[] Run (int depth,int coverage,int diameter,int randomSeed)
	{
		// For example, depth 10 gives 1 - 2/10 = 0.8 and depth 3 gives 1/3; each new face is
		// scaled in x and z by this ratio.
		downScaleRatio = 1f-2f*(1f/(1f*depth));
		distanceForSubrootsToGrowSideways = coverage;
		// coverage/10 is integer division done before rounding: coverage 3 gives 0 and 500 gives
		// 50. Since nesting needs recursionDepth + 1 below this, first-level subroots branch again
		// only from coverage 30 up.
		maximumRecursionDepth = (int)Mathf.Round (coverage/10);

		var rootMesh = QuadMesh.CreateCube (new Vector3 (diameter,diameter, diameter));
		meshes.Push (rootMesh);
		// faces[0] of the new cube is the face the main root grows from.
		var lastCreatedFace = rootMesh.faces[0];
		float heightScale = 1;

		//Main Root
		for (int i=0;i<depth;i++) {
			var newFaces = rootMesh.ExtrudeFromFaceAndReturnAllNewFaces (lastCreatedFace);
			// The first returned face becomes the new tip; moving and scaling it reshapes the
			// segment just extruded.
			lastCreatedFace = newFaces[0];
			lastCreatedFace.Move (new Vector3(0,-diameter*rootPartLengthToDiameterRatio,0));
			lastCreatedFace.Scale (new Vector3 (downScaleRatio,1, downScaleRatio));
			// Product of all scalings so far, for example 0.8, 0.64 and 0.512 for a ratio of 0.8;
			// a subroot starts at this times scaleRatioSubRootToMainRoot.
			heightScale = heightScale*downScaleRatio;
			UpdateStats (lastCreatedFace);

			//Subroot
			if(RandomValue()<chanceOfBranching)
			{
				var subRootScale = heightScale*scaleRatioSubRootToMainRoot;
				// depth - i is at least 1, so the subroot's depth draw has a valid range; the
				// subroot starts at the new tip's center with recursionDepth 1.
				CreateSubRoot (diameter,depth-i,lastCreatedFace.CalculateCenter(),subRootScale,1);		
			}

		}
		return meshes.ToBuiltin(typeof(QuadMesh)) as QuadMesh[];
	}

	

	/// <summary>
	/// Steps the shared index, wrapping past the end of the int table, then clamps the entry into
	/// [start, end - 1]; for example, an entry of 3 with end 2 returns 1.
	/// </summary>
	public virtual int RandomRangeInt(int start, int end)
	{
		randomValueIndex++;
		if(randomValueIndex>randomInts.Length-1)
		randomValueIndex = 0;

		var randomInt = randomInts[randomValueIndex];
		if(randomInt>end-1)
			randomInt = end-1;
		if(randomInt<start)
			randomInt = start;

		return randomInt;
	}

	/// <summary>
	/// Uses the same index as RandomRangeInt but checks it against the shorter float table, so an
	/// index carried past that table's end by integer draws restarts at 0.
	/// </summary>
	public virtual float RandomValue()
	{
		randomValueIndex++;
		if(randomValueIndex>randomFloats.Length-1)
		randomValueIndex = 0;
		return randomFloats[randomValueIndex];

	}
	

	public virtual void CreateSubRoot(int diameter,
	                                  int maxDepth,
	                                  Vector3 position,
	                                  float scale,
	                                  int recursionDepth)
	{
		// depth falls between 1 and maxDepth; the downward loop starts at i = 2, so a depth of 1
		// or 2 gives no downward segments.
		var depth = RandomRangeInt(1,maxDepth+1);
		
		var subMesh = QuadMesh.CreateCube (new Vector3 (diameter,diameter, diameter));
		subMesh.Scale (new Vector3 (scale,scale,scale));
		
		//Move the subroot to the position
		subMesh.Move (position);
		
		// Taken before the tilt, so the direction pivots below turn the subroot about its starting
		// point.
		var subRootAnchor = subMesh.CalculateCenter();
		//Make the subroot grow sideways
		var sidewaysVector = new Vector3 (0, -2, 1);
		sidewaysVector.Normalize ();
		subMesh.PivotAroundPointUsingNormal (subMesh.CalculateCenter (), sidewaysVector);
		
		var subLastCreatedFace = subMesh.faces [0];
		// The sideways reach scales with coverage as distanceForSubrootsToGrowSideways * scale,
		// for example 3 * 0.64 = 1.92.
		subLastCreatedFace.MoveRelative (distanceForSubrootsToGrowSideways*scale);
		subLastCreatedFace.Scale (new Vector3 (downScaleRatio,1, downScaleRatio));
		UpdateStats (subLastCreatedFace);
		
		var subNewFaces = subMesh.ExtrudeFromFaceAndReturnAllNewFaces (subLastCreatedFace);
		subLastCreatedFace = subNewFaces [0];
		// The second segment reaches half as far as the first.
		subLastCreatedFace.MoveRelative(distanceForSubrootsToGrowSideways*scale*0.5f);
		
		
		Vector3.back.Normalize ();
		// Turns the tip to face down and drops it 5 units, so the downward extrusions start below
		// the sideways part.
		subLastCreatedFace.RotateUsingNormal (Vector3.down, subLastCreatedFace.CalculateNormal());
		subLastCreatedFace.Move (new Vector3 (0, -5, 0));
		UpdateStats (subLastCreatedFace);

		GrowingDirection growingDirection;

		// First-level subroots avoid repeating the previous first-level direction; deeper ones may
		// repeat it.
		if(recursionDepth==1)
			growingDirection = PickPrettyGrowingDirection();
		else
			growingDirection = PickGrowingDirection();
		// North keeps the tilt as it is; East pivots twice about Vector3.left, South once about
		// left, and West once about right.
		if (growingDirection == GrowingDirection.East) {
			subMesh.PivotAroundPointUsingNormal (subRootAnchor, Vector3.left);
			subMesh.PivotAroundPointUsingNormal (subRootAnchor, Vector3.left);
		} else if (growingDirection == GrowingDirection.South) {
			subMesh.PivotAroundPointUsingNormal (subRootAnchor, Vector3.left);
		} else if (growingDirection == GrowingDirection.West) {
			subMesh.PivotAroundPointUsingNormal (subRootAnchor, Vector3.right);
		}

		// Tracks the cumulative scale down this subroot so that nested subroots shrink with it.
		float heightScale = scale*downScaleRatio;
		
		//Make the subroot grow downwards
		for (int i=2; i<depth; i++) {
			subNewFaces = subMesh.ExtrudeFromFaceAndReturnAllNewFaces (subLastCreatedFace);
			subLastCreatedFace = subNewFaces [0];
			subLastCreatedFace.Move (new Vector3(0,-diameter*rootPartLengthToDiameterRatio,0));
			subLastCreatedFace.Scale (new Vector3 (downScaleRatio,1,downScaleRatio));
			heightScale = heightScale*downScaleRatio;
			UpdateStats (subLastCreatedFace);

			//Go further if you haven't reached the maximum recursion depth
			if(recursionDepth+1<maximumRecursionDepth)
			{
				//Subsubroot
				if(RandomValue()<chanceOfBranching)
				{
					var subRootScale = heightScale*scaleRatioSubRootToMainRoot;
					// The nested subroot's maxDepth is what remains of this one, depth - i, which
					// is at least 1.
					CreateSubRoot (diameter,depth-i,subLastCreatedFace.CalculateCenter(),subRootScale,recursionDepth+1);		
				}
			}
		}
		// Pushed only after the loop, so the nested subroots created above come before this one in
		// meshes.
		meshes.Push (subMesh);
	}

	public virtual GrowingDirection PickPrettyGrowingDirection()
	{
		var growingDirections = new []
		{
			GrowingDirection.North,
			GrowingDirection.East,
			GrowingDirection.South,
			GrowingDirection.West
		};

		// A draw equal to the last index moves to the next one, wrapping 3 to 0; since the stored
		// index starts at 0, the first call on a fresh builder never returns North.
		var chosenIndex = RandomRangeInt(0,growingDirections.Length);
		if(chosenIndex == lastChosenGrowingDirectionIndex)
		{
			chosenIndex++;
			if(chosenIndex == growingDirections.Length)
				chosenIndex = 0;
		}
		lastChosenGrowingDirectionIndex = chosenIndex;

		return growingDirections[chosenIndex];
	}

	public virtual GrowingDirection PickGrowingDirection()
	{
		var growingDirections = new []
		{
			GrowingDirection.North,
			GrowingDirection.East,
			GrowingDirection.South,
			GrowingDirection.West
		};
		
		var chosenIndex = RandomRangeInt(0,growingDirections.Length);
		 
		return growingDirections[chosenIndex];
	}

	public virtual void UpdateStats(QuadMeshFace bottomFace)
	{

		var centerPoint = bottomFace.CalculateCenter();
		// Horizontal distance from the vertical axis through the origin, ignoring height; for
		// example, a center at (3, -40, 4) gives 5.
		var distanceFromStem = Vector3.Distance(centerPoint,new Vector3(0,centerPoint.y,0));

		// The int casts truncate toward zero, so -40.7 is stored as -40 and 5.9 as 5.
		if(distanceFromStem>largestDistanceFromStem)
			largestDistanceFromStem = (int)distanceFromStem;

		if(centerPoint.y<smallestY)
			smallestY = (int)centerPoint.y;
	}

}
