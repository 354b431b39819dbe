/*
 * Serializable ovule definition built from a shape name. Clone makes a new ovule with the same
 * name and copies the inherited scale and shapeParameters.
 */
using System;

[System.Serializable]
public class OvuleDefinition : BodyPartDefinition, IClonable
{
    // Class constructor
    public OvuleDefinition(string shapeName) 
        : base()
    {
        this.shapeName = shapeName;
    }
    
    public virtual object Clone()
	{
		var newDefinition = new OvuleDefinition(this.shapeName);
		newDefinition.scale = this.scale;
		newDefinition.shapeName = this.shapeName;
		newDefinition.shapeParameters = this.shapeParameters;
		return newDefinition;
	}
}
