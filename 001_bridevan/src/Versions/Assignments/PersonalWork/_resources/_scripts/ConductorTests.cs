/*
 * Checks Conductor's track loading, foreground exclusion, measure rounding and epicness mapping,
 * each on a fresh conductor built by CreateConductor. GetTests wraps each check in a
 * CallableDelegate. Each check passes its condition and its own method to AssertAndComplete.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using Boo.Lang;

[Serializable]
public class ConductorTests : TestCollectionObject {
    public AudioMixer mixer;

    public override ICallable[] GetTests() {
        return new ICallable[] {
            new CallableDelegate(args => LoadAllTracksPutsAllTracksInTheCorrectArrays()),
            new CallableDelegate(args => GetForeGroundClipsNotInExclusionListReturnsCorrectClips()),
            new CallableDelegate(args => CorrectTimeOfNextMeasureIsFound()),
            new CallableDelegate(args => EpicnessIsSetCorrectly())
        };
    }

    /// <summary>
    /// Sets up only what the tests need and calls CalculateBeatAndMeasureTimes and LoadAllTracks
    /// directly. Because active is false, Update does nothing. At 100 beats per minute and 4 beats
    /// per measure, a measure lasts 2.4 seconds.
    /// </summary>
    public virtual Conductor CreateConductor() {
        Conductor conductor = (Conductor)(new GameObject("Conductor").AddComponent(typeof(Conductor)));
        conductor.pathToTrackDir = "Music/Test/";
        conductor.active = false;
        conductor.beatsPerMinute = 100;
        conductor.beatsPerMeasure = 4;
        conductor.minimumEpicVolume = 40f;
        conductor.epicnessDecibelTransformationFactor = 3f;
        conductor.mixer = mixer;
        conductor.CalculateBeatAndMeasureTimes();
        conductor.LoadAllTracks();
        // A queue of four lets all four test foreground clips be excluded at once without
        // eviction.
        conductor.foreGroundExclusionList = new FixedLengthQueue(4);
        UnityEngine.Object.Destroy(conductor.gameObject.GetComponent<AudioListener>());
        return conductor;
    }

    public virtual bool LoadAllTracksPutsAllTracksInTheCorrectArrays() {
        Conductor conductor = CreateConductor();
        // Relies on the Music/Test folder holding four FG clips and three BG clips.
        return AssertAndComplete((conductor.foregroundClips.Length == 4 && conductor.backgroundClips.Length == 3), System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool GetForeGroundClipsNotInExclusionListReturnsCorrectClips() {
        Conductor conductor = CreateConductor();
        AudioClip[] allClips = conductor.GetForeGroundClipsNotInExclusionList();
        // Excluding the first and third clips must leave the second and fourth, in their original
        // order; excluding all four must leave none.
        conductor.foreGroundExclusionList.Push(conductor.foregroundClips[0]);
        conductor.foreGroundExclusionList.Push(conductor.foregroundClips[2]);
        AudioClip[] clipsAfterTwoExcluded = conductor.GetForeGroundClipsNotInExclusionList();
        conductor.foreGroundExclusionList.Push(conductor.foregroundClips[1]);
        conductor.foreGroundExclusionList.Push(conductor.foregroundClips[3]);
        AudioClip[] clipsAfterAllExcluded = conductor.GetForeGroundClipsNotInExclusionList();
        return AssertAndComplete((clipsAfterTwoExcluded.Length == 2 && clipsAfterTwoExcluded[0] == conductor.foregroundClips[1] && clipsAfterTwoExcluded[1] == conductor.foregroundClips[3] && allClips.Length == 4 && clipsAfterAllExcluded.Length == 0), System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool CorrectTimeOfNextMeasureIsFound() {
        Conductor conductor = CreateConductor();
        // With 2.4 second measures, 10 rounds up to 5 measures, giving 12; 100 rounds to 42,
        // giving 100.8; and 105 rounds to 44, giving 105.6.
        float fromTen = conductor.FindTimeOfNextMeasure(10f);
        float fromHundred = conductor.FindTimeOfNextMeasure(100f);
        float fromHundredFive = conductor.FindTimeOfNextMeasure(105f);
        conductor.beatsPerMinute = 40;
        conductor.beatsPerMeasure = 3;
        // At 40 beats per minute and 3 beats per measure, a measure lasts 4.5 seconds: 10 rounds
        // to 13.5, 100 to 103.5 and 105 to 108.
        conductor.CalculateBeatAndMeasureTimes();
        float slowFromTen = conductor.FindTimeOfNextMeasure(10f);
        float slowFromHundred = conductor.FindTimeOfNextMeasure(100f);
        float slowFromHundredFive = conductor.FindTimeOfNextMeasure(105f);
        return AssertAndComplete((fromTen == 12f && fromHundred == 100.8f && Mathf.Approximately(fromHundredFive, 105.6f) && slowFromTen == 13.5f && slowFromHundred == 103.5f && slowFromHundredFive == 108), System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool EpicnessIsSetCorrectly() {
        Conductor conductor = CreateConductor();
        // With factor 3 and 40: 0 gives -40; 0.02 gives (3 * 0.1414 - 1) * 40, about -23.03; 0.1
        // gives about -2.05; and 1 gives 80, which is capped to 0.
        float noEpicness = conductor.SetEpicness(0f);
        float lowEpicness = conductor.SetEpicness(0.02f);
        float mediumEpicness = conductor.SetEpicness(0.1f);
        float fullEpicness = conductor.SetEpicness(1f);
        return AssertAndComplete((noEpicness == -40f && Mathf.Approximately(lowEpicness, -23.02944f) && Mathf.Approximately(mediumEpicness, -2.05267f) && fullEpicness == 0), System.Reflection.MethodBase.GetCurrentMethod());
    }
}
