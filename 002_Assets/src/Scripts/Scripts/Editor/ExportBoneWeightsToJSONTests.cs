using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ExportBoneWeightsToJSONTests: TestCollectionObject
{
    public override Boo.Lang.ICallable[] GetTests() { return new Boo.Lang.ICallable[]{ new TestCallable(BoneWeightsAreCorrectlyExported) }; }

    public virtual AnimalDefinition CreateAnimal() {
        AnimalDefinition animal = new AnimalDefinition();
        animal.torso = new TorsoPartDefinition[3]{
            new TorsoPartDefinition(0,2),
            new TorsoPartDefinition(0,2),
            new TorsoPartDefinition(0,2)
        };
        animal.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
        animal.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0, "hole");

        animal.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "carnivore");
        animal.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "hole");

        animal.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "carnivore");
        animal.torso[2].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
        return animal;
    }

    public virtual bool BoneWeightsAreCorrectlyExported()
    {
        AssetBundleController assetBundleController = new AssetBundleController();
        assetBundleController.Start();

        AnimalDefinition animalDefinition = CreateAnimal();
        AnimalObjectBuilder animalObjectBuilder = new AnimalObjectBuilder(animalDefinition);
        animalObjectBuilder.animalMeshBuilder.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
        GameObject animal = animalObjectBuilder.Run(true, false);

        var meshes = new List<Mesh>();
        meshes.Add(animal.GetComponent<SkinnedMeshRenderer>().sharedMesh);

        var boneWeightExporter = new BoneWeightExporter();
        AssertEquals(boneWeightExporter.Export(meshes, string.Empty).Substring(0,500), "[{\"location\":[1.611885,1.502558,-4.089313],\"weights\":[[17,0.5],[10,0.5],[10,0]]},{\"location\":[1.00673,2.053522,-0.6724336],\"weights\":[[1,0.9494898],[10,0.02525508],[17,0.02525508]]},{\"location\":[-1.00673,2.053522,-0.6724336],\"weights\":[[1,0.9494898],[10,0.02525508],[17,0.02525508]]},{\"location\":[-1.611885,1.502558,-4.089313],\"weights\":[[17,0.5],[10,0.5],[10,0]]},{\"location\":[2.980232E-08,1.493398,-2.540098],\"weights\":[[1,0.4747449],[17,0.2626275],[10,0.2626275]]},{\"location\":[1.127075,1.531149,-");
        assetBundleController.CloseAllBundles();
        return Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }
}
