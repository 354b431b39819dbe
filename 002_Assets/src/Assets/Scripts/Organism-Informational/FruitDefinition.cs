/*
 * Serializable data for releasable parts: a releasable definition holds a part array and a size,
 * and each part holds a diameter and an empty Hash of children.
 */
using Boo.Lang;
using System;

[Serializable]
public class ReleasableDefinition {
	public ReleasablePartDefinition[] parts;

	public float size;

}

[Serializable] 
public class ReleasablePartDefinition {
	public float diameter;

	public Hash children;

	public ReleasablePartDefinition(float diameter) {
		children = new Hash();
		this.diameter = diameter;
	}
}

[Serializable]
public class FruitDefinition: ReleasableDefinition {
	public FruitDefinition(float size) {
		this.size = size;
	}
}
