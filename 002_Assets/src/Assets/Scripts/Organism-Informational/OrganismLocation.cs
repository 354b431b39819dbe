// Where a child sits on an organism: PlantLocation (stem and branch parts) or AnimalLocation (torso parts).
using System;

/// <summary>
/// Holds no data of its own.
/// </summary>
[Serializable]
public class OrganismLocation
{
}
