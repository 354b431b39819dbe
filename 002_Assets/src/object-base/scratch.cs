/*
 * Places a fixed set of sample organisms in the scene when the component starts. Three plants and
 * then six animals are each turned from a hard-coded minified description into a definition, built
 * by their object builder, and shifted along x by their index times distanceBetweenOrganisms. The
 * plants are moved a further 50 along z, so they stand in a row apart from the animals. plantIndex
 * and animalIndex go up after each organism and keep their final counts after Start.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class scratch : MonoBehaviour
{
	/// <summary>
	/// Spacing along x between neighbouring organisms in a row; the constructor sets it to 10.
	/// </summary>
	public float distanceBetweenOrganisms;
	/// <summary>
	/// Slot counters for the x offset. Being public and serialized, they can start at a value other
	/// than 0, which shifts the whole row.
	/// </summary>
	public int plantIndex;
	public int animalIndex;
	public scratch() : base()
	{
		distanceBetweenOrganisms = 10;
	}
	public virtual void Start ()
	{
		PlantDefinition definitionToTest = null;
		PlantObjectBuilder plantObjectBuilder = null;
		GameObject plantObject = null;
		
		// Each description is parsed with a fresh empty Hashtable and the body part resource path,
		// then built with all of Run's flags false.
		definitionToTest = MinifiedDescription.MinifiedDescriptionToPlant("s3,0,0,1.6nnnns3,0.4719865,0.4902703,1.28nnnns3,0.6416469,0.2715423,1.024nnnn", new Hashtable(), "Resources\\BodyParts\\");
		plantObjectBuilder = new PlantObjectBuilder(definitionToTest);
		plantObject = plantObjectBuilder.Run(false, false, false);
		// transform.position returns a Vector3 copy, so the value is changed in a local and
		// assigned back; changing the returned value directly would not move the object.
		Vector3 tempPosition = plantObject.transform.position;
		// With the default spacing and indices starting at 0, the three plants move 0, 10 and 20
		// along x from where the builder placed them.
		tempPosition.x = plantObject.transform.position.x + (plantIndex * distanceBetweenOrganisms);
		plantObject.transform.position = tempPosition;
		
		Vector3 tempSecondPosition = plantObject.transform.position;
		// The z shift of 50 applies only to plants; the animals keep the z the builder gave them.
		tempSecondPosition.z = plantObject.transform.position.z + 50;
		plantObject.transform.position = tempSecondPosition;
		plantIndex++;

		definitionToTest = MinifiedDescription.MinifiedDescriptionToPlant("s3,0,0,1.6nnnns3,0.4719865,0.4902703,1.28nnnns3,0.6416469,0.2715423,1.024nnnns3,-0.03606069,0.1798521,0.8192nnnns3,-0.1092292,0.2968228,0.65536nnnn", new Hashtable(), "Resources\\BodyParts\\");
		plantObjectBuilder = new PlantObjectBuilder(definitionToTest);
		plantObject = plantObjectBuilder.Run(false, false, false);
		Vector3 tempThirdPosition = plantObject.transform.position;
		tempThirdPosition.x = plantObject.transform.position.x + (plantIndex * distanceBetweenOrganisms);
		plantObject.transform.position = tempThirdPosition;

		Vector3 tempFourthPosition = plantObject.transform.position;
		tempFourthPosition.z = plantObject.transform.position.z + 50;
		plantObject.transform.position = tempFourthPosition;
		plantIndex++;

		definitionToTest = MinifiedDescription.MinifiedDescriptionToPlant("s3,0,0,1.6nnnns3,-0.3443433,0.9424078,1.28nnnns3,-0.3226126,0.6290312,1.024nnnns3,-0.2028568,0.5276335,0.8192nnnns3,-0.1058442,0.4713722,0.65536nnnns3,-0.06409194,0.5678821,0.5242881nnnns3,-0.166667,0.5916991,0.4194305nnnn", new Hashtable(), "Resources\\BodyParts\\");
		plantObjectBuilder = new PlantObjectBuilder(definitionToTest);
		plantObject = plantObjectBuilder.Run(false, false, false);
		Vector3 tempFifthPosition = plantObject.transform.position;
		tempFifthPosition.x = plantObject.transform.position.x + (plantIndex * distanceBetweenOrganisms);
		plantObject.transform.position = tempFifthPosition;

		Vector3 tempSixthPosition = plantObject.transform.position;
		tempSixthPosition.z = plantObject.transform.position.z + 50;
		plantObject.transform.position = tempSixthPosition;
		plantIndex++;
		
		// The animals reuse the plantObject variable for their built GameObject and have their own
		// index, so their row also starts at offset 0.
		AnimalDefinition animalDefinitionToTest = null;
		AnimalObjectBuilder animalObjectBuilder = null;
		animalDefinitionToTest = MinifiedDescription.MinifiedDescriptionToAnimal("0.28t0,2.948704nnnnm0,1t2.683398,4.728539o0,1nnnnt0,2.693783nnl0,1nn", new Hashtable(), "Resources\\BodyParts\\");
		animalObjectBuilder = new AnimalObjectBuilder(animalDefinitionToTest);
		// Animal builders take two flags. Each animal moves animalIndex times the spacing, so with
		// the defaults the six sit at 0, 10, 20, 30, 40 and 50 along x.
		plantObject = animalObjectBuilder.Run(false,false);
		Vector3 tempAnimalPosition = plantObject.transform.position;
		tempAnimalPosition.x = plantObject.transform.position.x + (animalIndex * distanceBetweenOrganisms);
		plantObject.transform.position = tempAnimalPosition;
		animalIndex++;
		animalDefinitionToTest = MinifiedDescription.MinifiedDescriptionToAnimal("0.28t0,2.402176nnnnm0,1t0,5.989452nnnnnt0,2.473208nnl0,1nn", new Hashtable(), "Resources\\BodyParts\\");
		animalObjectBuilder = new AnimalObjectBuilder(animalDefinitionToTest);
		plantObject = animalObjectBuilder.Run(false,false);
		Vector3 tempAnimalPositionSecond = plantObject.transform.position;
		tempAnimalPositionSecond.x = plantObject.transform.position.x + (animalIndex * distanceBetweenOrganisms);
		plantObject.transform.position = tempAnimalPositionSecond;
		animalIndex++;

		animalDefinitionToTest = MinifiedDescription.MinifiedDescriptionToAnimal("0.28t0,2.948704nnnnm0,1t-1.585645,4.728539o0,1nnnnt0,2.693783nnl0,1nn", new Hashtable(), "Resources\\BodyParts\\");
		animalObjectBuilder = new AnimalObjectBuilder(animalDefinitionToTest);
		plantObject = animalObjectBuilder.Run(false,false);
		Vector3 tempAnimalPositionThird = plantObject.transform.position;
		tempAnimalPositionThird.x = plantObject.transform.position.x + (animalIndex * distanceBetweenOrganisms);
		plantObject.transform.position = tempAnimalPositionThird;
		animalIndex++;
		animalDefinitionToTest = MinifiedDescription.MinifiedDescriptionToAnimal("0.28t0,2.948704nnnnm0,1t-3.056551,4.728539o0,1nnnnt0,2.693783nnl0,1nn", new Hashtable(), "Resources\\BodyParts\\");
		animalObjectBuilder = new AnimalObjectBuilder(animalDefinitionToTest);
		plantObject = animalObjectBuilder.Run(false,false);
		Vector3 tempAnimalPositionFourth = plantObject.transform.position;
		tempAnimalPositionFourth.x = plantObject.transform.position.x + (animalIndex * distanceBetweenOrganisms);
		plantObject.transform.position = tempAnimalPositionFourth;
		animalIndex++;

		animalDefinitionToTest = MinifiedDescription.MinifiedDescriptionToAnimal("0.28t0,2.948704nnnnm0,1t-4.915094,4.728539o0,1nnnnt0,2.693783nnl0,1nn", new Hashtable(), "Resources\\BodyParts\\");
		animalObjectBuilder = new AnimalObjectBuilder(animalDefinitionToTest);
		plantObject = animalObjectBuilder.Run(false,false);
		Vector3 tempAnimalPositionFifth = plantObject.transform.position;
		tempAnimalPositionFifth.x = plantObject.transform.position.x + (animalIndex * distanceBetweenOrganisms);
		plantObject.transform.position = tempAnimalPositionFifth;
		animalIndex++;

		animalDefinitionToTest = MinifiedDescription.MinifiedDescriptionToAnimal("0.28t0,2.948704nnnnm0,1t-10,4.728539o0,1nnnnt0,2.693783nnl0,1nn", new Hashtable(), "Resources\\BodyParts\\");
		animalObjectBuilder = new AnimalObjectBuilder(animalDefinitionToTest);
		plantObject = animalObjectBuilder.Run(false,false);
		Vector3 tempAnimalPositionSixth = plantObject.transform.position;
		tempAnimalPositionSixth.x = plantObject.transform.position.x + (animalIndex * distanceBetweenOrganisms);
		plantObject.transform.position = tempAnimalPositionSixth;
		animalIndex++;
	}
	public virtual void Main ()
	{
	}
}
