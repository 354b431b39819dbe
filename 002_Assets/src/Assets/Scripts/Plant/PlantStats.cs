/*
 * Static helpers map temperatures linearly onto proportions and back: (t + 50) / 100, so -10 gives
 * 0.4.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlantStats : MonoBehaviour
{
    public static float TemperatureToProportion(float temperature)
    {
        return (temperature + 50f) / 100f;
    }

    public static float ProportionToTemperature(float proportion)
    {
        return proportion * 100f - 50f;
    }
}
