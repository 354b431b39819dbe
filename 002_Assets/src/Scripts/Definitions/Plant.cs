/*
 * Builds and edits a plant's definition: a stem of branch parts, each with up to four side slots
 * holding leaves, ovules, other body parts or whole branches made of more branch parts. A
 * PlantLocation (a list of part indices and sides) addresses a slot one or two levels deep, and
 * CreatePlantLocationOfChild extends one to reach a child slot. The mutators, the collectors and
 * CleanEmptyBranches visit only the slots named there or the stem's own slots.
 * CreateMinifiedDescription turns the tree into a compact string, caching it on the instance.
 * JsonToPlantDefinition and the two factories build plants from JSON or from fixed values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Globalization;
using System.Linq;

[Serializable]
public class PlantDefinition : OrganismDefinition, IClonable
{
    /// <summary>
    /// Ordered stem parts, and the array into which the first index of a PlantLocation points; both
    /// Clone and the minified description walk it in array order.
    /// </summary>
    public BranchPartDefinition[] stem;

    /// <summary>
    /// Set only through the constructor (5 in both factories, 2 from JSON) and left out of the
    /// minified description.
    /// </summary>
    public float diameter;

    public bool bark;

    /// <summary>
    /// Read from JSON by truncating a parsed float, so "2.7" gives 2.
    /// </summary>
    public int rootCoverage;

    public int rootDepth;

    public PollenDefinition pollen;

    public FruitDefinition fruit;

    /// <summary>
    /// Every construction path, Clone included, goes through here, so color always starts at 0.5f.
    /// </summary>
    public PlantDefinition(float diameter)
    {
        this.diameter = diameter;
        this.color = 0.5f;
    }

    /// <summary>
    /// Handles locations one or two levels deep: length 1 writes a stem part's slot, length 2
    /// writes a slot on a part of the branch found in that stem slot. Longer locations are silently
    /// ignored, and an empty one throws at indices[0]. The child is stored as a Clone, so later
    /// changes to the caller's object do not reach the plant.
    /// </summary>
    public virtual void AddChildOnLocation(IClonable child, PlantLocation location)
    {
        int index0 = location.indices[0];
        BranchPartSide dir0 = location.directions[0];
        if (location.indices.Length == 1)
        {
            this.stem[index0].children[dir0] = child.Clone();
        }
        else if (location.indices.Length == 2)
        {
            // At depth 2 the stem slot must hold a BranchDefinition; anything else makes the cast
            // yield null and the next line throws.
            BranchDefinition branch = this.stem[index0].children[dir0] as BranchDefinition;
            int index1 = location.indices[1];
            BranchPartSide dir1 = location.directions[1];
            BranchPartDefinition part = branch.parts[index1] as BranchPartDefinition;
            part.children[dir1] = child.Clone();
        }
    }

    /// <summary>
    /// Uses the same one-or-two-level addressing as AddChildOnLocation, but returns the stored
    /// object itself rather than a copy, so edits to the result change this plant. Locations of any
    /// other length return null.
    /// </summary>
    public virtual IClonable GetChildOnLocation(PlantLocation location)
    {
        int index0 = location.indices[0];
        BranchPartSide dir0 = location.directions[0];
        if (location.indices.Length == 1)
        {
            return this.stem[index0].children[dir0] as IClonable;
        }
        else if (location.indices.Length == 2)
        {
            BranchDefinition branch = this.stem[index0].children[dir0] as BranchDefinition;
            int index1 = location.indices[1];
            BranchPartSide dir1 = location.directions[1];
            BranchPartDefinition part = branch.parts[index1] as BranchPartDefinition;
            return part.children[dir1] as IClonable;
        }
        return null;
    }

    /// <summary>
    /// Returns the removed child, or null when the location has more than two levels, in which case
    /// nothing is removed.
    /// </summary>
    public virtual IClonable RemoveChildOnLocation(PlantLocation location)
    {
        int index0 = location.indices[0];
        BranchPartSide dir0 = location.directions[0];
        IClonable child = null;
        if (location.indices.Length == 1)
        {
            child = this.stem[index0].children[dir0] as IClonable;
            this.stem[index0].children.Remove(dir0);
        }
        else if (location.indices.Length == 2)
        {
            BranchDefinition branch = this.stem[index0].children[dir0] as BranchDefinition;
            int index1 = location.indices[1];
            BranchPartSide dir1 = location.directions[1];
            BranchPartDefinition part = branch.parts[index1] as BranchPartDefinition;
            child = part.children[dir1] as IClonable;
            part.children.Remove(dir1);
        }
        return child;
    }

    /// <summary>
    /// Collects only branches attached directly to stem parts, matching the exact type
    /// BranchDefinition; branches hanging from other branches are not included.
    /// </summary>
    public virtual BranchDefinition[] GetAllBranches()
    {
        List<BranchDefinition> returnValue = new List<BranchDefinition>();
        foreach (BranchPartDefinition part in this.stem)
        {
            foreach (DictionaryEntry item in part.children)
            {
                if (item.Value.GetType() == typeof(BranchDefinition))
                {
                    returnValue.Add(item.Value as BranchDefinition);
                }
            }
        }
        return returnValue.ToArray();
    }

    /// <summary>
    /// The complement of GetAllBranches over the stem's own slots: every child whose exact type is
    /// not BranchDefinition. Leaves and ovules on branch parts are not visited.
    /// </summary>
    public virtual BodyPartDefinition[] GetAllBodyParts()
    {
        List<BodyPartDefinition> returnValue = new List<BodyPartDefinition>();
        foreach (BranchPartDefinition part in this.stem)
        {
            foreach (DictionaryEntry item in part.children)
            {
                if (item.Value.GetType() != typeof(BranchDefinition))
                {
                    returnValue.Add(item.Value as BodyPartDefinition);
                }
            }
        }
        return returnValue.ToArray();
    }


    /// <summary>
    /// Fills the array compactly and trims it afterwards. Example: three body parts of which one is
    /// an ovule, with excludeOvules true, fill indices 0 and 1 and resize to length 2. The ovule
    /// test is an exact type match, so subclasses of OvuleDefinition are kept.
    /// </summary>
    public virtual string[] GetAllShapeNames(bool excludeOvules)
    {
        BodyPartDefinition[] bodyPartDefinitions = this.GetAllBodyParts();
        string[] returnValue = new string[bodyPartDefinitions.Length];
        int index = 0;
        foreach (BodyPartDefinition bodyPartDefinition in bodyPartDefinitions)
        {
            if (excludeOvules && bodyPartDefinition.GetType() == typeof(OvuleDefinition))
            {
                continue;
            }
            returnValue[index] = bodyPartDefinition.shapeName;
            index++;
        }
        Array.Resize(ref returnValue, index);
        return returnValue;
    }

    /// <summary>
    /// Removes stem-level branches whose parts list is empty. Keys are gathered first and removed
    /// after the loop, because removing entries while enumerating part.children would invalidate
    /// the enumerator.
    /// </summary>
    public virtual void CleanEmptyBranches()
    {
        BranchDefinition branch = null;
        UnityScript.Lang.Array indicesToRemove = null;
        foreach (BranchPartDefinition part in this.stem)
        {
            indicesToRemove = new UnityScript.Lang.Array();
            foreach (DictionaryEntry item in part.children)
            {
                if (item.Value.GetType() == typeof(BranchDefinition))
                {
                    branch = item.Value as BranchDefinition;
                    if (branch.parts.Count == 0)
                    {
                        indicesToRemove.Push(item.Key);
                    }
                }
            }
            foreach (object child in indicesToRemove)
            {
                part.children.Remove(child);
            }
        }
    }

    /// <summary>
    /// Stem parts are copied through their own Clone; pollen and fruit are assigned directly, and
    /// color comes from the constructor, not from this instance.
    /// </summary>
    public override object Clone()
    {
        PlantDefinition clone = new PlantDefinition(this.diameter);
        clone.bark = this.bark;
        clone.rootCoverage = this.rootCoverage;
        clone.rootDepth = this.rootDepth;
        clone.pollen = this.pollen;
        clone.fruit = this.fruit;
        // Carrying over the cached string lets the clone skip rebuilding its description; it stays
        // correct only while the clone's tree matches this one.
        clone.cachedMinifiedDescription = this.cachedMinifiedDescription;
        clone.stem = new BranchPartDefinition[this.stem.Length];
        int branchPartIndex = 0;
        foreach (BranchPartDefinition bpd in this.stem)
        {
            clone.stem[branchPartIndex] = bpd.Clone() as BranchPartDefinition;
            branchPartIndex++;
        }
        return clone;
    }

    /// <summary>
    /// Format: bark as "1" or "0", then ",rootDepth,rootCoverage", then for each stem part "s" with
    /// height, displacement x and y and diameter, followed by its four slots in North, West, South,
    /// East order, each either the child's encoding or "n". Example: bark true, depth 10, coverage
    /// 10 and one part of height 15, displacement (0,0), diameter 4 with no children give
    /// "1,10,10s15,0,0,4nnnn". The result is cached, and the methods that change the tree here do
    /// not clear the cache.
    /// </summary>
    public override string CreateMinifiedDescription()
    {
        string minifiedDesc;
        if (this.cachedMinifiedDescription != null)
        {
            return this.cachedMinifiedDescription;
        }
        minifiedDesc = string.Empty;
        if (this.bark)
        {
            minifiedDesc += "1";
        }
        else
        {
            minifiedDesc += "0";
        }
        minifiedDesc += "," + this.rootDepth + "," + this.rootCoverage;
        foreach (BranchPartDefinition bp in this.stem)
        {
            // Floats use the invariant culture so the decimal separator is always a dot, whatever
            // the machine's locale.
            minifiedDesc += "s" + bp.height.ToString(CultureInfo.InvariantCulture) + "," + bp.displacement.x.ToString(CultureInfo.InvariantCulture) + "," + bp.displacement.y.ToString(CultureInfo.InvariantCulture) + "," + bp.diameter.ToString(CultureInfo.InvariantCulture);
            int i = 0;
            // This fixed order gives each slot its meaning in the string; a decoder must read the
            // four entries in the same order.
            BranchPartSide[] directions = new BranchPartSide[]
            {
                BranchPartSide.North,
                BranchPartSide.West,
                BranchPartSide.South,
                BranchPartSide.East
            };
            for (i = 0; i < directions.Length; i++)
            {
                if (bp.children.ContainsKey(directions[i]))
                {
                    minifiedDesc += this.ChildToMinifiedDescription(bp.children[directions[i]]);
                }
                else
                {
                    minifiedDesc += "n";
                }
            }
        }
        this.cachedMinifiedDescription = minifiedDesc;
        return minifiedDesc;
    }

    /// <summary>
    /// Leaf becomes "l" plus shape index and scale (shape 0, scale 3 gives "l0,3"), ovule becomes
    /// "o" plus scale. A branch becomes "b", then each part as "p" with the same four fields and
    /// four-slot pattern as a stem part, recursing into its children, then "q" to close the branch.
    /// Any other type, stamens included, yields an empty string, so that slot contributes neither
    /// an encoding nor "n".
    /// </summary>
    public virtual string ChildToMinifiedDescription(object child)
    {
        Type childType = child.GetType();
        string text = string.Empty;
        // The guards compare exact types, so a subclass of any of these falls through to default.
        switch (childType)
        {
            case var leafType when leafType == typeof(LeafDefinition):
                LeafDefinition leaf = child as LeafDefinition;
                text += "l" + leaf.shapeIndex + "," + leaf.scale.ToString(CultureInfo.InvariantCulture);
                break;
            case var ovuleType when ovuleType == typeof(OvuleDefinition):
                OvuleDefinition ovule = child as OvuleDefinition;
                text += "o" + ovule.scale.ToString(CultureInfo.InvariantCulture);
                break;
            case var branchType when branchType == typeof(BranchDefinition):
                BranchDefinition branch = child as BranchDefinition;
                text += "b";
                foreach (BranchPartDefinition bp in branch.parts)
                {
                    text += "p" + bp.height.ToString(CultureInfo.InvariantCulture) + "," + bp.displacement.x.ToString(CultureInfo.InvariantCulture) + "," + bp.displacement.y.ToString(CultureInfo.InvariantCulture) + "," + bp.diameter.ToString(CultureInfo.InvariantCulture);
                    int i = 0;
                    BranchPartSide[] directions = new BranchPartSide[]
                    {
                        BranchPartSide.North,
                        BranchPartSide.West,
                        BranchPartSide.South,
                        BranchPartSide.East
                    };
                    for (i = 0; i < directions.Length; i++)
                    {
                        if (bp.children.ContainsKey(directions[i]))
                        {
                            text += this.ChildToMinifiedDescription(bp.children[directions[i]]);
                        }
                        else
                        {
                            text += "n";
                        }
                    }
                }
                text += "q";
                break;
            default:
                break;
        }
        return text;
    }

    /// <summary>
    /// Reads RootCoverage, RootDepth and the stem array; bark, pollen and fruit are not read, so
    /// bark keeps its default false and diameter is fixed at 2. Each stem entry supplies height
    /// (parsed as an integer), a two-element displacement and a diameter.
    /// </summary>
    public static PlantDefinition JsonToPlantDefinition(SimpleJSON.JSONClass jsonContent)
    {
        PlantDefinition planta = new PlantDefinition(2);
        planta.rootCoverage = (int)UnityScript.Lang.UnityBuiltins.parseFloat((string)jsonContent["RootCoverage"]);
        planta.rootDepth = (int)UnityScript.Lang.UnityBuiltins.parseFloat((string)jsonContent["RootDepth"]);
        UnityScript.Lang.Array _stem = new UnityScript.Lang.Array();
        BranchPartDefinition part = null;
        string height = null;
        string x = null;
        string y = null;
        string diameter = null;
        foreach (SimpleJSON.JSONClass bodyPart in jsonContent["stem"])
        {
            height = bodyPart["height"];
            x = bodyPart["displacement"][0];
            y = bodyPart["displacement"][1];
            diameter = bodyPart["diameter"];
            part = new BranchPartDefinition(UnityScript.Lang.UnityBuiltins.parseInt(height), new Vector2(UnityScript.Lang.UnityBuiltins.parseFloat(x), UnityScript.Lang.UnityBuiltins.parseFloat(y)), UnityScript.Lang.UnityBuiltins.parseFloat(diameter));
            int i = 0;
            // This order differs from the North, West, South, East order of the minified
            // description, which is harmless because each child is stored under its named side.
            string[] directions = new string[]
            {
                "North",
                "West",
                "East",
                "South"
            };
            for (i = 0; i < directions.Length; i++)
            {

                // A slot counts as filled only when its JSON node has entries; empty nodes leave
                // the side without a key.
                if (bodyPart["children"][directions[i]].Count > 0)
                {
                    BranchPartSide side = new BranchPartSide();
                    switch (directions[i])
                    {
                        case "North":
                            side = BranchPartSide.North;
                            break;
                        case "West":
                            side = BranchPartSide.West;
                            break;
                        case "East":
                            side = BranchPartSide.East;
                            break;
                        case "South":
                            side = BranchPartSide.South;
                            break;
                    }
                    string child = bodyPart["children"][directions[i]]["type"];
                    // Only the type is read: leaves and ovules get fixed default shapes, while
                    // "branch" and unknown types add nothing to the slot.
                    switch (child)
                    {
                        case "leaf":
                            part.children[side] = new LeafDefinition(0, "basicLeaf");
                            break;
                        case "ovule":
                            part.children[side] = new OvuleDefinition("basicOvule");
                            break;
                        case "branch":
                            break;
                    }
                }
            }
            _stem.Push(part);
        }
        // The UnityScript array is converted to a typed BranchPartDefinition[] so the stem keeps
        // the same array type that the other methods index.
        planta.stem = _stem.ToBuiltin(typeof(BranchPartDefinition)) as BranchPartDefinition[];
        return planta;
    }

    /// <summary>
    /// Builds three plain stem parts of height 15 with no children, diameter 5 and roots of depth
    /// and coverage 1.
    /// </summary>
    public static PlantDefinition CreateSimplePlant()
    {
        PlantDefinition bush = null;
        LeafDefinition leaf = new LeafDefinition(0, "basicLeaf");
        BranchPartDefinition bottom = new BranchPartDefinition(15, new Vector2(0, 0), 0.8f);
        BranchPartDefinition middle = new BranchPartDefinition(15, new Vector2(0, 0), 0.7f);
        BranchPartDefinition top = new BranchPartDefinition(15, new Vector2(0, 0), 0.7f);
        bush = new PlantDefinition(5);
        bush.stem = new BranchPartDefinition[]
        {
            bottom,
            middle,
            top
        };
        bush.rootDepth = 1;
        bush.rootCoverage = 1;
        return bush;
    }

    /// <summary>
    /// Several slots share one object: the same ovule, leaf and stamen instances appear at many
    /// sides, and branch_branch_one hangs from two stem parts. Changing one of them through
    /// GetChildOnLocation therefore changes every place it appears, unlike children added through
    /// AddChildOnLocation, which are cloned.
    /// </summary>
    public static PlantDefinition CreateExamplePlant()
    {
        PlantDefinition plant = null;
        LeafDefinition leaf = new LeafDefinition(0, "BasicLeaf");
        leaf.shapeParameters["width"] = 0.3f;
        leaf.shapeParameters["length"] = 0;
        leaf.scale = 3;
        OvuleDefinition ovule = new OvuleDefinition("BasicOvule");
        StigmaDefinition stigma = new StigmaDefinition("BasicStigma");
        PappusDefinition pappus = new PappusDefinition("BasicPappus");
        pappus.shapeParameters["length"] = 0.4f;
        pappus.shapeParameters["width"] = 0.2f;
        pappus.scale = 0.5f;
        StamenDefinition stamen = new StamenDefinition("BasicStamen");
        stamen.shapeParameters["length"] = 0.3f;
        // The fruit is built from three releasable parts, with the pappus only on the top part's
        // Top side.
        ReleasablePartDefinition up = new ReleasablePartDefinition(3);
        ReleasablePartDefinition middle = new ReleasablePartDefinition(5);
        ReleasablePartDefinition bottom = new ReleasablePartDefinition(3);
        up.children[ReleasablePartSide.Top] = pappus;
        FruitDefinition fruit = new FruitDefinition(3);
        fruit.parts = new ReleasablePartDefinition[]
        {
            up,
            middle,
            bottom
        };
        fruit.size = 2;
        BranchPartDefinition branch0 = new BranchPartDefinition(3, new Vector2(3, 0), 0.9f);
        BranchPartDefinition branch0_0 = new BranchPartDefinition(6, new Vector2(8, 3), 0.7f);
        BranchPartDefinition branch0_0_0 = new BranchPartDefinition(6, new Vector2(4, -2), 0.6f);
        BranchPartDefinition branch0_0_0_0 = new BranchPartDefinition(6, new Vector2(4, -2), 0.4f);
        branch0_0.children[BranchPartSide.East] = ovule;
        branch0_0.children[BranchPartSide.North] = ovule;
        branch0_0_0.children[BranchPartSide.North] = leaf;
        branch0_0_0.children[BranchPartSide.South] = leaf;
        branch0_0_0_0.children[BranchPartSide.South] = stamen;
        branch0_0_0_0.children[BranchPartSide.West] = stamen;
        branch0_0_0_0.children[BranchPartSide.North] = stamen;
        branch0_0_0_0.children[BranchPartSide.East] = stamen;
        // A four-part branch carrying ovules, leaves and stamens along its length.
        BranchDefinition branch_branch_one = new BranchDefinition();
        branch_branch_one.parts = new BranchPartDefinition[]
        {
            branch0,
            branch0_0,
            branch0_0_0,
            branch0_0_0_0
        }.ToList();
        BranchPartDefinition branch1 = new BranchPartDefinition(3, new Vector2(3, 0), 0.7f);
        BranchPartDefinition branch1_0 = new BranchPartDefinition(6, new Vector2(12, -8), 0.8f);
        BranchDefinition branch_branch_two = new BranchDefinition();
        branch_branch_two.parts = new BranchPartDefinition[]
        {
            branch1,
            branch1_0
        }.ToList();
        // Seven stem parts of height 15 whose diameters shrink from 4 to 0.85 towards the top.
        BranchPartDefinition base_trunk = new BranchPartDefinition(15, new Vector2(0, 0), 4);
        BranchPartDefinition first_level_trunk = new BranchPartDefinition(15, new Vector2(3, 2), 3.2f);
        BranchPartDefinition second_level_trunk = new BranchPartDefinition(15, new Vector2(-1, 0), 2.05f);
        BranchPartDefinition third_level_trunk = new BranchPartDefinition(15, new Vector2(0, -4), 1.65f);
        BranchPartDefinition fourth_level_trunk = new BranchPartDefinition(15, new Vector2(1, 0), 1.32f);
        BranchPartDefinition fivth_level_trunk = new BranchPartDefinition(15, new Vector2(1, 3), 1.05f);
        BranchPartDefinition last_level_trunk = new BranchPartDefinition(15, new Vector2(3, -1), 0.85f);
        first_level_trunk.children[BranchPartSide.East] = ovule;
        first_level_trunk.children[BranchPartSide.South] = ovule;
        first_level_trunk.children[BranchPartSide.West] = ovule;
        first_level_trunk.children[BranchPartSide.North] = branch_branch_one;
        third_level_trunk.children[BranchPartSide.East] = branch_branch_one;
        fivth_level_trunk.children[BranchPartSide.South] = branch_branch_two;
        third_level_trunk.children[BranchPartSide.North] = leaf;
        fivth_level_trunk.children[BranchPartSide.North] = ovule;
        fivth_level_trunk.children[BranchPartSide.East] = ovule;
        fivth_level_trunk.children[BranchPartSide.West] = ovule;
        last_level_trunk.children[BranchPartSide.West] = ovule;
        last_level_trunk.children[BranchPartSide.East] = ovule;
        last_level_trunk.children[BranchPartSide.South] = ovule;
        last_level_trunk.children[BranchPartSide.North] = ovule;
        plant = new PlantDefinition(5);
        plant.stem = new BranchPartDefinition[]
        {
            base_trunk,
            first_level_trunk,
            second_level_trunk,
            third_level_trunk,
            fourth_level_trunk,
            fivth_level_trunk,
            last_level_trunk
        };
        plant.bark = true;
        plant.fruit = fruit;
        plant.rootDepth = 10;
        plant.rootCoverage = 10;
        return plant;
    }

    /// <summary>
    /// Returns a new location one level deeper without changing the parent's arrays. Example:
    /// parent indices [1] and directions [North] with index 2 and East give [1, 2] and [North,
    /// East], which AddChildOnLocation reads as part 2 of the branch on stem part 1's North side,
    /// slot East. A null parent yields null.
    /// </summary>
    public static PlantLocation CreatePlantLocationOfChild(PlantLocation parent, int index, BranchPartSide direction)
    {
        PlantLocation location = null;
        if (parent == null)
        {
            return null;
        }
        List<int> newIndices = new List<int>(parent.indices);
        List<BranchPartSide> newDirections = new List<BranchPartSide>(parent.directions);
        newIndices.Add(index);
        newDirections.Add(direction);
        location = new PlantLocation(newIndices.ToArray(), newDirections.ToArray());
        return location;
    }

    /// <summary>
    /// The override has an empty body, so calling Main on a plant does nothing.
    /// </summary>
    public override void Main()
    {
    }
}
