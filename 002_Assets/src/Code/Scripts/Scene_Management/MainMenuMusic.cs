/*
 * Plays the menu music on the object's AudioSource and handles fading. StartBackgroundMusic
 * chooses either the intro clip or the looping main clip and can start a fade-in.
 * FadeOutBackgroundMusic switches the fade to negative and stores a callback. Update applies the
 * fade each frame, fires the callback when the volume reaches zero, and switches to the main loop
 * whenever nothing is playing, such as after the intro ends.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MainMenuMusic : MonoBehaviour
{
    public virtual void Main()
    {
    }

    public AudioClip introMusic;


    public AudioClip mainLoop;


    [HideInInspector]
    public AudioSource audioSource;


    /// <summary>
    /// Volume change per second: positive fades in, negative fades out, and zero holds the volume
    /// steady.
    /// </summary>
    [HideInInspector]
    public float musicFadeDelta;


    [HideInInspector]
    public ICallable musicStoppedCallBack;

    /// <summary>
    /// Keeps the music object alive across scene loads.
    /// </summary>
    public virtual void Start()
    {
        DontDestroyOnLoad(this);
    }

    public virtual void Update()
    {
        if (audioSource != null)
        {
            // Fading stops once the volume is at or below zero, so the callback fires only on the
            // frame the volume first drops to zero. At -0.1 per second from full volume, that
            // takes about 10 s.
            if (musicFadeDelta != 0)
                if (!(audioSource.volume <= 0f))
                {
                    audioSource.volume = audioSource.volume + Time.deltaTime * musicFadeDelta;
                    if (!(audioSource.volume > 0f))
                        if (!RuntimeServices.EqualityOperator(musicStoppedCallBack, null))
                            musicStoppedCallBack.Call(new object[0]);
                }
            // Restarts with the main loop whenever playback has stopped; this is how the unlooped
            // intro hands over to mainLoop.
            if (!audioSource.isPlaying)
                StartBackgroundMusic(false, false);
        }
    }

    public virtual void StartBackgroundMusic(bool intro, bool fadeIn)
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            Debug.LogWarning("No Audio source found on music element!");
        }
        else
        {
            if (intro)
                audioSource.clip = introMusic;
            else
            {
                audioSource.clip = mainLoop;
                audioSource.loop = true;
            }
            // Starting at 0.001 and rising 0.02 per second, full volume takes about 50 s to reach.
            // Without fadeIn, the current volume is kept.
            if (fadeIn)
            {
                audioSource.volume = 0.001f;
                musicFadeDelta = 0.02f;
            }
            audioSource.Play();
        }
    }

    public virtual void FadeOutBackgroundMusic(ICallable musicStoppedCallBack)
    {
        musicFadeDelta = -0.1f;
        this.musicStoppedCallBack = musicStoppedCallBack;
    }
}
