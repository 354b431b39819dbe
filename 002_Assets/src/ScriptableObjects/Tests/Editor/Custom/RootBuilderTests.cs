/*
 * Exercises RootBuilder through the ICallable list that GetTests returns. Each test builds a fresh
 * RootBuilder, grows a root with Run or CreateSubRoot, and checks vertex counts, vertex positions
 * or the recorded stats against fixed expected values. RootBuilder draws every random number from
 * fixed tables through an index that starts at the same place, so each fresh builder repeats the
 * same sequence of draws. That is what lets the expected numbers be exact.
 */
using System;
using UnityScript.Lang;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class RootBuilderTests: TestCollectionObject
{
	/// <summary>
	/// Each test method is wrapped in a TestCallable so the base class can call it through
	/// ICallable; a test runs only if it is listed in this array.
	/// </summary>
	public override ICallable[] GetTests (){return new ICallable[] {new TestCallable(ARootWithADepthOfTwoLeadsToSixteenVertices), new TestCallable(ASubRootWithADepthOfTwoLeadsToTwelveVertices), new TestCallable(ARootGrowingDownIsCorrectlyMovedAndScaled), new TestCallable(TwoSubRootsAddedToTheMainRootNeverGrowInTheSameDirection), new TestCallable(ARootBuilderWithALargerCoverageHasSubRootsThatGrowFurtherSideWays), new TestCallable(StatsAboutRootsAreSavedCorrectly)};}


	public virtual bool ARootWithADepthOfTwoLeadsToSixteenVertices()
	{
		var rootBuilder = new RootBuilder();

		// Run pushes the main root before any subroot, so index 0 is the main root even when
		// subroots were grown as well.
		var mesh = rootBuilder.Run (2,1,10,1)[0];
		
		AssertEquals(mesh.vertices.Length,16);
		
		return Complete (System.Reflection.MethodBase.GetCurrentMethod());

	}


	public virtual bool ASubRootWithADepthOfTwoLeadsToTwelveVertices()
	{	
		var rootBuilder = new RootBuilder();


		var depth = 3;
		var recursionDepth = 3;
		// Run is not called, so downScaleRatio keeps its default of zero and maximumRecursionDepth
		// stays 3; with recursionDepth 3 the check 3 + 1 < 3 fails, so no nested subroot is pushed
		// and meshes[0] is this subroot.
		rootBuilder.CreateSubRoot (10, depth, new Vector3 (0,0,0), 1, recursionDepth);

		var mesh = (rootBuilder.meshes[0] as QuadMesh);

		AssertEquals (mesh.vertices.Length, 12);
		return Complete (System.Reflection.MethodBase.GetCurrentMethod());
			
	}

	public virtual bool ARootGrowingDownIsCorrectlyMovedAndScaled()
	{
		var rootBuilder = new RootBuilder();
		// With depth 3, downScaleRatio is 1 - 2/3 = 1/3, and each of the three extrusions moves
		// the tip down by 10 * 1.5 = 15, adding 45 units of drop in all.
		var mesh = (rootBuilder.Run (3,1,10,1))[0];

		var firstPosition = mesh.vertices[16].position;
		var secondPosition = mesh.vertices[17].position;
		var thirdPosition = mesh.vertices[18].position;
		var forthPosition = mesh.vertices[19].position;

		AssertSmallDistance (firstPosition, new Vector3 (-0.2f,-50,-0.2f));
		AssertSmallDistance (secondPosition, new Vector3 (0.2f,-50,-0.2f));
		AssertSmallDistance (thirdPosition, new Vector3 (0.2f,-50,0.2f));
		AssertSmallDistance (forthPosition, new Vector3 (-0.2f,-50,0.2f));

		return Complete (System.Reflection.MethodBase.GetCurrentMethod());
	}


	public virtual bool TwoSubRootsAddedToTheMainRootNeverGrowInTheSameDirection()
	{

		var rootBuilder = new RootBuilder();
		var depth = 3;
		var recursionDepth = 1;

		// recursionDepth 1 sends both calls through PickPrettyGrowingDirection, which never
		// returns the index it returned just before, so the two subroots are turned differently
		// and their z spans differ.
		rootBuilder.CreateSubRoot (10, depth, new Vector3 (0,0,0), 10, recursionDepth);

		rootBuilder.CreateSubRoot (10, depth, new Vector3 (0,0,0), 10, recursionDepth);

		var mesh0 = rootBuilder.meshes[0] as QuadMesh;
		var mesh1 = rootBuilder.meshes[1] as QuadMesh;


		//-50
		float diff0 = mesh0.vertices[8].position.z - mesh0.vertices[4].position.z;

		float diff1 = mesh1.vertices[8].position.z - mesh1.vertices[4].position.z;

		AssertApproximately (diff0, -49.99999f);
		AssertApproximately (diff1, 156.5248f);

		return Complete (System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool ARootBuilderWithALargerCoverageHasSubRootsThatGrowFurtherSideWays()
	{
		
		var rootBuilder = new RootBuilder();
		var distanceFromMainRoot = 3;
		// Coverage sets the sideways move distance and, through coverage/10, the recursion limit,
		// so 3 allows no nested subroots while 500 does.
		var mesh = (rootBuilder.Run (10,distanceFromMainRoot,10,-1))[1];
		
		rootBuilder = new RootBuilder();
		distanceFromMainRoot = 500;
		var mesh2 = (rootBuilder.Run (10,distanceFromMainRoot,10,-1))[1];

		// meshes[1] is the first subroot finished after the main root; a subroot is pushed only
		// after its own nested subroots, so with nesting enabled it can be a nested one.
		float diff1 = mesh.vertices[8].position.y - mesh.vertices[4].position.y;
		float diff2 = mesh2.vertices[8].position.y - mesh2.vertices[4].position.y;

		AssertApproximately (diff1, -11.93952f);
		AssertEquals (Mathf.Round(diff2), -112);

		return Complete (System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool StatsAboutRootsAreSavedCorrectly()
	{
		var rootBuilder = new RootBuilder();
		var distanceFromMainRoot = 3;
		// Both stats start at zero, only move outward or downward, and are truncated to int by
		// UpdateStats.
		rootBuilder.Run (10,distanceFromMainRoot,10,-1);
		AssertEquals(rootBuilder.largestDistanceFromStem,5);
		AssertEquals(rootBuilder.smallestY,-160);

		return Complete (System.Reflection.MethodBase.GetCurrentMethod());

	}

	/// <summary>
	/// Adapts a parameterless bool method to ICallable; the call arguments are ignored and the bool
	/// is returned boxed.
	/// </summary>
	private sealed class TestCallable : ICallable
	{
		private readonly Func<bool> test;

		public TestCallable(Func<bool> test)
		{
			this.test = test;
		}

		public object Call(object[] args)
		{
			return test();
		}
	}
}
