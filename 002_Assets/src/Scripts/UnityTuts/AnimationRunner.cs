/*
 * At Start, sets the clip to legacy and looping and registers it on the object's Animation
 * component as "Default Take". The first Update then plays it, and InvokeRepeating calls Play
 * again every four seconds after an initial four-second wait.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Serializable]
public partial class AnimationRunner : MonoBehaviour
{
	public AnimationClip animationClip;
	public bool playing;

	public virtual void Start()
	{
		// The legacy Animation component plays only clips marked legacy.
		this.animationClip.legacy = true;
		this.animationClip.wrapMode = WrapMode.Loop;

		var anim = this.gameObject.GetComponent<Animation>();
		Debug.Log("animation component" + anim);
		Debug.Log("animation clip" + animationClip);
		
		anim.clip = animationClip;

		anim.AddClip(animationClip, "Default Take");
		
		// Calls StartPlaying by name, so renaming that method breaks the repeat. Each repeat
		// restarts playback whatever playing holds.
		this.InvokeRepeating("StartPlaying", 4, 4);
	}

	public virtual void Update()
	{
		if (!this.playing) {
			this.StartPlaying();
		}
	}

	public virtual void StartPlaying()
	{
		this.gameObject.GetComponent<Animation>().Play("Default Take");
		Debug.Log("started playing animation");
		this.playing = true;
	}
}
