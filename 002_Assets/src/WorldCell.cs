/*
 * Holds one grid square's contents, a plant slot, an animal and a particle array, together with
 * its soil and climate values. Particles are added and removed by replacing the array. Cloning
 * copies the values but shares the contents. The JSON written covers only the plant and animal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

[Serializable]
public class WorldCell
{
    // Fields
    public bool bottomLevel;
    public IWorldCellContent plant;
    public LivingAnimal animal;
    /// <summary>
    /// Null until the first AddParticle; RemoveParticle needs it to be non-null.
    /// </summary>
    public LivingParticle[] particles;
    public float softness;
    public float shallowGroundWater;
    public float deepGroundWater;
    public float temperature;
    public float windStrength;
    
    // Constructor
    public WorldCell(float softness, float shallowGroundWater, float deepGroundWater, float temperature, float windStrength) {
        bottomLevel = true;
        this.softness = softness;
        this.shallowGroundWater = shallowGroundWater;
        this.deepGroundWater = deepGroundWater;
        this.temperature = temperature;
        this.windStrength = windStrength;
    }

    // Methods
    public virtual void AddParticle(LivingParticle particle) {
        if (Boo.Lang.Runtime.RuntimeServices.op_Equality(particles, null)) {
            particles = new LivingParticle[1];
            particles[0] = particle;
        }
        else {
            // The existing particles are copied into a new array with the new one appended, so an
            // array obtained earlier keeps its old contents.
            UnityScript.Lang.Array array = new UnityScript.Lang.Array((System.Collections.IEnumerable)particles);
            array.Push(particle);
            particles = array.ToBuiltin(typeof(LivingParticle)) as LivingParticle[];
        }
    }

    public virtual void RemoveParticle(LivingParticle particleToRemove) {
        UnityScript.Lang.Array particleArray;
        particleArray = new UnityScript.Lang.Array();
        foreach (LivingParticle particle in particles) { 
            // Every entry equal to the given particle is dropped, not only the first.
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(particle, particleToRemove)) 
                particleArray.Push(particle); 
        }
        particles = particleArray.ToBuiltin(typeof(LivingParticle)) as LivingParticle[];
    }

    public virtual WorldCell Clone() {
        WorldCell clone = new WorldCell(softness, shallowGroundWater, deepGroundWater, temperature, windStrength);
        clone.bottomLevel = bottomLevel;
        // Plant, animal and the particle array are shared with the original, not copied.
        clone.plant = plant;
        clone.animal = animal;
        clone.particles = particles;
        clone.softness = softness;
        clone.shallowGroundWater = shallowGroundWater;
        clone.deepGroundWater = deepGroundWater;
        clone.temperature = temperature;
        return clone;
    }

    public virtual string CreateJsonRepresentation() {
        string json = "{";
        json = json + "\"plant\":";
        // Only a LivingPlant is serialized; any other content in the plant slot, like an empty
        // slot, is written as {}.
        LivingPlant plnt = plant as LivingPlant;
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(plnt, null))
            json = json + plnt.CreateJsonRepresentation();
        else
            json = json + "{}";
        json = json + ", \"animal\":";
        LivingAnimal anml = animal as LivingAnimal;
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(anml, null))  
            json = json + anml.CreateJsonRepresentation();
        else
            json = json + "{}";
        // Soil, climate values and particles are not written; JsonToWorldArea takes the
        // environment from the scenario instead.
        json = json + "}";
        return json;
    }
}
