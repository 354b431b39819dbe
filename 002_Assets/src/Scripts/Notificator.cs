/// <summary>
/// Compares each new snapshot of plant and animal species with the previous one and records
/// notifications. A species that newly has living organisms produces a birth notification, or a
/// rise notification once it reaches the configured count. A species that newly has none produces
/// an extinction notification naming its most common recent death cause. ProcessNewState stores
/// per-species death causes and each call's living and extinct index lists. The next call relies on
/// both. GetLatestNotification hands out the newest notification once, while history keeps all of
/// them.
/// </summary>
[System.Serializable]
public class Notificator
{
    public UnityScript.Lang.Array history;
    public AbstractNotification lastNotification;

    /// <summary>
    /// These index arrays come from the previous ProcessNewState call and stay null until the first
    /// call; ArrayContains treats null as empty.
    /// </summary>
    public int[] indicesOfLivingPlantSpecies;
    public int[] indicesOfExtinctPlantSpecies;
    /// <summary>
    /// Populous indices are only ever added, never removed, so each species gets at most one rise
    /// notification.
    /// </summary>
    public UnityScript.Lang.Array indicesOfPopulousPlantSpecies;

    public int[] indicesOfLivingAnimalSpecies;
    public int[] indicesOfExtinctAnimalSpecies;
    public UnityScript.Lang.Array indicesOfPopulousAnimalSpecies;

    /// <summary>
    /// Maps a species index to an Array of its most recent DeathCause values, oldest first, trimmed
    /// to maximumDeathsToTrack entries.
    /// </summary>
    public System.Collections.Hashtable recentDeathCausesPlantSpecies;
    public System.Collections.Hashtable recentDeathCausesAnimalSpecies;
    public int maximumDeathsToTrack = 15;

    /// <summary>
    /// A value of 0 switches to birth notifications for every newly living species and disables
    /// rise notifications. Any other value disables birth notifications and enables a rise
    /// notification once a species reaches that many organisms. The same value is also the minimum
    /// peak population an extinct species needs to be reported.
    /// </summary>
    public int onlyNotificationsAboveNrOfOrganisms;

    public Notificator(int onlyNotificationsAboveNrOfOrganisms)
    {
        history = new UnityScript.Lang.Array();
        indicesOfPopulousPlantSpecies = new UnityScript.Lang.Array();
        indicesOfPopulousAnimalSpecies = new UnityScript.Lang.Array();

        recentDeathCausesPlantSpecies = new System.Collections.Hashtable();
        recentDeathCausesAnimalSpecies = new System.Collections.Hashtable();

        this.onlyNotificationsAboveNrOfOrganisms = onlyNotificationsAboveNrOfOrganisms;
    }

    /// <summary>
    /// Compares with object.Equals, so boxed ints match by value; for example, an int[] containing
    /// 3 matches the index 3.
    /// </summary>
    public virtual bool ArrayContains(System.Collections.IEnumerable array, object wantedItem)
    {
        if (array == null) return false;
        foreach (object item in array)
            if (object.Equals(item, wantedItem))
                return true;
        return false;
    }

    /// <summary>
    /// A species index is its position in the array passed in. Positions must stay stable between
    /// calls, because they are compared with the stored index lists and used as keys into the
    /// death-cause tables.
    /// </summary>
    public virtual void ProcessNewState(SpeciesDefinition[] plantSpecies, SpeciesDefinition[] animalSpecies, System.Collections.Hashtable deathCausesPlantSpecies, System.Collections.Hashtable deathCausesAnimalSpecies)
    {
        UnityScript.Lang.Array recentDeaths = null;

        foreach (System.Collections.DictionaryEntry deathCausesPair in deathCausesPlantSpecies)
        {
            recentDeaths = (UnityScript.Lang.Array)recentDeathCausesPlantSpecies[deathCausesPair.Key];

            if (recentDeaths == null)
            {
                recentDeathCausesPlantSpecies[deathCausesPair.Key] = new UnityScript.Lang.Array();
                recentDeaths = (UnityScript.Lang.Array)recentDeathCausesPlantSpecies[deathCausesPair.Key];
            }

            // Each value in the incoming table must be an enumerable of DeathCause.
            foreach (DeathCause cause in (System.Collections.IEnumerable)deathCausesPair.Value)
                recentDeaths.Push(cause);

            // Keeps only the newest entries. For example, 13 stored causes plus 4 new ones make
            // 17, so the two oldest are removed, leaving 15.
            while (((System.Collections.CollectionBase)recentDeaths).Count > maximumDeathsToTrack)
                ((System.Collections.CollectionBase)recentDeaths).RemoveAt(0);
        }

        foreach (System.Collections.DictionaryEntry deathCausesPair in deathCausesAnimalSpecies)
        {
            recentDeaths = (UnityScript.Lang.Array)recentDeathCausesAnimalSpecies[deathCausesPair.Key];

            if (recentDeaths == null)
            {
                recentDeathCausesAnimalSpecies[deathCausesPair.Key] = new UnityScript.Lang.Array();
                recentDeaths = (UnityScript.Lang.Array)recentDeathCausesAnimalSpecies[deathCausesPair.Key];
            }

            foreach (DeathCause cause in (System.Collections.IEnumerable)deathCausesPair.Value)
                recentDeaths.Push(cause);

            while (((System.Collections.CollectionBase)recentDeaths).Count > maximumDeathsToTrack)
                ((System.Collections.CollectionBase)recentDeaths).RemoveAt(0);
        }

        // Several notifications can be created in one call. All of them go to history, but
        // lastNotification ends up holding only the last one.
        AbstractNotification notification = null;

        // --- PLANT SPECIES ---
        UnityScript.Lang.Array currentlyLivingIndices = new UnityScript.Lang.Array();
        UnityScript.Lang.Array currentlyExtinctIndices = new UnityScript.Lang.Array();
        int index = 0;

        foreach (SpeciesDefinition species in plantSpecies)
        {
            if (species.numberOfLivingOrganisms > 0)
            {
                currentlyLivingIndices.Push(index);

                // On the first call the previous list is null, so every living species counts as
                // newly living.
                if (!ArrayContains(indicesOfLivingPlantSpecies, index) && onlyNotificationsAboveNrOfOrganisms == 0)
                {
                    notification = new SpeciesBirthNotification(species.name);
                    history.Push(notification);
                    lastNotification = notification;
                }

                if (onlyNotificationsAboveNrOfOrganisms != 0
                        && species.numberOfLivingOrganisms >= onlyNotificationsAboveNrOfOrganisms
                        && !ArrayContains(indicesOfPopulousPlantSpecies.ToBuiltin(typeof(int)), index))
                {
                    notification = new SpeciesRiseNotification(species.name, species.numberOfLivingOrganisms);
                    history.Push(notification);
                    lastNotification = notification;

                    indicesOfPopulousPlantSpecies.Push(index);
                }
            }
            else
            {
                currentlyExtinctIndices.Push(index);

                // The notification is sent only when the species was not already extinct in the
                // previous snapshot. On the first call, every species with no organisms and a high
                // enough peak is reported.
                if (!ArrayContains(indicesOfExtinctPlantSpecies, index) && species.peakNumberOfLivingOrganisms >= onlyNotificationsAboveNrOfOrganisms)
                {
                    // The death cause is looked up with the same index that keyed the death-cause
                    // table.
                    notification = new ExtinctionNotification(species.name, GetMostCommonDeathCauseForSpecies(index, true));
                    history.Push(notification);
                    lastNotification = notification;
                }
            }

            index++;
        }
        // Replaces the previous snapshot with this call's lists, so the next call compares against
        // them.
        indicesOfLivingPlantSpecies = currentlyLivingIndices.ToBuiltin(typeof(int)) as int[];
        indicesOfExtinctPlantSpecies = currentlyExtinctIndices.ToBuiltin(typeof(int)) as int[];


        // --- ANIMAL SPECIES ---
        currentlyLivingIndices = new UnityScript.Lang.Array();
        currentlyExtinctIndices = new UnityScript.Lang.Array();
        index = 0;

        foreach (SpeciesDefinition species in animalSpecies)
        {
            if (species.numberOfLivingOrganisms > 0)
            {
                currentlyLivingIndices.Push(index);

                if (!ArrayContains(indicesOfLivingAnimalSpecies, index) && onlyNotificationsAboveNrOfOrganisms == 0)
                {
                    notification = new SpeciesBirthNotification(species.name);
                    history.Push(notification);
                    lastNotification = notification;
                }

                if (onlyNotificationsAboveNrOfOrganisms != 0
                        && species.numberOfLivingOrganisms >= onlyNotificationsAboveNrOfOrganisms
                        && !ArrayContains(indicesOfPopulousAnimalSpecies.ToBuiltin(typeof(int)), index))
                {
                    notification = new SpeciesRiseNotification(species.name, species.numberOfLivingOrganisms);
                    history.Push(notification);
                    lastNotification = notification;

                    indicesOfPopulousAnimalSpecies.Push(index);
                }
            }
            else
            {
                currentlyExtinctIndices.Push(index);

                if (!ArrayContains(indicesOfExtinctAnimalSpecies, index) && species.peakNumberOfLivingOrganisms >= onlyNotificationsAboveNrOfOrganisms)
                {
                    notification = new ExtinctionNotification(species.name, GetMostCommonDeathCauseForSpecies(index, false));
                    history.Push(notification);
                    lastNotification = notification;
                }
            }

            index++;
        }
        indicesOfLivingAnimalSpecies = currentlyLivingIndices.ToBuiltin(typeof(int)) as int[];
        indicesOfExtinctAnimalSpecies = currentlyExtinctIndices.ToBuiltin(typeof(int)) as int[];
    }

    /// <summary>
    /// Returns the newest notification and clears it, so each one is handed out at most once; it
    /// returns null when nothing has arrived since the last read.
    /// </summary>
    public virtual AbstractNotification GetLatestNotification()
    {
        AbstractNotification notification = lastNotification;
        lastNotification = null;
        return notification;
    }

    /// <summary>
    /// Counts the species' tracked causes, ignoring OldAge. The first cause to reach a new highest
    /// count wins, so ties go to the cause that got there first. For example, [Eaten, OldAge,
    /// DamagedByWind, Eaten] gives Eaten. With no history, or only OldAge entries, the result is
    /// default(DeathCause).
    /// </summary>
    public virtual DeathCause GetMostCommonDeathCauseForSpecies(int speciesIndex, bool plantSpecies)
    {
        System.Collections.Hashtable causesCount = new System.Collections.Hashtable();

        System.Collections.IEnumerable history = null;
        if (plantSpecies)
            history = recentDeathCausesPlantSpecies[(object)speciesIndex] as System.Collections.IEnumerable;
        else
            history = recentDeathCausesAnimalSpecies[(object)speciesIndex] as System.Collections.IEnumerable;

        DeathCause highestCause = default(DeathCause);
        int currentHighest = 0;

        int currentCount = 0;
        int deathsCount = 0;
        if (history != null) foreach (DeathCause cause in history)
        {
            ++deathsCount;

            if (cause == DeathCause.OldAge)
                continue;

            if (causesCount[cause] == null)
            {
                causesCount[cause] = 1;
                currentCount = (int)causesCount[cause];
            }

            else
            {
                currentCount = (int)causesCount[cause];
                ++currentCount;
                causesCount[cause] = currentCount;
            }

            if (currentCount > currentHighest)
            {
                currentHighest = currentCount;
                highestCause = cause;
            }
        }

        return highestCause;
    }
}
