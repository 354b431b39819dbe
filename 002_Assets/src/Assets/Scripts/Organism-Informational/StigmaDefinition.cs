/*
 * Serializable stigma definition built from a shape name. Clone makes a new stigma with the same
 * name and copies the inherited scale and shapeParameters.
 */
using System;

[System.Serializable]
public class StigmaDefinition : BodyPartDefinition, IClonable
{
    // Class constructor
    public StigmaDefinition(string shapeName) 
        : base()
    {
        this.shapeName = shapeName;
    }
    
    public virtual object Clone()
	{
		var newDefinition = new StigmaDefinition(this.shapeName);
		newDefinition.scale = this.scale;
		newDefinition.shapeName = this.shapeName;
		newDefinition.shapeParameters = this.shapeParameters;
		return newDefinition;
	}
}
