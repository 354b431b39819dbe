/*
 * Defines a tutorial as ordered phases, each holding named steps and the scene they run in.
 * GetTutorialControllerByName builds the phase list for a known tutorial name. GetCurrentStepName
 * reads the step at the current index of the current phase. CompleteStep moves that index forward
 * within its phase. Moving between phases means changing currentPhaseIndex.
 */
using System;
using UnityEngine;

[Serializable]
public partial class TutorialPhase
{
	public string[] stepNames;
	public int currentStepIndex;
	public bool completed;
	public TutorialScene scene;
	public bool startWithPause;
	public bool clarifyProblemTextWithAttentionGettersWhenDone;
	
	public TutorialPhase(string[] stepNames, TutorialScene scene, bool startWithPause, bool clarifyProblemTextWithAttentionGettersWhenDone)
	{
		this.stepNames = stepNames;
		this.scene = scene;
		this.startWithPause = startWithPause;
		this.clarifyProblemTextWithAttentionGettersWhenDone = clarifyProblemTextWithAttentionGettersWhenDone;
	}

	/// <summary>
	/// Completion is set only on exact equality. With two steps the index goes 0 to 1 (not done),
	/// then 1 to 2 (completed). Further calls push the index past the array length and leave
	/// completed true.
	/// </summary>
	public virtual void CompleteStep()
	{
		this.currentStepIndex++;
		if (this.currentStepIndex == this.stepNames.Length) {
			this.completed = true;
		}
	}
}

[Serializable]
public partial class TutorialController
{
	public string tutorialName;
	public TutorialPhase[] phases;
	public int currentPhaseIndex;
	
	public TutorialController(string name)
	{
		this.tutorialName = name;
	}

	public virtual string GetCurrentStepName()
	{
		// A missing or empty phase list and a finished phase both give an empty string, so callers
		// cannot tell these cases apart. currentPhaseIndex is used unchecked, so it must stay
		// below phases.Length.
		if (this.phases == null || this.phases.Length == 0) {
			return String.Empty;
		} else {
			var currentPhase = this.phases[currentPhaseIndex];
			if (currentPhase.completed) {
				return String.Empty;
			} else {
				return currentPhase.stepNames[currentPhase.currentStepIndex];
			}
		}
	}

	public static TutorialController GetTutorialControllerByName(String name)
	{
		// Null, empty or a single space give no controller. Any other name not listed below still
		// returns a controller, but with phases null, so GetCurrentStepName returns an empty
		// string for it.
		if (name == null || name == String.Empty || name == " ") {
			return null;
		}

		var result = new TutorialController(name);

		if (name == "intro") {
			result.phases = new TutorialPhase[] {
				new TutorialPhase(new String[] {"ovule", "leaf"}, TutorialScene.PlantEditor, true, true),
				new TutorialPhase(new String[] {"timeSpeedPanel"}, TutorialScene.World, true, false),
				new TutorialPhase(new String[] {"displacement", "diameter"}, TutorialScene.PlantEditor, false, false),
				new TutorialPhase(new String[] {"branch"}, TutorialScene.PlantEditor, false, false)
			};
		} else if (name == "environment") {
			result.phases = new TutorialPhase[] {
				new TutorialPhase(new String[] {"environmentTab"}, TutorialScene.PlantEditor, true, false),
				new TutorialPhase(new String[] {"cellInfoButton", "cameraPresetButton"}, TutorialScene.World, false, false)
			};
		} else if (name == "edibility") {
			result.phases = new TutorialPhase[] {
				new TutorialPhase(new string[] {"bark"}, TutorialScene.PlantEditor, true, false)
			};
		}

		return result;
	}
}
