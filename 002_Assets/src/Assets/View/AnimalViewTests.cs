/*
 * Tests AnimalView against a fixed three-segment animal. GetTests returns two of the tests, each
 * wrapped so the Boo-based runner can call it. Each test builds a view with an importer backed by
 * a freshly started AssetBundleController, compares world positions with AssertSmallDistance, and
 * closes the bundles before reporting completion.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimalViewTests: TestCollectionObject
{
	public AssetBundleController assetBundleController;

	/// <summary>
	/// Adapts a Func&lt;bool&gt; to Boo's ICallable. The call arguments are ignored and the bool
	/// result is returned boxed.
	/// </summary>
	private class TestCallable: Boo.Lang.ICallable
	{
		private Func<bool> test;

		public TestCallable(Func<bool> test)
		{
			this.test = test;
		}

		public object Call(object[] args)
		{
			return test();
		}
	}

	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[]
		{
			 new TestCallable(TheLowestVerticesAreFoundCorrectly),
	         new TestCallable(MouthPositionIsFoundCorrectly)
		};
	}

	/// <summary>
	/// Three torso segments, each given a limb or mouths on named sides. The expected positions in
	/// the tests below depend on this layout.
	/// </summary>
	public virtual AnimalDefinition CreateAnimal()
	{
		AnimalDefinition def = new AnimalDefinition();
		def.torso = new TorsoPartDefinition[]
		{
			new TorsoPartDefinition(0,2),
			new TorsoPartDefinition(0,2),
			new TorsoPartDefinition(0,2)
		};
		
		def.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0,"slow");
		def.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0,"basicMouth");
		
		def.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0,"carnivore");	
		def.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0,"basicMouth");
		
		def.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0,"carnivore");
		
		return def;
	}

	/// <summary>
	/// The controller is kept in a field so that each test can close its bundles at the end.
	/// </summary>
	public virtual OrganismObjectFileImporter CreateImporter()
	{
		assetBundleController = new AssetBundleController();
		assetBundleController.Start();

		OrganismObjectFileImporter importer = new OrganismObjectFileImporter();
		importer.bodyPartBundles = assetBundleController.bodyPartBundles;

		return importer;
	}

	public virtual bool TheAnimalIsPlacedOnItsFeet()
	{
		AnimalDefinition def = CreateAnimal();

		AnimalView view = new AnimalView(3);
		view.organismObjectFileImporter = CreateImporter();
		view.animated = false;
		view.Start(def,new Vector3(10,10,10),1,null);

		AssertSmallDistance(
			view.gameObject.transform.position,
			new Vector3(10,19.5f,10));

		// Only the first segment's side limb changes, so a second view can be compared at a
		// different expected height.
		def.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0,"primitive");
		
		view = new AnimalView(3);
		view.animated = false;
		view.Start(def,new Vector3(10,10,10),1,null);

		AssertSmallDistance(
			view.gameObject.transform.position,
			new Vector3(10,14.5f,10));
		
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}

	public virtual bool TheLowestVerticesAreFoundCorrectly()
	{
		AnimalDefinition def = CreateAnimal();

		AnimalView view = new AnimalView(3);
		view.organismObjectFileImporter = CreateImporter();
		view.animated = false;
		// Scale 3 with zero subdivision iterations. The expected points are fixed numbers for this
		// layout.
		view.Start(def,new Vector3(10,10,10),0,null);

		AssertSmallDistance(
			view.GetLowestVertexPosition(),
			new Vector3(6.1f,7f,6.8f));

		// The quaternion's x component is raised directly, and the position is moved 50 along x.
		// The lowest point must follow both changes.
		Quaternion rotation = view.gameObject.transform.rotation;
		rotation.x+=50;
		view.gameObject.transform.rotation = rotation;

		Vector3 position = view.gameObject.transform.position;
		position.x+=50;
		view.gameObject.transform.position = position;

		AssertSmallDistance(
			view.GetLowestVertexPosition(),
			new Vector3(56.1f,13.1f,13.1f));

		// GrowOld makes the old form the one shown, so the lowest point is now taken from the old
		// mesh.
		view.GrowOld();

		AssertSmallDistance(
			view.GetLowestVertexPosition(),
			new Vector3(2.1f,4.0f,3.5f));


		rotation = view.gameObject.transform.rotation;
		rotation.x+=50;
		view.gameObject.transform.rotation = rotation;

		position = view.gameObject.transform.position;
		position.x+=50;
		view.gameObject.transform.position = position;
		
		AssertSmallDistance(
			view.GetLowestVertexPosition(),
			new Vector3(52.1f,16.2f,16.2f));

		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}

	public virtual bool MouthPositionIsFoundCorrectly()
	{
		AnimalDefinition def = CreateAnimal();

		AnimalView view = new AnimalView(3);
		view.animated = false;
		view.organismObjectFileImporter = CreateImporter();
		view.Start(def,new Vector3(10,10,10),0,null);

		// Checks the offset from the object's pivot to the first matching mouth bone.
		AssertSmallDistance(
			view.GetMouthPositionRelativeToCenter(),
			new Vector3(0f,4.2f,16.0f));
		
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}

}
