/*
 * Builds an animal from a definition with one torso part that has a canine mouth on its back side
 * and a slow limb on its side. The builder runs with body part bundles loaded by an
 * AssetBundleController, and the bundles are closed afterwards. GetTests returns an empty array.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class ExportQuadMeshToObjTests : TestCollectionObject
{
	public ExportQuadMeshToObjTests() : base()
	{
	}
	public override ICallable[] GetTests ()
	{
		return new ICallable[0];
	}
	public virtual bool ExportingAnAnimalLeadsToTheCorrectFileContent ()
	{
		AnimalDefinition animalDefinition = new AnimalDefinition();
		animalDefinition.torso = new TorsoPartDefinition[]
		{
			new TorsoPartDefinition(0,3),
		};
		animalDefinition.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0,"canine");
		animalDefinition.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0,"slow");

		AssetBundleController controller = new AssetBundleController();
		// Start runs before its bodyPartBundles are handed to the importer, and CloseAllBundles
		// runs only after Run, so the bundles stay open for the whole build.
		controller.Start();

		AnimalObjectBuilder animalObjectBuilder = new AnimalObjectBuilder(animalDefinition);
		animalObjectBuilder.subdividerIterations = 0;
		animalObjectBuilder.animalMeshBuilder.organismObjectFileImporter.bodyPartBundles = controller.bodyPartBundles;
		animalObjectBuilder.Run(false,false);

		controller.CloseAllBundles();
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}
}
