/// <summary>
/// Holds one animal's daily state (energy, pregnancy, eating and crying flags, instinct
/// bookkeeping) along with the stats derived from its AnimalDefinition. The constructor fills those
/// stats through AnimalStatsCalculator unless told to skip them. LiveADay drains energy and health
/// and marks pregnancy or dying. Eat and Cry set per-tick flags. GiveBirth builds an offspring by
/// copying the parent's stats instead of recalculating them. CreateJsonRepresentation serialises
/// the definition summary, life values and instincts.
/// </summary>
[System.Serializable]
public class LivingAnimal : LifeForm, IWorldCellContent
{
    public AnimalDefinition definition;

    /// <summary>
    /// Current stored energy; Eat raises it, and LiveADay lowers it and spends it on reproduction.
    /// </summary>
    public float energy = 5f;
    public bool canWalk;
    public bool canEat;
    public bool eatsPlants;
    public bool eatsMeat;
    public bool pregnant;
    public bool crying;
    public bool eating;
    public bool eaten;
    public bool eatingFromOtherCell;
    public WindDirection eatDirection;

    /// <summary>
    /// The buffer and reproduction cost work together: reproduction only happens when energy
    /// exceeds their sum (5 + 12 = 17 by default), so at least the buffer remains afterwards.
    /// </summary>
    public float energyBufferSize = 5f;
    public float energyNeededToReproduce = 12f;
    /// <summary>
    /// Starts at -1 and is replaced by the calculator value in UpdateStats, or copied from the
    /// parent in GiveBirth.
    /// </summary>
    public float energyCreatedFromOneMeal = -1f;

    public float dailyEnergyLoss = 0.1f;
    public float dailyHealthLoss;
    public float dailyHealthLossWhileStarving = 0.5f;

    public float speed = 0.25f;
    public float lowestDetectablePitch = -1f;
    public float highestDetectablePitch = -1f;
    public float lowestDetectableColor = -1f;
    public float highestDetectableColor = -1f;
    public float closestHearingDistance;
    public float furthestHearingDistance;
    public float closestSeeingDistance;
    public float furthestSeeingDistance;

    public int indexOfCurrentlyActiveInstinct = -1;
    public int instinctivelyInterestedInCellWithIndex = -1;
    public InstinctAction lastInstinctAction;
    public bool actionIsInstinctivelyPrioritized;

    public SoundDefinition crySound;
    public int ageAtLastCry = -1;
    public float highestMouthHeight;

    /// <summary>
    /// Passing skipStats = true leaves every stat at its field default; GiveBirth does this and
    /// then copies the parent's stats itself.
    /// </summary>
    public LivingAnimal(AnimalDefinition definition, bool skipStats)
    {
        this.definition = definition;
        if (!skipStats)
            UpdateStats();
    }

    /// <summary>
    /// Recomputes every derived stat from the current definition, so it must be called again after
    /// the definition's body parts change.
    /// </summary>
    public virtual void UpdateStats()
    {
        AnimalStatsCalculator calculator = new AnimalStatsCalculator();
        calculator.Calculate(definition);
        canWalk = calculator.canWalk;
        canEat = calculator.canEat;
        eatsPlants = calculator.eatsPlants;
        eatsMeat = calculator.eatsMeat;
        speed = calculator.speed;
        stepSound = calculator.stepSound;

        lowestDetectablePitch = calculator.lowestDetectablePitch;
        highestDetectablePitch = calculator.highestDetectablePitch;
        lowestDetectableColor = calculator.lowestDetectableColor;
        highestDetectableColor = calculator.highestDetectableColor;
        closestHearingDistance = calculator.closestHearingDistance;
        furthestHearingDistance = calculator.furthestHearingDistance;
        closestSeeingDistance = calculator.closestSeeingDistance;
        furthestSeeingDistance = calculator.furthestSeeingDistance;

        crySound = calculator.crySound;

        energyCreatedFromOneMeal = calculator.energyCreatedFromOneMeal;
        highestMouthHeight = calculator.highestMouthHeight;
    }

    /// <summary>
    /// The starving branch and the reproduction branch are exclusive. Example with defaults: energy
    /// 17.2 minus 0.1 is 17.1, which is above 17, so energy drops to 5.1 and pregnant is set.
    /// Energy 1.05 falls to 0.95, so energy becomes 0 and health loses an extra 0.5. Age rises by
    /// one on every call, including the day the animal is marked dying.
    /// </summary>
    public virtual void LiveADay()
    {
        energy -= dailyEnergyLoss;
        health -= dailyHealthLoss;

        //starving causes damage (starving = means not eating enough)
        if (energy <= 1)
        {
            energy = 0;
            health -= dailyHealthLossWhileStarving;
        }
        //energy above buffer size gets gotten ridden of by reproduction if possible.
        //Buffer ensures that animal does not starve by always reproducing
        else if (energy > energyBufferSize + energyNeededToReproduce)
        {
            energy -= energyNeededToReproduce;
            pregnant = true;
        }

        //health smaller than 0, animal is going to die
        if (health < 0)
            dying = true;

        age++;
    }

    /// <summary>
    /// Adds one meal's worth of energy with no upper cap; any surplus is only drained later,
    /// through reproduction in LiveADay.
    /// </summary>
    public virtual void Eat(bool eatingFromOtherCell)
    {
        energy += energyCreatedFromOneMeal;
        eating = true;

        this.eatingFromOtherCell = eatingFromOtherCell;
    }

    public virtual void Cry()
    {
        crying = true;
        UnityEngine.Debug.Log("call 1");

        // A prioritised instinct is only released when the last instinct action was a cry, so
        // crying for another reason keeps the current priority.
        if (lastInstinctAction == InstinctAction.Cry && actionIsInstinctivelyPrioritized)
            actionIsInstinctivelyPrioritized = false;

        ageAtLastCry = age;
    }

    /// <summary>
    /// Clears pregnancy and returns a new animal built on a clone of the parent's definition, with
    /// skipStats set so the derived stats are copied rather than recalculated. Energy and the
    /// per-tick flags are not copied, so the offspring starts from the field defaults, for example
    /// energy 5.
    /// </summary>
    public virtual LivingAnimal GiveBirth()
    {
        pregnant = false;

        LivingAnimal created = new LivingAnimal((AnimalDefinition) definition.Clone(), true);
        created.canWalk = canWalk;
        created.canEat = canEat;
        created.eatsPlants = eatsPlants;
        created.eatsMeat = eatsMeat;
        created.speed = speed;
        created.stepSound = stepSound;

        created.lowestDetectablePitch = lowestDetectablePitch;
        created.highestDetectablePitch = highestDetectablePitch;
        created.lowestDetectableColor = lowestDetectableColor;
        created.highestDetectableColor = highestDetectableColor;
        created.closestHearingDistance = closestHearingDistance;
        created.furthestHearingDistance = furthestHearingDistance;
        created.closestSeeingDistance = closestSeeingDistance;
        created.furthestSeeingDistance = furthestSeeingDistance;

        created.crySound = crySound;

        created.energyCreatedFromOneMeal = energyCreatedFromOneMeal;
        created.highestMouthHeight = highestMouthHeight;

        return created;
    }

    public virtual string CreateJsonRepresentation()
    {
        string result = "{\"description\":\"" + definition.CreateMinifiedDescription() + "\",";
        result += "\"age\":" + age + ",";
        // Numbers use the invariant culture so the decimal separator is always a dot, as JSON
        // requires, whatever the system locale.
        result += "\"energy\":" + energy.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
        result += "\"health\":" + health.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
        result += "\"maximumHealth\":" + maximumHealth.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
        result += "\"dying\":" + JSONTools.BoolToJSON(dying) + ",";
        result += "\"maximumAge\":" + maximumAge + ",";
        result += "\"manuallyAdded\":" + JSONTools.BoolToJSON(manuallyAdded) + ",";
        result += "\"instincts\":[";
	    // Counts written instincts so that a comma goes before every entry except the first.
	    int i = 0;
		foreach  ( InstinctDefinition instinctDef  in  definition.instincts )
        {
            if (i > 0)
                result += ",";
            result += instinctDef.CreateJsonRepresentation();
            i++;
        }
        result += "]}";
        return result;
    }
}
