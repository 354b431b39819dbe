/*
 * Plays the game's sound effects through one AudioSource found on the same GameObject. Each method
 * swaps the source's clip and plays it, so a new sound cuts off the one playing before it.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class SoundEffectController : MonoBehaviour
{	
	public AudioClip clickSound;
	public AudioClip landingSound;
	public AudioClip bodyExtendSound;
	public AudioClip rootExtendSound;
	public AudioClip[] toggleSounds;

	[HideInInspector] public AudioSource audioSource;

	public virtual void Start()
	{
		// Until Start runs, audioSource is null, so no sound can be played before then.
		audioSource = gameObject.GetComponent<AudioSource>();
	}

	public virtual void Click()
	{
		audioSource.clip = clickSound;
		audioSource.Play();
	}

	public virtual void Land()
	{
		audioSource.clip = landingSound;
		audioSource.Play();
	}

	public virtual void ExtendBody()
	{
		audioSource.clip = bodyExtendSound;
		audioSource.Play();		
	}

	public virtual void ExtendRoot()
	{
		audioSource.clip = rootExtendSound;
		audioSource.Play();		
	}
	
	public virtual void Toggle(int i)
	{
		// i must be a valid index into toggleSounds.
		audioSource.clip = toggleSounds[i];
		audioSource.Play();		
	}

	public virtual void PlaySoundWithName(string name)
	{
		// The clip is loaded by name from a Resources folder; "as" gives null if nothing there is
		// an AudioClip.
		audioSource.clip = Resources.Load("EventSoundEffects/" + name) as AudioClip;
		audioSource.Play();	
	}

	public virtual void Main()
	{		
	}
}
