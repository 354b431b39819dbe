/*
 * Serializable leaf shape definition that adds sunlight, temperature range, wind and water-loss
 * stats to the inherited shape fields. It is cloned field by field, so any field added here must
 * also be copied in Clone.
 */
using System;

[System.Serializable]
public class LeafDefinition : BodyPartDefinition, IClonable
{
    // Class fields
    public float sunLightCaught;
    
    public float minimumTemperature;
    
    public float maximumTemperature;
    
    public float windResistance;
    
    public float waterLoss;
    
    // Class constructor  
    public LeafDefinition(int shapeIndex, string shapeName) 
        : base()
    {
        this.shapeName = shapeName;
        this.shapeIndex = shapeIndex;
    }
    
    /// <summary>
    /// Builds a new leaf from the shape index and name, then copies the inherited scale and
    /// shapeParameters and all five stat fields. The result is a separate leaf that can be attached
    /// to several branch slots.
    /// </summary>
    public virtual object Clone()
	{
		var newDefinition = new LeafDefinition(this.shapeIndex, this.shapeName);
		newDefinition.scale = this.scale;
		newDefinition.shapeName = this.shapeName;
		newDefinition.shapeParameters = this.shapeParameters;
		newDefinition.sunLightCaught = this.sunLightCaught;
		newDefinition.minimumTemperature = this.minimumTemperature;
		newDefinition.maximumTemperature = this.maximumTemperature;
		newDefinition.windResistance = this.windResistance;
		newDefinition.waterLoss = this.waterLoss;
		return newDefinition;
	}
}
