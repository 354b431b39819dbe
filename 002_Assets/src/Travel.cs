/*
 * Tracks one animal's move between two cells of the 10x10 grid, where a cell's index is its tens
 * digit times ten plus its units digit. Each Progress call adds the animal's speed to progress.
 * GetProgressOfYesterday reports the value before the latest step. The direction is fixed at
 * construction from the two indices.
 */
using System;
using UnityEngine;

[Serializable]
public class Travel
{
    // Fields
    public LivingAnimal animal;
    public int sourceCellIndex;
    public int goalCellIndex;
    public float progress;
    public int currentDuration;
    public WindDirection direction;
    /// <summary>
    /// Replaced by animal.speed in the constructor, so animal must not be null.
    /// </summary>
    public float stepSize = 0.25f;
    public bool finished;

    // Constructor
    public Travel(LivingAnimal animal, int sourceCellIndex, int goalCellIndex) {
        this.animal = animal;
        stepSize = animal.speed;
        this.sourceCellIndex = sourceCellIndex;
        this.goalCellIndex = goalCellIndex;
        progress = 0;
        currentDuration = 0;
        direction = FigureOutTravelDirectionFromCellIndices(sourceCellIndex, goalCellIndex);
    }

    // Methods
    public virtual void Progress() {
        progress = progress + stepSize;
    }

    public virtual float GetProgressOfYesterday() {
        if (finished && progress >= 1)
            return 1;
        // Subtracting one step undoes the latest Progress, and the result is capped at 1: progress
        // 1.5 with step 0.25 gives 1.25, so 1 is returned.
        if (progress - stepSize < 1)
            return progress - stepSize;
        return 1;
    }

    public virtual Travel Clone() {
        // Only progress is copied over; finished and currentDuration start at their defaults in
        // the clone.
        Travel clone = new Travel(animal, sourceCellIndex, goalCellIndex);
        clone.progress = progress;
        return clone;
    }

    // Static methods
    public static WindDirection FigureOutTravelDirectionFromCellIndices(int sourceCellIndex, int goalCellIndex) {
        Vector2 sourceCoords = new Vector2(Mathf.Round(sourceCellIndex / 10), sourceCellIndex % 10);
        Vector2 goalCoords = new Vector2(Mathf.Round(goalCellIndex / 10), goalCellIndex % 10);
        // x is the tens digit and y the units digit. A larger goal x means West, a larger goal y
        // means North, and identical cells give North.
        if (sourceCoords.x < goalCoords.x) {
            if (sourceCoords.y < goalCoords.y)
                return WindDirection.NorthWest;
            if (sourceCoords.y > goalCoords.y)
                return WindDirection.SouthWest;
            return WindDirection.West;
        }
        if (sourceCoords.x > goalCoords.x) {
            if (sourceCoords.y < goalCoords.y)
                return WindDirection.NorthEast;
            if (sourceCoords.y > goalCoords.y)
                return WindDirection.SouthEast;
            return WindDirection.East;
        }
        if (sourceCoords.y < goalCoords.y)
            return WindDirection.North;
        if (sourceCoords.y > goalCoords.y)
            return WindDirection.South;
        return WindDirection.North;
    }
}
