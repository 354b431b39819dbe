/// <summary>
/// Reasons recorded per species when a plant, particle or animal dies or is removed.
/// </summary>
public enum DeathCause
{
    OldAge,
    Eaten,
    DamagedByLowTemperature,
    DamagedByHighTemperature,
    DamagedByWind,
    NotEnoughWater,
    NotEnoughGroundWater,
    NotEnoughSeaWater,
    NotEnoughSunLight,
    GroundTooHard,
    NotEnoughEnergyForOffspring,
    NothingToEat,
    NotEnoughSpace,
    Exterminated
}
