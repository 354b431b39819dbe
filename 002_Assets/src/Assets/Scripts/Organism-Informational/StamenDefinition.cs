/*
 * Serializable stamen definition built from a shape name. Clone makes a new stamen with the same
 * name and copies the inherited scale and shapeParameters.
 */
using System;

[System.Serializable]
public class StamenDefinition : BodyPartDefinition, IClonable
{
    // Class constructor
    public StamenDefinition(string shapeName) 
        : base()
    {
        this.shapeName = shapeName;
    }
    
    public virtual object Clone()
	{
		var newDefinition = new StamenDefinition(this.shapeName);
		newDefinition.scale = this.scale;
		newDefinition.shapeName = this.shapeName;
		newDefinition.shapeParameters = this.shapeParameters;
		return newDefinition;
	}
}
