/*
 * Plays layered, randomly chosen music in time with a fixed tempo, plus a separate sound-effect
 * channel. Start creates one AudioSource per layer, sorts the clips from a Resources folder into
 * layers by name prefix, and sets up the random helpers and tempo values. Each Update then checks
 * whether a layer's clip has ended and, if so, schedules or starts a new random clip at the next
 * measure boundary from FindTimeOfNextMeasure. The ...PostponedUntilSecond and ...StartSecond
 * fields hold those pending start times, with -1 meaning nothing is pending. Other callers steer
 * the mix through SetEpicness, the bass snapshots, FadeOutMusic and the sound-effect planners, and
 * Update applies their effects over the following frames.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.IO;

[Serializable]
public class Conductor : MonoBehaviour {
    public string pathToResources = "Resources/";

    public string pathToTrackDir;

    /// <summary>
    /// Seconds before the end of a background clip at which the helper channel starts a second
    /// background clip, so the two overlap; -1 turns the helper off.
    /// </summary>
    public int secondsOfOverlapInBackgroundClips = 4;

    /// <summary>
    /// Range in seconds for the random gap before the next foreground clip; the planned start is
    /// then pushed to the next measure boundary.
    /// </summary>
    public int minimumNumberOfSecondsBetweenForeGroundClips = 8;

    public int maximumNumberOfSecondsBetweenForeGroundClips = 30;

    /// <summary>
    /// How many recently played foreground clips are barred from being chosen again.
    /// </summary>
    public int exclusionListSize = 2;

    public bool active;

    public bool verbose;

    public AudioMixer mixer;

    public AudioMixerGroup baseUpMixerGroup;

    public AudioMixerGroup epicMixerGroup;

    public AudioMixerSnapshot normalSnapshot;

    public AudioMixerSnapshot bassUpSnapshot;

    public int fadeDurationBetweenMixerSnapshots;

    /// <summary>
    /// Tempo inputs. CalculateBeatAndMeasureTimes turns them into secondsPerMeasure and must be
    /// called again after either one changes.
    /// </summary>
    public int beatsPerMinute = 100;

    public int beatsPerMeasure = 2;

    /// <summary>
    /// Used by SetEpicness: the epic mixer target in decibels runs from minus this value up to
    /// zero.
    /// </summary>
    public float minimumEpicVolume = 40f;

    public float epicnessDecibelTransformationFactor = 3f;

    /// <summary>
    /// Decibels per second by which Update moves the epicness parameter toward its goal.
    /// </summary>
    public float epicnessFadeSpeed = 15f;

    public AudioClip attentionGetterAudio;

    /// <summary>
    /// Seconds between repeats of the attention getter while looping is on.
    /// </summary>
    public float attentionGetterLoopTime = 3f;

    [HideInInspector()]
    public AudioSource backGroundChannel;

    [HideInInspector()]
    public AudioSource backGroundHelperChannel;

    [HideInInspector()]
    public AudioSource foreGroundChannel;

    [HideInInspector()]
    public AudioSource colorChannel;

    [HideInInspector()]
    public AudioSource epicChannel;

    [HideInInspector()]
    public AudioSource bassChannel;

    [HideInInspector()]
    public AudioSource soundEffectChannel;

    /// <summary>
    /// Pending start times in seconds of game time; -1 means nothing is scheduled for that channel.
    /// </summary>
    [HideInInspector()]
    public float foreGroundPostponedUntilSecond = -1f;

    [HideInInspector()]
    public float colorPostponedUntilSecond = -1f;

    [HideInInspector()]
    public float bassPostponedUntilSecond = -1f;

    [HideInInspector()]
    public float backGroundStartSecond = -1f;

    [HideInInspector()]
    public float backGroundHelperStartSecond = -1f;

    [HideInInspector()]
    public float soundEffectPostponedUntilSecond = -1f;

    [HideInInspector()]
    public ICallable playSoundEffectCallBack;

    [HideInInspector()]
    public AudioClip[] backgroundClips;

    [HideInInspector()]
    public AudioClip[] foregroundClips;

    [HideInInspector()]
    public AudioClip[] colorClips;

    [HideInInspector()]
    public AudioClip[] epicClips;

    [HideInInspector()]
    public AudioClip[] bassClips;

    [HideInInspector()]
    public FixedLengthQueue foreGroundExclusionList;

    [HideInInspector()]
    public ICallable randomInt;

    [HideInInspector()]
    public ICallable randomFloat;

    /// <summary>
    /// Stays 0 while no fade runs. FadeOutMusic sets it to -1, which makes Update lower every
    /// channel's volume by one unit per second.
    /// </summary>
    [HideInInspector()]
    public int musicFadeDirection;

    [HideInInspector()]
    public ICallable musicStoppedCallBack;

    [HideInInspector()]
    public float secondsBetweenBeats;

    [HideInInspector()]
    public float secondsPerMeasure;

    /// <summary>
    /// Target decibel value for the mixer's exposed epicnessVolume parameter while
    /// currentlyFadingEpicness is true.
    /// </summary>
    [HideInInspector()]
    public float epicnessGoal;

    [HideInInspector()]
    public bool currentlyFadingEpicness;

    [HideInInspector()]
    public AudioClip plannedSoundEffect;

    [HideInInspector()]
    public bool loopAttentionGetter;

    /// <summary>
    /// The order matters: the channels, clip arrays, random helpers and tempo values must all exist
    /// before the first Update uses them. randomInt wraps the integer Random.Range, whose upper
    /// bound is exclusive, so a call with 0 and a non-zero array length yields a valid index.
    /// randomFloat wraps the float version.
    /// </summary>
    public virtual void Start() {
        CreateAllChannels();
        LoadAllTracks();
        randomInt = new CallableDelegate(args => UnityEngine.Random.Range(RuntimeServices.UnboxInt32(args[0]), RuntimeServices.UnboxInt32(args[1])));
        randomFloat = new CallableDelegate(args => UnityEngine.Random.Range(RuntimeServices.UnboxSingle(args[0]), RuntimeServices.UnboxSingle(args[1])));
        foreGroundExclusionList = new FixedLengthQueue(exclusionListSize);
        CalculateBeatAndMeasureTimes();
        // Keeps the conductor, and with it the playing music, alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public virtual void CalculateBeatAndMeasureTimes() {
        // Multiplying by 1f makes the division floating point. For example, 100 beats per minute
        // gives 0.6 seconds per beat, and with 4 beats per measure a measure lasts 2.4 seconds.
        secondsBetweenBeats = 60f / (beatsPerMinute * 1f);
        secondsPerMeasure = beatsPerMeasure * secondsBetweenBeats;
    }

    /// <summary>
    /// Runs each frame only while active. The layer updates come first, then the fade-out, the
    /// epicness fade and the pending sound effect.
    /// </summary>
    public virtual void Update() {
        if (!active) {
            return;
        }
        UpdateBackgroundChannel();
        UpdateForegroundChannel();
        // The color and bass layers are optional and are skipped when no clips of that kind were
        // loaded.
        if (colorClips.Length > 0) {
            UpdateColorChannel();
        }
        if (bassClips.Length > 0) {
            UpdateBassChannel();
        }
        // The volume check stops the fade once the foreground channel is silent, so the callback
        // below fires in a single frame. With direction -1, a channel at full volume 1 reaches 0
        // after about one second.
        if (musicFadeDirection != 0 && foreGroundChannel.volume > 0f) {
            {
                AudioSource[] channels = new AudioSource[] { backGroundChannel, backGroundHelperChannel, foreGroundChannel, colorChannel, epicChannel, bassChannel, soundEffectChannel };
                for (int i = 0, channelCount = channels.Length; i < channelCount; i++) {
                    AudioSource source = channels[i];
                    source.volume = source.volume + (Time.deltaTime * musicFadeDirection);
                }
            }
            if (foreGroundChannel.volume <= 0f) {
                musicStoppedCallBack.Call(new object[0]);
            }
        }
        // Steps the mixer's exposed epicnessVolume parameter toward epicnessGoal and stops once it
        // is within 0.1 dB of the goal.
        if (currentlyFadingEpicness) {
            float currentVolume = default(float);
            float newVolume = default(float);
            mixer.GetFloat("epicnessVolume", out currentVolume);
            if (currentVolume <= epicnessGoal) {
                newVolume = currentVolume + (epicnessFadeSpeed * Time.deltaTime);
            }
            else {
                newVolume = currentVolume - (epicnessFadeSpeed * Time.deltaTime);
            }
            mixer.SetFloat("epicnessVolume", newVolume);
            if (newVolume - epicnessGoal < 0.1f && newVolume - epicnessGoal > -0.1f) {
                currentlyFadingEpicness = false;
            }
        }
        // A pending sound effect starts on the first frame past its scheduled second. The schedule
        // is then cleared, unless the attention getter is looping; in that case it is set
        // attentionGetterLoopTime seconds ahead, with no measure alignment.
        if (soundEffectPostponedUntilSecond != -1f && !(Time.time < soundEffectPostponedUntilSecond)) {
            soundEffectChannel.clip = plannedSoundEffect;
            soundEffectChannel.Play();
            if (!(RuntimeServices.EqualityOperator(playSoundEffectCallBack, null))) {
                playSoundEffectCallBack.Call(new object[0]);
            }
            soundEffectPostponedUntilSecond = -1f;
            if (plannedSoundEffect == attentionGetterAudio && loopAttentionGetter) {
                soundEffectPostponedUntilSecond = Time.time + attentionGetterLoopTime;
            }
        }
    }

    /// <summary>
    /// Six music channels route through mixer groups: the base layers through baseUpMixerGroup, and
    /// epic and bass through epicMixerGroup. The sound-effect channel gets no group.
    /// </summary>
    public virtual void CreateAllChannels() {
        backGroundChannel = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        backGroundChannel.outputAudioMixerGroup = baseUpMixerGroup;
        backGroundHelperChannel = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        backGroundHelperChannel.outputAudioMixerGroup = baseUpMixerGroup;
        foreGroundChannel = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        foreGroundChannel.outputAudioMixerGroup = baseUpMixerGroup;
        colorChannel = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        colorChannel.outputAudioMixerGroup = baseUpMixerGroup;
        epicChannel = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        epicChannel.outputAudioMixerGroup = epicMixerGroup;
        bassChannel = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        bassChannel.outputAudioMixerGroup = epicMixerGroup;
        soundEffectChannel = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
    }

    /// <summary>
    /// When the main background channel is idle, it first schedules a start at the next measure. On
    /// a later frame past that time, it plays a random background clip, and the epic layer uses the
    /// same index so the two stay paired. Example: a 30 second clip started at 12, with 4 seconds
    /// of overlap and 2.4 second measures, puts the helper at 38 rounded up to 38.4.
    /// </summary>
    public virtual void UpdateBackgroundChannel() {
        if (!backGroundChannel.isPlaying) {
            if (backGroundStartSecond != -1f && !(Time.time <= backGroundStartSecond)) {
                if (verbose) {
                    Debug.Log((("start bg at second " + Time.time) + " for planned second " + backGroundStartSecond + " at " + secondsPerMeasure + " seconds per measure"));
                }
                int clipIndex = RuntimeServices.UnboxInt32(randomInt.Call(new object[] { 0, backgroundClips.Length }));
                backGroundChannel.clip = backgroundClips[clipIndex];
                backGroundChannel.Play();
                backGroundStartSecond = -1f;
                if (epicClips.Length > 0) {
                    epicChannel.clip = epicClips[clipIndex];
                    epicChannel.Play();
                }
                if (secondsOfOverlapInBackgroundClips != -1f) {
                    backGroundHelperStartSecond = FindTimeOfNextMeasure(Time.time + backGroundChannel.clip.length - secondsOfOverlapInBackgroundClips);
                }
            }
            else {
                if (backGroundStartSecond == -1f) {
                    backGroundStartSecond = FindTimeOfNextMeasure(Time.time);
                }
            }
        }
        if (backGroundHelperStartSecond != -1f && !(Time.time <= backGroundHelperStartSecond)) {
            if (verbose) {
                Debug.Log("start bg helper");
            }
            // The helper starts only if it is idle, but its schedule is cleared either way.
            if (!backGroundHelperChannel.isPlaying) {
                backGroundHelperChannel.clip = backgroundClips[RuntimeServices.UnboxInt32(randomInt.Call(new object[] { 0, backgroundClips.Length }))];
                backGroundHelperChannel.Play();
            }
            backGroundHelperStartSecond = -1f;
        }
    }

    /// <summary>
    /// Two states. With no plan, an idle channel gets a new planned start. With a plan, the channel
    /// is not checked, and the clip starts as soon as the planned second has passed.
    /// </summary>
    public virtual void UpdateForegroundChannel() {
        if (foreGroundPostponedUntilSecond == -1f) {
            if (!foreGroundChannel.isPlaying) {
                if (verbose) {
                    Debug.Log("plan fg");
                }
                PlanForegroundClip();
            }
        }
        else {
            if (!(Time.time <= foreGroundPostponedUntilSecond)) {
                if (verbose) {
                    Debug.Log((("start fg at second " + Time.time) + " for planned second " + foreGroundPostponedUntilSecond + " at " + secondsPerMeasure + " seconds per measure"));
                }
                // Picks only among clips not in the exclusion list, then records the choice so it
                // is skipped until it is pushed out of the fixed-length queue.
                AudioClip[] foreGroundClipsNotInExclusionList = GetForeGroundClipsNotInExclusionList();
                foreGroundChannel.clip = foreGroundClipsNotInExclusionList[RuntimeServices.UnboxInt32(randomInt.Call(new object[] { 0, foreGroundClipsNotInExclusionList.Length }))];
                foreGroundChannel.Play();
                foreGroundPostponedUntilSecond = -1f;
                foreGroundExclusionList.Push(foreGroundChannel.clip);
            }
        }
    }

    /// <summary>
    /// Color and bass follow the same pattern without a random gap: an idle channel is scheduled
    /// for the next measure, and a random clip starts once that second passes.
    /// </summary>
    public virtual void UpdateColorChannel() {
        if (colorPostponedUntilSecond == -1f) {
            if (!colorChannel.isPlaying) {
                colorPostponedUntilSecond = FindTimeOfNextMeasure(Time.time);
            }
        }
        else {
            if (!(Time.time <= colorPostponedUntilSecond)) {
                colorChannel.clip = colorClips[RuntimeServices.UnboxInt32(randomInt.Call(new object[] { 0, colorClips.Length }))];
                colorChannel.Play();
                colorPostponedUntilSecond = -1f;
            }
        }
    }

    public virtual void UpdateBassChannel() {
        if (bassPostponedUntilSecond == -1f) {
            if (!bassChannel.isPlaying) {
                bassPostponedUntilSecond = FindTimeOfNextMeasure(Time.time);
            }
        }
        else {
            if (!(Time.time <= bassPostponedUntilSecond)) {
                bassChannel.clip = bassClips[RuntimeServices.UnboxInt32(randomInt.Call(new object[] { 0, bassClips.Length }))];
                bassChannel.Play();
                bassPostponedUntilSecond = -1f;
            }
        }
    }

    /// <summary>
    /// Sorts every AudioClip under pathToTrackDir in a Resources folder by the first two characters
    /// of its name: FG foreground, BG background, CL color, EP epic, BS bass. Clips with any other
    /// prefix are ignored.
    /// </summary>
    public virtual void LoadAllTracks() {
        UnityScript.Lang.Array backgroundList = new UnityScript.Lang.Array();
        UnityScript.Lang.Array foregroundList = new UnityScript.Lang.Array();
        UnityScript.Lang.Array colorList = new UnityScript.Lang.Array();
        UnityScript.Lang.Array epicList = new UnityScript.Lang.Array();
        UnityScript.Lang.Array bassList = new UnityScript.Lang.Array();
        AudioClip audioClip = null;
        {
            UnityEngine.Object[] files = Resources.LoadAll(pathToTrackDir, typeof(AudioClip));
            for (int i = 0, fileCount = files.Length; i < fileCount; i++) {
                audioClip = (AudioClip)files[i];
                string str = audioClip.name.Substring(0, 2);
                if (str == "FG") {
                    foregroundList.Push(audioClip);
                }
                else {
                    if (str == "BG") {
                        backgroundList.Push(audioClip);
                    }
                    else {
                        if (str == "CL") {
                            colorList.Push(audioClip);
                        }
                        else {
                            if (str == "EP") {
                                epicList.Push(audioClip);
                            }
                            else {
                                if (str == "BS") {
                                    bassList.Push(audioClip);
                                }
                            }
                        }
                    }
                }
            }
        }
        // Converts each growable list into a typed AudioClip array, so Update can test the color
        // and bass lengths.
        backgroundClips = RuntimeServices.Coerce(backgroundList.ToBuiltin(typeof(AudioClip)), typeof(AudioClip[])) as AudioClip[];
        foregroundClips = RuntimeServices.Coerce(foregroundList.ToBuiltin(typeof(AudioClip)), typeof(AudioClip[])) as AudioClip[];
        colorClips = RuntimeServices.Coerce(colorList.ToBuiltin(typeof(AudioClip)), typeof(AudioClip[])) as AudioClip[];
        epicClips = RuntimeServices.Coerce(epicList.ToBuiltin(typeof(AudioClip)), typeof(AudioClip[])) as AudioClip[];
        bassClips = RuntimeServices.Coerce(bassList.ToBuiltin(typeof(AudioClip)), typeof(AudioClip[])) as AudioClip[];
    }

    public virtual void PlanForegroundClip() {
        // Picks a gap between the minimum and maximum seconds, then moves the start to the
        // following measure boundary. With a 10.3 second gap at time 50 and 2.4 second measures,
        // the clip is planned for 62.4.
        float time = RuntimeServices.UnboxSingle(randomFloat.Call(new object[] { minimumNumberOfSecondsBetweenForeGroundClips, maximumNumberOfSecondsBetweenForeGroundClips }));
        if (verbose) {
            Debug.Log(("Planned fg in " + time));
        }
        foreGroundPostponedUntilSecond = FindTimeOfNextMeasure(Time.time + time);
    }

    /// <summary>
    /// Rounds a time up to a whole number of measures since time zero; a time already on a boundary
    /// is returned unchanged. Example: 10 seconds with 2.4 second measures is 4.17 measures, which
    /// rounds up to 5 and gives 12.
    /// </summary>
    public virtual float FindTimeOfNextMeasure(float from) {
        float measures = from / secondsPerMeasure;
        return secondsPerMeasure * Mathf.Ceil(measures);
    }

    /// <summary>
    /// Keeps the order of foregroundClips and drops each clip the exclusion queue contains.
    /// </summary>
    public virtual AudioClip[] GetForeGroundClipsNotInExclusionList() {
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        {
            AudioClip[] clips = foregroundClips;
            for (int i = 0, clipCount = clips.Length; i < clipCount; i++) {
                AudioClip audioClip = clips[i];
                if (!(foreGroundExclusionList.Contains(audioClip))) {
                    array.Push(audioClip);
                }
            }
        }
        return RuntimeServices.Coerce(array.ToBuiltin(typeof(AudioClip)), typeof(AudioClip[])) as AudioClip[];
    }

    /// <summary>
    /// Snapshot transitions last fadeDurationBetweenMixerSnapshots seconds.
    /// </summary>
    public virtual void FadeInHighBassEffect() {
        bassUpSnapshot.TransitionTo(fadeDurationBetweenMixerSnapshots);
    }

    public virtual void FadeOutHighBassEffect() {
        normalSnapshot.TransitionTo(fadeDurationBetweenMixerSnapshots);
    }

    /// <summary>
    /// Only starts the fade. Update lowers the volumes and invokes the callback once the foreground
    /// channel falls silent.
    /// </summary>
    public virtual void FadeOutMusic(ICallable musicStoppedCallBack) {
        musicFadeDirection = -1;
        this.musicStoppedCallBack = musicStoppedCallBack;
    }

    /// <summary>
    /// Maps epicness to a decibel target as (factor * sqrt(epicness) - 1) * minimumEpicVolume,
    /// capped at 0. With factor 3 and 40, epicness 0 gives -40, 0.1 gives about -2.05, and any
    /// epicness of 1/9 or more reaches the 0 cap. Returns the target; the mixer reaches it
    /// gradually in Update.
    /// </summary>
    public virtual float SetEpicness(float epicness) {
        float scaledEpicness = epicnessDecibelTransformationFactor * Mathf.Sqrt(epicness);
        float volume = (scaledEpicness - 1f) * minimumEpicVolume;
        if (volume > 0f) {
            volume = 0f;
        }
        epicnessGoal = volume;
        currentlyFadingEpicness = true;
        return volume;
    }

    public virtual void PlanSoundEffect(AudioClip clip, ICallable callBack) {
        plannedSoundEffect = clip;
        // The effect waits for the next measure boundary, and the callback runs when it starts.
        soundEffectPostponedUntilSecond = FindTimeOfNextMeasure(Time.time);
        playSoundEffectCallBack = callBack;
    }

    public virtual void StartLoopingAttentionGetter() {
        loopAttentionGetter = true;
        // A time of 0 has already passed, so the first repeat plays on the next Update while
        // active.
        soundEffectPostponedUntilSecond = 0f;
        plannedSoundEffect = attentionGetterAudio;
    }

    public virtual void StopLoopingAttentionGetter() {
        loopAttentionGetter = false;
        // Clears any pending play, including a non-looping effect planned with PlanSoundEffect.
        soundEffectPostponedUntilSecond = -1f;
    }
}
