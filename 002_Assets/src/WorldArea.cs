/*
 * Holds one 10x10 grid of cells, indexed as row times ten plus column, and lists of living plants,
 * animals and particles with the cell index of each. Cells get default or scenario soil and
 * climate values and can be filled from JSON, cloned or serialized. UpdateLists must run after
 * cell contents change so the parallel arrays match the grid. Static helpers convert indices to
 * row and column coordinates to step to neighbours, move toward or away from a goal, measure
 * distances and map onto a 5x5 value grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

[Serializable]
public class WorldArea : IWorldCellContent
{
    // Fields
    public LivingPlant[] allPlants;
    /// <summary>
    /// Parallel to allPlants: entry k is the index in cells of allPlants[k]. The same pairing holds
    /// for particles and animals.
    /// </summary>
    public int[] cellIndicesOfPlants;
    public LivingParticle[] allParticles;
    public int[] cellIndicesOfParticles;
    public LivingAnimal[] allAnimals;
    public int[] cellIndicesOfAnimals;
    public WorldCell[] cells;
    public int ownDepth;
    public float sunLightFactor;
    
    // Constructor
    public WorldArea() {
        // 100 slots, one per cell of the 10x10 grid; they stay null until FillCells,
        // FillCellsWithValues or Clone assign them.
        cells = new WorldCell[100];
        sunLightFactor = 1;
    }

    // Methods
    public virtual void FillCellsWithValues(float[] softness, float[] shallowGroundWater, float[] deepGroundWater, float[] temperature, float[] windStrength) {
        int counter = 0;
        int fourTimesCounter = 0;
        foreach (WorldCell cell in cells) {
            // Each cell reads the value of the 5x5 square covering it, so every input array needs
            // at least 25 entries and each value is shared by a 2x2 block of cells.
            fourTimesCounter = ConvertFromMaxTenCoordinateSystemToMaxFiveCoordinateSystem(counter);
            cells[counter] = new WorldCell(softness[fourTimesCounter], shallowGroundWater[fourTimesCounter], deepGroundWater[fourTimesCounter], temperature[fourTimesCounter], windStrength[fourTimesCounter]);
            counter++;
        }
    }

    public virtual void FillCells() {
        int counter = 0;
        foreach (WorldCell cell in cells) {
            // Default cell: softness, both ground-water levels and temperature are 1, and wind
            // strength is 0.
            cells[counter] = new WorldCell(1, 1, 1, 1, 0);
            counter++;
        }
    }

    public virtual WorldArea Clone() {
        WorldArea clone = new WorldArea();
        clone.sunLightFactor = sunLightFactor;
        clone.ownDepth = ownDepth;
        int counter = 0;
        foreach (WorldCell cell in cells) {
            // WorldCell.Clone shares plant, animal and particle objects, so the clone's lists
            // refer to the same living things as this area. Every cell must be non-null here.
            clone.cells[counter] = cell.Clone();
            counter++;
        }
        clone.UpdateLists();
        return clone;
    }

    public virtual void UpdateLists() {
        UnityScript.Lang.Array plantArray = new UnityScript.Lang.Array();
        UnityScript.Lang.Array plantArrayIndex = new UnityScript.Lang.Array();
        UnityScript.Lang.Array particleArray = new UnityScript.Lang.Array();
        UnityScript.Lang.Array particleArrayIndex = new UnityScript.Lang.Array();
        UnityScript.Lang.Array animalArray = new UnityScript.Lang.Array();
        UnityScript.Lang.Array animalArrayIndex = new UnityScript.Lang.Array();
        int i = 0;
        // Cells are scanned in index order, so each list and its index array stay aligned and
        // sorted by cell index.
        foreach (WorldCell cell in cells) {
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(cell.plant, null))
                if (cell.plant.GetType() == typeof(LivingPlant)) {
                    plantArray.Push(cell.plant);
                    plantArrayIndex.Push(i);
                }
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(cell.animal, null))
                if (cell.animal.GetType() == typeof(LivingAnimal)) {
                    // Eaten animals remain in their cell but are excluded from allAnimals.
                    if (!cell.animal.eaten) {
                        animalArray.Push(cell.animal);
                        animalArrayIndex.Push(i);
                    }
                }
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(cell.particles, null)) 
                if (cell.particles.Length > 0) {
                    // A cell holding several particles adds its index once per particle.
                    foreach (LivingParticle particle in cell.particles) {
                        particleArray.Push(particle);
                        particleArrayIndex.Push(i);
                    }
                }
            i++;
        }
        allPlants = plantArray.ToBuiltin(typeof(LivingPlant)) as LivingPlant[];
        allParticles = particleArray.ToBuiltin(typeof(LivingParticle)) as LivingParticle[];
        allAnimals = animalArray.ToBuiltin(typeof(LivingAnimal)) as LivingAnimal[];
        cellIndicesOfPlants = plantArrayIndex.ToBuiltin(typeof(int)) as int[];
        cellIndicesOfParticles = particleArrayIndex.ToBuiltin(typeof(int)) as int[];
        cellIndicesOfAnimals = animalArrayIndex.ToBuiltin(typeof(int)) as int[];
    }

    public virtual int FindLeastCrowdedRow() {
        int cellIndex;
        int emptyCells;
        int leastCrowdedRow = 0;
        int mostEmptyCells = 0;
        // Rows are tried from the centre outward (5, 4, 6, 3, 7, 2, 8, 1, 9); row 0 is never
        // considered.
        for (int i = 0, rowCount = new int[] {5, 4, 6, 3, 7, 2, 8, 1, 9}.Length; i < rowCount; i++) {
            emptyCells = 0;
            for (int j = 0, columnCount = new int[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9}.Length; j < columnCount; j++) {
                cellIndex = new int[] {5, 4, 6, 3, 7, 2, 8, 1, 9}[i] * 10 + new int[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9}[j];
                if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(cells[cellIndex].plant, null))
                    emptyCells++;
            }
            // A row with no plant in any of its ten cells is returned at once.
            if (emptyCells == 10)
                return new int[] {5, 4, 6, 3, 7, 2, 8, 1, 9}[i];
            // The strict comparison keeps the earlier, more central row on ties, and the result
            // stays 0 if every visited row is full. Example: row 5 with 3 free cells and row 4
            // with 7 gives 4, unless a later row is entirely free.
            if (emptyCells > mostEmptyCells) {
                leastCrowdedRow = new int[] {5, 4, 6, 3, 7, 2, 8, 1, 9}[i];
                mostEmptyCells = emptyCells;
            }
        }
        return leastCrowdedRow;
    }

    public virtual int FindEmptyCellInRow(int rowIndex) {
        int cellIndex;
        // Columns are checked from the middle outward, so in row 3 the order is 35, 34, 36, 33 and
        // so on. Column 0 is skipped, and 0 is returned when every checked cell has a plant.
        for (int i = 0, columnCount = new int[] {5, 4, 6, 3, 7, 2, 8, 1, 9}.Length; i < columnCount; i++) {
            cellIndex = rowIndex * 10 + new int[] {5, 4, 6, 3, 7, 2, 8, 1, 9}[i];
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(cells[cellIndex].plant, null))
                return cellIndex;
        }
        return 0;
    }
    
    public virtual WorldCell FindCellWithNoAnimalsAdjacentToCellWithIndex(int index) {
        // The shuffle below reorders the directions so neighbours are tried in a random order.
        // Only the animal slot is checked, not plants.
        WindDirection[] directions = System.Enum.GetValues(typeof(WindDirection)) as WindDirection[];
        for (int i = directions.Length - 1; i > 0; i--) {
            int rnd = UnityEngine.Random.Range(0, i);
            var tempi = directions[i];
			directions[i] = directions[rnd];
			directions[rnd] = tempi;
        }
        WorldCell foundCell = null;
        int potentialCellIndex;
        foreach (WindDirection direction in directions) {
            potentialCellIndex = StepFromCellWithIndexInDirection(index, direction);
            // -1 marks a step off the grid and is skipped. The first neighbour without an animal
            // is returned, and null means every on-grid neighbour holds an animal.
            if (potentialCellIndex != -1) {
                foundCell = cells[potentialCellIndex];
                if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(foundCell.animal, null))
                    return foundCell;
            }
        }
        return null;
    }

    public virtual LifeForm[] GetAllLifeForms() {
        UnityScript.Lang.Array lifeFormArray = new UnityScript.Lang.Array();
        // Reads the lists built by UpdateLists, so it reflects the grid as of the last UpdateLists
        // call. Plants come before animals, and particles are not included.
        foreach (LivingPlant plant in allPlants)
            lifeFormArray.Push(plant);
        foreach (LivingAnimal animal in allAnimals)
            lifeFormArray.Push(animal);
        return lifeFormArray.ToBuiltin(typeof(LifeForm)) as LifeForm[];
    }
    
    public virtual string CreateJsonRepresentation() {
        var json = "[";
        foreach (WorldCell cell in cells) {
            // Null cells are left out; each written cell is followed by a comma.
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(cell, null))
                json = json + cell.CreateJsonRepresentation() + ",";
        }
        // Remove trailing "," and add trailing "]":
        json = json.Substring(0, json.Length - 1) + "]";
        return json;
    }
    
    // Static methods
    public static int StepFromCellWithIndexInDirection(int index, WindDirection direction) {
        int newIndex = index;
        // East adds one. A result ending in 0 means the step wrapped into the next row (for
        // example, 39 becomes 40), so -1 is returned.
        if (direction == WindDirection.East) {
            newIndex++;
            if (newIndex % 10 == 0)
                newIndex = -1;
            return newIndex;
        }
        if (direction == WindDirection.West) {
            newIndex--;
            // West subtracts one; a result ending in 9, such as 40 becoming 39, means the step
            // left the row.
            if (newIndex % 10 == 9)
                newIndex = -1;
            return newIndex;
        }
        // North moves up one row (minus 10) and South moves down one (plus 10); leaving the range
        // 0 to 99 gives -1.
        if (direction == WindDirection.North) {
            newIndex = newIndex - 10;
            if (newIndex < 0)
                newIndex = -1;
            return newIndex;
        }
        if (direction == WindDirection.South) {
            newIndex = newIndex + 10;
            if (newIndex > 99)
                newIndex = -1;
            return newIndex;
        }
        // Diagonals take the vertical step first, then the horizontal one, passing -1 through. For
        // example, 45 NorthWest goes to 35, then 34.
        if (direction == WindDirection.NorthWest) {
            newIndex = StepFromCellWithIndexInDirection(newIndex, WindDirection.North);
            if (newIndex != -1)
                return StepFromCellWithIndexInDirection(newIndex, WindDirection.West);
            else
                return newIndex;
        }
        if (direction == WindDirection.NorthEast) {
            newIndex = StepFromCellWithIndexInDirection(newIndex, WindDirection.North);
            if (newIndex != -1)
                return StepFromCellWithIndexInDirection(newIndex, WindDirection.East);
            else
                return newIndex;
        }
        if (direction == WindDirection.SouthWest) {
            newIndex = StepFromCellWithIndexInDirection(newIndex, WindDirection.South);
            if (newIndex != -1)
                return StepFromCellWithIndexInDirection(newIndex, WindDirection.West);
            else
                return newIndex;
        }
        if (direction == WindDirection.SouthEast) {
            newIndex = StepFromCellWithIndexInDirection(newIndex, WindDirection.South);
            if (newIndex != -1)
                return StepFromCellWithIndexInDirection(newIndex, WindDirection.East);
            else
                return newIndex;
        }
        return 0;
    }
    
    public static int MoveInDirectionOfCell(int currentCellIndex, int goalCellIndex, int stepSize, bool inverted) {
        // Row is the tens digit and column the units digit; Floor acts on a quotient that is
        // already an integer.
        Vector2 currentCoords = new Vector2(Mathf.Floor(currentCellIndex / 10), currentCellIndex % 10);
        Vector2 goalCoords = new Vector2(Mathf.Floor(goalCellIndex / 10), goalCellIndex % 10);
        Vector2 differenceVector = goalCoords - currentCoords;
        // Inverted reverses the vector so the move goes away from the goal.
        if (inverted)
            differenceVector = -1 * differenceVector; 
        
        // Each axis is clamped to stepSize separately, so a diagonal move covers up to stepSize in
        // both row and column.
        if (differenceVector.x > stepSize)
            differenceVector.x = stepSize;
        else 
            if (differenceVector.x < -stepSize)
                differenceVector.x = -stepSize;
        
        if (differenceVector.y > stepSize)
            differenceVector.y = stepSize;
        else 
            if (differenceVector.y < -stepSize)
                differenceVector.y = -stepSize;
        
        currentCoords = currentCoords + differenceVector;
        
        // Coordinates are clamped to 0..9 so the result is a grid index. Example: 22 toward 55
        // with step 1 gives difference (3,3), clamped to (1,1), result 33; inverted, the result is
        // 11.
        if (currentCoords.x > 9)
            currentCoords.x = 9;
        else if (currentCoords.x < 0)
            currentCoords.x = 0;
        
        if (currentCoords.y > 9)
            currentCoords.y = 9;
        else if (currentCoords.y < 0)
            currentCoords.y = 0;

        return (int)currentCoords.x*10 + (int)currentCoords.y;
    }

    public static int FindGoalOppositeToCell(int currentCellIndex, int goalCellIndex, int distance) {
        // The away direction is recomputed from each new position, and edge clamping can stop
        // movement early. Example: 44 away from 46 with distance 2 goes to 43, then 42. A distance
        // of 0 or less returns the start cell.
        for (int i = 0; i < distance; i++) 
            currentCellIndex = MoveInDirectionOfCell(currentCellIndex, goalCellIndex, 1, true);
        return currentCellIndex;
    }

    public static float DistanceBetweenTwoCells(int cellA, int cellB) {
        Vector2 cellCoordsA = new Vector2(Mathf.Floor(cellA / 10), cellA % 10);
        Vector2 cellCoordsB = new Vector2(Mathf.Floor(cellB / 10), cellB % 10);
        // Euclidean distance in row and column units: cells 0 and 34 are (0,0) and (3,4), so they
        // are 5 apart.
        return (Vector2.Distance(cellCoordsA, cellCoordsB));
    }

    public static WindDirection GetRandomWindDirection() {
        var array = (System.Enum.GetValues(typeof(WindDirection)) as WindDirection[]);
        // Both bounds are floats here, so Range returns a float in [0, Length-1] that the cast
        // truncates to an index.
        return array[(int)UnityEngine.Random.Range(0, Mathf.Round(array.Length - 1))];
    }

    public static int ConvertFromMaxTenCoordinateSystemToMaxFiveCoordinateSystem(int originalIndex) {
        int row = (int)Mathf.Floor(originalIndex / 10);
        int column = originalIndex - row * 10;
        // Halving row and column maps onto a 5x5 grid: 37 is row 3, column 7, giving 1*5 + 3 = 8.
        return (int)Mathf.Floor(row / 2) * 5 + (int)Mathf.Floor(column / 2);
    }
    
    public static WorldArea JsonToWorldArea(JSONArray jsonContent, ScenarioDefinition scenario, Hashtable bodyPartBundles, string bodyPartFolder, int areaIndex = 0) {
        WorldArea worldArea = new WorldArea();
        worldArea.FillCells();
        // areaIndex 1 and 2 select those scenario value sets, and any other value uses set 0; this
        // replaces every cell FillCells created.
        if (areaIndex == 1) worldArea.FillCellsWithValues(scenario.softness1, scenario.shallowGroundWater1, scenario.deepGroundWater1, scenario.temperature1, scenario.windStrength1);
        else if (areaIndex == 2) worldArea.FillCellsWithValues(scenario.softness2, scenario.shallowGroundWater2, scenario.deepGroundWater2, scenario.temperature2, scenario.windStrength2);
        else worldArea.FillCellsWithValues(scenario.softness0, scenario.shallowGroundWater0, scenario.deepGroundWater0, scenario.temperature0, scenario.windStrength0);
        int i = 0;
        // Each JSON entry fills the cell at the same position, in the shape
        // WorldCell.CreateJsonRepresentation writes. Soil and climate values come from the
        // scenario, not the JSON.
        foreach(JSONClass cellJsonContent in jsonContent) {
            JSONClass plantJson = cellJsonContent["plant"] as JSONClass;
            string body = plantJson["description"];
            WorldCell cell = worldArea.cells[i];
            if (body != null) {
                int age = UnityScript.Lang.UnityBuiltins.parseInt((string)plantJson["age"]);
                float health = UnityScript.Lang.UnityBuiltins.parseFloat((string)plantJson["health"]);
                int maximumAge = UnityScript.Lang.UnityBuiltins.parseInt((string)plantJson["maximumAge"]);
                float maximumHealth = UnityScript.Lang.UnityBuiltins.parseFloat((string)plantJson["maximumHealth"]);
                bool manuallyAdded = JSONTools.JSONToBool(plantJson["manuallyAdded"]);
                // The plant is built from the cell's wind, temperature and ground water and the
                // area's sunlight factor. Its saved age, health and limits are then set from the
                // JSON.
                LivingPlant plant = new LivingPlant(MinifiedDescription.MinifiedDescriptionToPlant(body, bodyPartBundles, bodyPartFolder), cell.windStrength, cell.temperature, cell.shallowGroundWater, cell.deepGroundWater, worldArea.sunLightFactor, false);
                plant.age = age;
                plant.health = health;
                plant.maximumAge = maximumAge;
                plant.maximumHealth = maximumHealth;
                plant.manuallyAdded = manuallyAdded;
                var finishedEnergies = new List<float>();
                foreach (var energy in plantJson["energySavedPerFruit"].Childs)
                    finishedEnergies.Add(UnityScript.Lang.UnityBuiltins.parseFloat(energy.ToString().Substring(1, energy.ToString().Length-2)));
                plant.energySavedPerFruit = finishedEnergies.ToArray();
                cell.plant = plant;
            }
            JSONClass animalJson = cellJsonContent["animal"] as JSONClass;
            string animalBody = animalJson["description"];
            if (animalBody != null) {
                int age = UnityScript.Lang.UnityBuiltins.parseInt((string)animalJson["age"]);
                float health = UnityScript.Lang.UnityBuiltins.parseFloat((string)animalJson["health"]);
                int maximumAge = UnityScript.Lang.UnityBuiltins.parseInt((string)animalJson["maximumAge"]);
                float maximumHealth = UnityScript.Lang.UnityBuiltins.parseFloat((string)animalJson["maximumHealth"]);
                bool manuallyAdded = JSONTools.JSONToBool(animalJson["manuallyAdded"]);
                float energy = UnityScript.Lang.UnityBuiltins.parseFloat((string)animalJson["energy"]);
                LivingAnimal animal = new LivingAnimal(MinifiedDescription.MinifiedDescriptionToAnimal(animalBody, bodyPartBundles, bodyPartFolder), false);
                animal.age = age;
                animal.health = health;
                animal.maximumAge = maximumAge;
                animal.maximumHealth = maximumHealth;
                animal.manuallyAdded = manuallyAdded;
                animal.energy = energy;
                var instincts = new List<InstinctDefinition>();
                // Instincts are parsed one by one and replace the instincts array on the animal's
                // definition.
                foreach (JSONClass instinctJson in animalJson["instincts"].Childs) {
                    var newInstinct = InstinctDefinition.JsonToInstinct(instinctJson);
                    instincts.Add(newInstinct);
                }
                animal.definition.instincts = instincts.ToArray();    
                cell.animal = animal;
            }
            i++;
        }
        // Lists are rebuilt once after all cells are filled, so the returned area is ready for
        // GetAllLifeForms.
        worldArea.UpdateLists();
        return worldArea;
    }
}
