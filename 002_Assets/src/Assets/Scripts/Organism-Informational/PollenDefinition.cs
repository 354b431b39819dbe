/*
 * Serializable pollen definition with only the inherited releasable parts and size.
 */
using System;

[Serializable]
public class PollenDefinition: ReleasableDefinition {
	public PollenDefinition() {
		
	}
}
