/*
 * Parses the compact text form of plants and animals back into definitions, reading left to right
 * with one cursor that every helper advances by reference. ReadNumber consumes one number and
 * stops at the first other character. Callers then step over the single separator or marker that
 * follows with position++. Shape indices become names by listing the body-part folder for their
 * class. AddStatistics fills in shape statistics from bundles, caching one importer in static
 * fields for the last bundles and folder it saw.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class MinifiedDescription : MonoBehaviour 
{
    public MinifiedDescription () 
    {    
    }

    // The inverse of PlantDefinition.CreateMinifiedDescription:
    // [bark 0|1,rootDepth,rootCoverage] then per stem part s<height>,<dx>,<dy>,<diameter> followed by its North, West,
    // South and East children: n (none), l<shapeIndex>,<scale> (leaf), o<scale> (ovule) or b, parts p..., q (branch).
    // Shape names come from the body-part folder; with bundles, the statistics of the shapes are imported too.
    public static PlantDefinition MinifiedDescriptionToPlant (string description, Hashtable bodyPartBundles, string bodyPartFolder)
    {
        int position = 0;
        PlantDefinition plant = new PlantDefinition(2);
        // The header is present only if the text does not start directly with a stem part.
        // Example: "1,3,2s..." gives bark true, rootDepth 3 and rootCoverage 2.
        if (description.Length > 0 && description[0] != 's')
        {
            plant.bark = ReadNumber(description, ref position) != 0;
            position++;
            plant.rootDepth = (int)ReadNumber(description, ref position);
            position++;
            plant.rootCoverage = (int)ReadNumber(description, ref position);
        }
        List<BranchPartDefinition> stem = new List<BranchPartDefinition>();
        // Stem parts are read until a character other than 's'; anything after that is ignored.
        while (position < description.Length && description[position] == 's')
        {
            position++;
            stem.Add(ReadBranchPart(description, ref position, bodyPartBundles, bodyPartFolder));
        }
        plant.stem = stem.ToArray();
        return plant;
    }

    // The inverse of AnimalDefinition.CreateMinifiedDescription:
    // [color] then per torso part t<displacement>,<diameter> followed by its Top, Bottom, Side, Front and Back
    // children: n (none) or l|m|e|o<shapeIndex>,<scale> (limb, mouth, ear, eye).
    public static AnimalDefinition MinifiedDescriptionToAnimal (string description, Hashtable bodyPartBundles, string bodyPartFolder)
    {
        int position = 0;
        AnimalDefinition animal = new AnimalDefinition();
        // The color has no separator, so the first 't' ends the number.
        if (description.Length > 0 && description[0] != 't')
        {
            animal.color = ReadNumber(description, ref position);
        }
        // The order is fixed. Every torso part is followed by exactly five slot markers, and a
        // short string fails when a missing one is read.
        TorsoPartSide[] sides = new TorsoPartSide[] { TorsoPartSide.Top, TorsoPartSide.Bottom, TorsoPartSide.Side, TorsoPartSide.Front, TorsoPartSide.Back };
        List<TorsoPartDefinition> torso = new List<TorsoPartDefinition>();
        while (position < description.Length && description[position] == 't')
        {
            position++;
            float displacement = ReadNumber(description, ref position);
            position++;
            TorsoPartDefinition torsoPart = new TorsoPartDefinition(displacement, ReadNumber(description, ref position));
            foreach (TorsoPartSide side in sides)
            {
                char kind = description[position];
                position++;
                if (kind == 'n')
                {
                    continue;
                }
                // Example: "l2,1.5" is a limb with shape index 2 and scale 1.5.
                int shapeIndex = (int)ReadNumber(description, ref position);
                position++;
                float scale = ReadNumber(description, ref position);
                BodyPartDefinition child = null;
                switch (kind)
                {
                    case 'l':
                        // An index outside the folder's shape list yields a null shape name, and
                        // AddStatistics then skips the part.
                        child = new LimbDefinition(shapeIndex, ShapeName(bodyPartFolder, "Limb", shapeIndex));
                        break;
                    case 'm':
                        child = new MouthDefinition(shapeIndex, ShapeName(bodyPartFolder, "Mouth", shapeIndex));
                        break;
                    case 'e':
                        child = new EarDefinition(shapeIndex, ShapeName(bodyPartFolder, "Ear", shapeIndex));
                        break;
                    case 'o':
                        child = new EyeDefinition(shapeIndex, ShapeName(bodyPartFolder, "Eye", shapeIndex));
                        break;
                }
                child.scale = scale;
                AddStatistics(child, bodyPartBundles, bodyPartFolder);
                torsoPart.children[side] = child;
            }
            torso.Add(torsoPart);
        }
        animal.torso = torso.ToArray();
        // The text form carries no instincts, so each animal gets an empty array.
        animal.instincts = new InstinctDefinition[0];
        return animal;
    }

    private static BranchPartDefinition ReadBranchPart (string description, ref int position, Hashtable bodyPartBundles, string bodyPartFolder)
    {
        // Fields are height, dx, dy and diameter, each followed by one separator except the last.
        float height = ReadNumber(description, ref position);
        position++;
        float x = ReadNumber(description, ref position);
        position++;
        float y = ReadNumber(description, ref position);
        position++;
        BranchPartDefinition part = new BranchPartDefinition(height, new Vector2(x, y), ReadNumber(description, ref position));
        BranchPartSide[] directions = new BranchPartSide[] { BranchPartSide.North, BranchPartSide.West, BranchPartSide.South, BranchPartSide.East };
        // Slots are filled in North, West, South, East order. A character outside "nlob" is left
        // unread for the caller, so it ends this part's slots. A consumed 'n' leaves its slot
        // empty.
        foreach (BranchPartSide direction in directions)
        {
            // stamens, stigmas and pappi are written as nothing: a slot that starts the next part holds none of them
            if (position >= description.Length || "nlob".IndexOf(description[position]) < 0)
            {
                continue;
            }
            char kind = description[position];
            position++;
            if (kind == 'l')
            {
                int shapeIndex = (int)ReadNumber(description, ref position);
                position++;
                LeafDefinition leaf = new LeafDefinition(shapeIndex, ShapeName(bodyPartFolder, "Leaf", shapeIndex));
                leaf.scale = ReadNumber(description, ref position);
                AddStatistics(leaf, bodyPartBundles, bodyPartFolder);
                part.children[direction] = leaf;
            }
            else if (kind == 'o')
            {
                string[] ovuleNames = OrganismDefinition.GetShapeNamesForBodyPartClass(bodyPartFolder, "Ovule");
                // The text gives the ovule only a scale. Its shape is the folder's first ovule, or
                // "basicOvule" when there is none.
                OvuleDefinition ovule = new OvuleDefinition(ovuleNames.Length > 0 ? ovuleNames[0] : "basicOvule");
                ovule.scale = ReadNumber(description, ref position);
                part.children[direction] = ovule;
            }
            else if (kind == 'b')
            {
                BranchDefinition branch = new BranchDefinition();
                // Branch parts are read while they start with 'p'. The closing 'q' is then skipped
                // without being checked.
                while (description[position] == 'p')
                {
                    position++;
                    branch.parts.Add(ReadBranchPart(description, ref position, bodyPartBundles, bodyPartFolder));
                }
                position++; // q
                part.children[direction] = branch;
            }
        }
        return part;
    }

    // A number as float.ToString writes it: digits, '.', '-', and an exponent with a capital E ("1E-05").
    private static float ReadNumber (string description, ref int position)
    {
        // Example: from "-1.5,2" it reads "-1.5" and stops at ','. Lowercase 'e' is not accepted
        // because it is the ear marker and can directly follow a number. An empty match makes
        // float.Parse throw.
        int start = position;
        while (position < description.Length && ("0123456789.-+E".IndexOf(description[position]) >= 0))
        {
            position++;
        }
        return float.Parse(description.Substring(start, position - start), NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    private static string ShapeName (string bodyPartFolder, string className, int shapeIndex)
    {
        string[] names = OrganismDefinition.GetShapeNamesForBodyPartClass(bodyPartFolder, className);
        // Returns null rather than throwing for an out-of-range index.
        return shapeIndex >= 0 && shapeIndex < names.Length ? names[shapeIndex] : null;
    }

    /// <summary>
    /// Cache shared by all parses: the importer is rebuilt only when the bundles object or the
    /// folder changes.
    /// </summary>
    private static Hashtable importedBundles;
    private static OrganismObjectFileImporter importer;

    // The statistics the editors give a body part of a shape, read from its bundle (none without bundles).
    private static void AddStatistics (BodyPartDefinition bodyPart, Hashtable bodyPartBundles, string bodyPartFolder)
    {
        // Without bundles, or with no bundle for this shape, the part keeps its default
        // statistics.
        if (bodyPartBundles == null || bodyPartBundles.Count == 0 || bodyPart.shapeName == null || !bodyPartBundles.ContainsKey(bodyPart.shapeName))
        {
            return;
        }
        // The bundles are compared by reference, so an equal but new Hashtable still rebuilds the
        // importer. The folder is compared after backslashes become forward slashes.
        if (importer == null || importedBundles != bodyPartBundles || importer.bodyPartsFolderPath != bodyPartFolder.Replace('\\', '/'))
        {
            importer = new OrganismObjectFileImporter();
            importer.bodyPartsFolderPath = bodyPartFolder.Replace('\\', '/');
            importer.bodyPartBundles = bodyPartBundles;
            importedBundles = bodyPartBundles;
        }
        string name = bodyPart.shapeName;
        if (bodyPart is LeafDefinition)
        {
            LeafDefinition leaf = bodyPart as LeafDefinition;
            leaf.sunLightCaught = importer.ImportStatisticForBodyPartShape(name, "sunLightCaught");
            leaf.minimumTemperature = importer.ImportStatisticForBodyPartShape(name, "minimumTemperature");
            leaf.maximumTemperature = importer.ImportStatisticForBodyPartShape(name, "maximumTemperature");
            leaf.windResistance = importer.ImportStatisticForBodyPartShape(name, "windResistance");
            leaf.waterLoss = importer.ImportStatisticForBodyPartShape(name, "waterLoss");
        }
        else if (bodyPart is LimbDefinition)
        {
            LimbDefinition limb = bodyPart as LimbDefinition;
            limb.stepSize = importer.ImportStatisticForBodyPartShape(name, "stepSize");
            limb.stepPitch = importer.ImportStatisticForBodyPartShape(name, "stepPitch");
            limb.stepLoudness = importer.ImportStatisticForBodyPartShape(name, "stepLoudness");
        }
        else if (bodyPart is MouthDefinition)
        {
            MouthDefinition mouth = bodyPart as MouthDefinition;
            // The mouth's cry values are stored in the bundle under the names callPitch and
            // callLoudness.
            mouth.cryPitch = importer.ImportStatisticForBodyPartShape(name, "callPitch");
            mouth.cryLoudness = importer.ImportStatisticForBodyPartShape(name, "callLoudness");
            mouth.energyCreatedFromOneMeal = importer.ImportStatisticForBodyPartShape(name, "energyCreatedFromOneMeal");
            mouth.carnivore = importer.ImportBooleanForBodyPartShape(name, "carnivore");
        }
        else if (bodyPart is EarDefinition)
        {
            EarDefinition ear = bodyPart as EarDefinition;
            // Ears and eyes take range statistics rather than single values.
            ear.loudnessHearingRange = importer.ImportRangeStatisticForBodyPartShape(name, "loudnessHearingRange");
            ear.pitchHearingRange = importer.ImportRangeStatisticForBodyPartShape(name, "pitchHearingRange");
        }
        else if (bodyPart is EyeDefinition)
        {
            EyeDefinition eye = bodyPart as EyeDefinition;
            eye.colorSeeingRange = importer.ImportRangeStatisticForBodyPartShape(name, "colorSeeingRange");
            eye.distanceSeeingRange = importer.ImportRangeStatisticForBodyPartShape(name, "distanceSeeingRange");
        }
    }

}
