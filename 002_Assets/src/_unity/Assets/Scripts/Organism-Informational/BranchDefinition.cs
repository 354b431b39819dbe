/*
 * Serializable branch as an ordered list of parts. Cloning calls each part's Clone, so the copy
 * shares no part objects with the source.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class BranchDefinition: IClonable {
	public List<BranchPartDefinition> parts;
	public BranchDefinition() {
		parts = new List<BranchPartDefinition>();
	}

	public virtual object Clone()
	{
		BranchDefinition newDefinition = new BranchDefinition();
		foreach (BranchPartDefinition part in parts) {
			newDefinition.parts.Add((BranchPartDefinition)part.Clone());
		}
		return newDefinition;
	}
}
