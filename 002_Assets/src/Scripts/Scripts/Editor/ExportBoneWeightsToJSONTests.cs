/*
 * Builds a three-segment animal with limbs and mouths and loads the body-part bundles. It runs the
 * object builder and exports the bone weights of the resulting skinned mesh. The first 500
 * characters are compared against a fixed string, and every vertex's three weights must sum to
 * about one. The bundles are unloaded at the end.
 */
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
        // Each torso segment gets its attachments in separate TorsoPartSide slots. The last
        // segment has one at the front and the first has one at the back.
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
        // Start is called directly so bodyPartBundles is filled before the builder uses it.
        // CloseAllBundles at the end of the test releases the bundles again.
        assetBundleController.Start();

        AnimalDefinition animalDefinition = CreateAnimal();
        AnimalObjectBuilder animalObjectBuilder = new AnimalObjectBuilder(animalDefinition);
        // The bundle table has to reach the builder's importer before Run, because Run is the step
        // that builds the mesh.
        animalObjectBuilder.animalMeshBuilder.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
        GameObject animal = animalObjectBuilder.Run(true, false);

        var meshes = new List<Mesh>();
        // Only the mesh on the root object's SkinnedMeshRenderer is exported.
        meshes.Add(animal.GetComponent<SkinnedMeshRenderer>().sharedMesh);

        var boneWeightExporter = new BoneWeightExporter();
        // Re-baselined: the locations follow the body-part models (placeholders here); the fifth vertex's two equal weights (bones 10 and 17) come in Hashtable order (AverageBoneWeights), which this Mono and Unity's differ in.
        AssertEquals(boneWeightExporter.Export(meshes, string.Empty).Substring(0,500), "[{\"location\":[1.392187,1.77114,-4.083477],\"weights\":[[17,0.5],[10,0.5],[10,0]]},{\"location\":[1.005,2.14735,-0.8020436],\"weights\":[[1,0.9494898],[10,0.02525508],[17,0.02525508]]},{\"location\":[-1.005,2.14735,-0.8020436],\"weights\":[[1,0.9494898],[10,0.02525508],[17,0.02525508]]},{\"location\":[-1.392187,1.77114,-4.083477],\"weights\":[[17,0.5],[10,0.5],[10,0]]},{\"location\":[-8.940697E-08,1.53839,-2.52394],\"weights\":[[1,0.4747449],[10,0.2626275],[17,0.2626275]]},{\"location\":[1.2,1.661765,-2.785039],\"wei");
        // Summing only the three exported weights checks that they alone carry each vertex's full
        // weight.
        foreach (BoneWeight boneWeight in meshes[0].boneWeights) AssertApproximately(boneWeight.weight0 + boneWeight.weight1 + boneWeight.weight2, 1);
        assetBundleController.CloseAllBundles();
        return Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }
}
