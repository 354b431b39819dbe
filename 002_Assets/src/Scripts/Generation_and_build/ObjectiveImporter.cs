/*
 * Declares an empty serializable class with no fields or methods.
 */
#pragma warning disable 1591

	[System.Serializable]
	public class ObjectiveImporter
	{
	}
