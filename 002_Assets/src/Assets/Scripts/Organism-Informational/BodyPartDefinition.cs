// What every body part of a plant or an animal has: the name and index of its shape in the body-part
// catalogue (OrganismDefinition.GetShapeNamesForBodyPartClass), a scale, and shape parameters (name -> amount).
using System;
using System.Collections;

[Serializable]
public class BodyPartDefinition
{
	public string shapeName;

	public int shapeIndex;

	public float scale;

	public Hashtable shapeParameters;

	public BodyPartDefinition()
	{
		scale = 1;
		shapeParameters = new Hashtable();
	}
}
