/*
 * Static checks that map a plant's computed stats, or an animal's torso layout, to one
 * OrganismProblem. The plant checks run in a fixed order, and the first matching check decides the
 * result.
 */
using UnityEngine;

[System.Serializable]
public class OrganismProblemDetection : MonoBehaviour {
	
	public static OrganismProblem DetectProblemInPlant(PlantStatsCalculator calculator, bool leavesAvailable) {
		var minimumEnergyUsedToFlag = 2;
		var minimumWaterToFlag = 20;
		// An expected fruit count above zero returns NoProblem at once, so no later check runs;
		// this is the only way a plant gets NoProblem.
		if (calculator.expectedAmountOfFruits > 0) 
			return OrganismProblem.NoProblem;
		
		if (calculator.ovuleSizes.Count == 0)
			return OrganismProblem.NoOvules;

		if (leavesAvailable == false && calculator.energyUsedPerDay > minimumEnergyUsedToFlag)
			return OrganismProblem.UsingTooMuchEnergy;
		
		// Water is flagged only when it is both below sunlight and below 20; for example, water 15
		// with sunlight 30 gives NotEnoughWater.
		if (calculator.waterCollectedPerDay < calculator.sunLightCollectedPerDay && calculator.waterCollectedPerDay < minimumWaterToFlag)
			return OrganismProblem.NotEnoughWater;
	
		if (calculator.sunLightCollectedPerDay < calculator.waterCollectedPerDay)
			return OrganismProblem.NotEnoughSunLight;
	
		// This is reached when water and sunlight are equal, or water is higher but at least 20,
		// so the energy cost is blamed.
		return OrganismProblem.UsingTooMuchEnergy;
	}

	public static OrganismProblem DetectProblemInAnimal(AnimalDefinition animal, float distanceBetweenFeetAndGround) {
		// Any positive gap between feet and ground returns before the torso is scanned.
		if (distanceBetweenFeetAndGround > 0)
			return OrganismProblem.FeetDoNotTouchTheGround;
		
		var hasMouth = false;
		var hasLimb = false;

		foreach (TorsoPartDefinition torsoPart in animal.torso) {
			foreach (object type in torsoPart.children.Keys) {
				// The exact runtime type is compared, so a subclass of MouthDefinition or
				// LimbDefinition does not count.
				if (torsoPart.children[type].GetType() == typeof(MouthDefinition)) hasMouth = true;
				else if (torsoPart.children[type].GetType() == typeof(LimbDefinition)) hasLimb = true;
			} 
		}
		
		// A missing mouth outranks a missing limb, so an animal with neither gets NoMouth.
		return hasMouth ? (hasLimb ? OrganismProblem.NoProblem : OrganismProblem.NoMovement) : OrganismProblem.NoMouth;
	}
}
