/*
 * Serializable pair of loudness and pitches; Clone returns a new object that shares the same
 * pitches array.
 */
using UnityEngine;

[System.Serializable]
public class SoundDefinition {

	public float loudness;
	public float[] pitches;

	public SoundDefinition(float loudness, float[] pitches){
		this.loudness = loudness;
		this.pitches = pitches;
	}

	public virtual SoundDefinition Clone(){
		return new SoundDefinition(loudness, pitches);
	}
}
