/*
 * Builds a plant's quad-mesh geometry from a PlantDefinition. Run first extrudes the stem upward
 * from a flat base plane, one segment at a time. It then sends each side face's child to
 * ProcessChildOnFace. That method either grows a branch recursively or attaches an imported
 * body-part mesh through AddBodyPartToFace. Every mesh produced is collected in allMeshes and in
 * per-type subMeshes, and the locations of branches, parts and free side faces are recorded along
 * the way. Roots and an optional fruit are built last, reusing the same child dispatch for the
 * fruit's faces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The constructor must run before Run, because AddBodyPartToFace and ProcessChildOnFace push into
/// the per-type arrays it creates. Run does not clear allMeshes, connectionAreas, branchLocations
/// or the location arrays, so a second call adds to what the first left.
/// </summary>
[System.Serializable]
public class PlantMeshBuilder : OrganismMeshBuilder
{
    public RootBuilder rootBuilder = new RootBuilder();
    public PlantDefinition plantDefinition;
    /// <summary>
    /// Set at the end of Run to the centre of the last stem face; with an empty stem this is the
    /// centre of the base plane.
    /// </summary>
    public Vector3 highestPositionOfStem;
    public UnityScript.Lang.Array availablePlantBodyParts;
    public UnityScript.Lang.Array availableFruitBodyParts;
    /// <summary>
    /// Filled only by AddOvuleToFace, which skips young versions, so this stays empty when Run is
    /// called with youngVersion true.
    /// </summary>
    public UnityScript.Lang.Array ovulePositions = new UnityScript.Lang.Array();
    public int distanceFruitGrowsFromStem = 2;
    public UnityScript.Lang.Array branchLocations = new UnityScript.Lang.Array();
    public bool saveFacesAtTheEndOfBranches = true;
    /// <summary>
    /// Receives the last extruded face of each branch, or the starting face itself when a branch
    /// has no parts.
    /// </summary>
    public UnityScript.Lang.Array facesAtTheEndOfBranches = new UnityScript.Lang.Array();
    public bool useShapeParameters;
    /// <summary>
    /// Multiplies diameters, heights, displacements and body-part scales when youngVersion is set;
    /// with 0.5 a stem segment 4 units tall is built 2 units tall.
    /// </summary>
    public float sizeFactorWhenYoung = 0.5f;
    public bool youngVersion;

    public PlantMeshBuilder(PlantDefinition plantDefinition, UnityScript.Lang.Array availablePlantBodyParts, UnityScript.Lang.Array availableFruitBodyParts)
    {
        organismObjectFileImporter = new OrganismObjectFileImporter();
        this.plantDefinition = plantDefinition;
        // Both lists are walked together, so a class in both gets its entries created once more
        // with fresh empty arrays.
        foreach (var bodyPartClass in availablePlantBodyParts.Concat(availableFruitBodyParts))
        {
            var bodyPartName = OrganismObjectBuilder.GetNameForBodyPartClass(bodyPartClass);
            // The folder path is the shared body-parts folder plus the class name and a backslash
            // separator.
            bodyPartsSubFolders[bodyPartClass] = bodyPartsFolder + bodyPartName + "\\";
            subMeshes[bodyPartClass] = new UnityScript.Lang.Array();
            locationsOfBodyParts[bodyPartClass] = new UnityScript.Lang.Array();
        }
        this.availablePlantBodyParts = availablePlantBodyParts;
        this.availableFruitBodyParts = availableFruitBodyParts;
        useShapeParameters = false;
        allMeshes = new List<QuadMesh>();
    }

    public virtual void Run(bool youngVersion)
    {
        this.youngVersion = youngVersion;
        var diameter = plantDefinition.diameter;
        if (youngVersion)
        {
            diameter = sizeFactorWhenYoung * diameter;
        }
        // The diameter is truncated to an int here, so a 4.7 diameter gives a plane of size 4,
        // while later scale ratios still use the unrounded value.
        baseMesh = QuadMesh.CreatePlane((int)diameter);
        baseMesh.faces[0].SetupUVsMirroredAround();
        // Holds one more entry than there are stem segments: index 0 is the base centre and index
        // i+1 is the joint at the top of segment i.
        jointPositions = new Vector3[plantDefinition.stem.Length + 1];
        var jointPosIndex = 1;
        var newDiameter = diameter;
        var processingFace = baseMesh.faces[0];
        jointPositions[0] = processingFace.CalculateCenter();
        for (int i = 0; i < plantDefinition.stem.Length; i++)
        {
            // Index 0 of the returned faces is used as the new top face to keep extruding from;
            // indices 1 to 4 are the side faces, mapped to North, East, South and West below.
            var newFaces = baseMesh.ExtrudeFromFaceAndReturnAllNewFaces(processingFace);
            processingFace = newFaces[0];
            processingFace.FlipUVsVertically();
            var displacement = plantDefinition.stem[i].displacement;
            // Scale is relative to the previous segment because Scale multiplies the face's
            // current size: with a base of 4 and stem diameters 2 then 3, the factors are 0.5 and
            // then 1.5.
            var scaleX = plantDefinition.stem[i].diameter / newDiameter;
            var height = plantDefinition.stem[i].height;
            if (youngVersion)
            {
                // Young scaling stays consistent because newDiameter is also halved below: with
                // factor 0.5, base 4 becomes 2, and a diameter of 2 gives scaleX 0.5 and a face 1
                // wide, half the full size.
                scaleX = sizeFactorWhenYoung * scaleX;
                displacement = sizeFactorWhenYoung * displacement;
                height = sizeFactorWhenYoung * height;
            }
            // The 2D displacement's y goes to world Z, and the segment height goes to world Y.
            processingFace.Move(new Vector3(displacement.x, height, displacement.y));
            processingFace.Scale(new Vector3(scaleX, 1f, scaleX));
            newDiameter = plantDefinition.stem[i].diameter;
            if (youngVersion)
            {
                newDiameter = sizeFactorWhenYoung * newDiameter;
            }
            PlantLocation createdLocation = null;
            // The location records the stem segment index, which equals i here, and the side the
            // child grows from.
            createdLocation = new PlantLocation(new int[]{jointPosIndex - 1}, new BranchPartSide[]{BranchPartSide.North});
            if (plantDefinition.stem[i].children.ContainsKey(BranchPartSide.North))
            {
                ProcessChildOnFace(plantDefinition.stem[i].children[BranchPartSide.North], newFaces[1], baseMesh, createdLocation);
            }
            else if (saveConnectionAreas)
            {
                // A side with no child is kept as a connection area only when saveConnectionAreas
                // is on; the true flag marks it as coming from the stem, while branch faces pass
                // false.
                connectionAreas.Add(new ConnectionArea(createdLocation, newFaces[1], true));
            }
            createdLocation = new PlantLocation(new int[]{jointPosIndex - 1}, new BranchPartSide[]{BranchPartSide.East});
            if (plantDefinition.stem[i].children.ContainsKey(BranchPartSide.East))
            {
                ProcessChildOnFace(plantDefinition.stem[i].children[BranchPartSide.East], newFaces[2], baseMesh, createdLocation);
            }
            else if (saveConnectionAreas)
            {
                connectionAreas.Add(new ConnectionArea(createdLocation, newFaces[2], true));
            }
            createdLocation = new PlantLocation(new int[]{jointPosIndex - 1}, new BranchPartSide[]{BranchPartSide.South});
            if (plantDefinition.stem[i].children.ContainsKey(BranchPartSide.South))
            {
                ProcessChildOnFace(plantDefinition.stem[i].children[BranchPartSide.South], newFaces[3], baseMesh, createdLocation);
            }
            else if (saveConnectionAreas)
            {
                connectionAreas.Add(new ConnectionArea(createdLocation, newFaces[3], true));
            }
            createdLocation = new PlantLocation(new int[]{jointPosIndex - 1}, new BranchPartSide[]{BranchPartSide.West});
            if (plantDefinition.stem[i].children.ContainsKey(BranchPartSide.West))
            {
                ProcessChildOnFace(plantDefinition.stem[i].children[BranchPartSide.West], newFaces[4], baseMesh, createdLocation);
            }
            else if (saveConnectionAreas)
            {
                connectionAreas.Add(new ConnectionArea(createdLocation, newFaces[4], true));
            }
            // The joint is the midpoint of the West and East side faces of the new segment.
            jointPositions[jointPosIndex] = QuadMesh.AverageVector3Positions(new Vector3[]{newFaces[4].CalculateCenter(), newFaces[2].CalculateCenter()});
            jointPosIndex++;
        }
        allMeshes.Add(baseMesh);
        // Roots are stored under a string key, unlike the body-part entries keyed by type, and
        // each root mesh is also added to allMeshes.
        subMeshes["Roots"] = ConstructRootMesh();
        foreach (var mesh in (IEnumerable)subMeshes["Roots"])
        {
            allMeshes.Add((QuadMesh)mesh);
        }
        if (plantDefinition.fruit != null)
        {
            // The fruit mesh itself goes only into subMeshes, while body parts attached to it
            // reach allMeshes through AddBodyPartToFace.
            subMeshes[typeof(FruitDefinition)] = ConstructFruitMesh();
        }
        highestPositionOfStem = processingFace.CalculateCenter();
    }

    /// <summary>
    /// Dispatch compares exact runtime types, so a subclass of one of these definitions matches no
    /// branch and adds no geometry; its location is still recorded under its own type.
    /// </summary>
    public virtual void ProcessChildOnFace(object child, QuadMeshFace face, QuadMesh mesh, PlantLocation location)
    {
        var childType = child.GetType();
        if (childType == typeof(BranchDefinition))
        {
            BuildBranchFromFace(child as BranchDefinition, face, mesh, location);
        }
        else if (childType == typeof(LeafDefinition))
        {
            AddLeafToFace(child as LeafDefinition, face);
        }
        else if (childType == typeof(OvuleDefinition))
        {
            AddOvuleToFace(child as OvuleDefinition, face);
        }
        else if (childType == typeof(StigmaDefinition))
        {
            AddStigmaToFace(child as StigmaDefinition, face);
        }
        else if (childType == typeof(StamenDefinition))
        {
            AddStamenToFace(child as StamenDefinition, face);
        }
        else if (childType == typeof(PappusDefinition))
        {
            AddPappusToFace(child as PappusDefinition, face);
        }
        // Fruit children pass a null location, so nothing about them is recorded; branch locations
        // go to their own list and other parts to the array for their type.
        if (location != null)
        {
            if (childType == typeof(BranchDefinition))
            {
                branchLocations.Push(location);
            }
            else
            {
                (locationsOfBodyParts[childType] as UnityScript.Lang.Array).Push(location);
            }
        }
    }

    /// <summary>
    /// Recurses through ProcessChildOnFace when a branch part carries another branch, extruding
    /// every level into the same mesh that was passed in.
    /// </summary>
    public virtual void BuildBranchFromFace(BranchDefinition branch, QuadMeshFace face, QuadMesh mesh, PlantLocation baseLocation)
    {
        var parts = branch.parts.ToArray();
        if (parts.Length == 0)
        {
            if (saveFacesAtTheEndOfBranches)
            {
                facesAtTheEndOfBranches.Push(face);
            }
        }
        else
        {
            var processingFace = face;
            var first = true;
            // Starting from the first part's own diameter makes the first scale factor exactly 1,
            // so the first part keeps the size of the face it grows from.
            var lastDiameter = parts[0].diameter;
            // crownIndex counts parts along this branch and, together with baseLocation,
            // identifies each child's position through CreatePlantLocationOfChild.
            var crownIndex = 0;
            for (int j = 0; j < parts.Length; j++)
            {
                var part = parts[j];
                var newFaces = mesh.ExtrudeFromFaceAndReturnAllNewFaces(processingFace);
                processingFace = newFaces[0];
                if(first)
                {
                    // Only the first extruded face gets mirrored UVs; later faces are flipped
                    // vertically, matching the way stem segments are handled.
                    processingFace.SetupUVsMirroredAround();
                    first = false;
                }
                else
                {
                    processingFace.FlipUVsVertically();
                }
                var displacement = part.displacement;
                var scale = part.diameter / lastDiameter;
                var height = part.height;
                if (youngVersion)
                {
                    if(!first)
                    {
                        displacement = sizeFactorWhenYoung * displacement;
                        height = sizeFactorWhenYoung * height;
                        scale = sizeFactorWhenYoung * scale;
                    }
                }

                var moveVector = new Vector3();
                // The 2D displacement is laid onto the two world axes perpendicular to the face's
                // pointing axis; for a face pointing along X, displacement (1, 2) moves it by (0,
                // 1, 2).
                switch(processingFace.pointingAxis)
                {
                    case PointingAxis.X:
                    moveVector = new Vector3(0, displacement.x, displacement.y);
                    break;
                    case PointingAxis.Y:
                    moveVector = new Vector3(displacement.y, 0, displacement.x);
                    break;
                    case PointingAxis.Z:
                    moveVector = new Vector3(displacement.y, displacement.x, 0);
                    break;
                }

                // Scaling runs before MakeSquare and both moves, so it acts on the face in its
                // extruded position rather than after displacement.
                processingFace.Scale(new Vector3(scale, scale, scale));
                lastDiameter = part.diameter;
                if (youngVersion)
                {
                    if(!first)
                    {
                        lastDiameter = sizeFactorWhenYoung * lastDiameter;
                    }
                }
                processingFace.MakeSquare();
                processingFace.MoveRelative(height);
                processingFace.Move(moveVector);
                PlantLocation createdLocation = null;
                createdLocation = PlantDefinition.CreatePlantLocationOfChild(baseLocation, crownIndex, BranchPartSide.North);
                if (part.children.ContainsKey(BranchPartSide.North))
                {
                    ProcessChildOnFace(part.children[BranchPartSide.North], newFaces[1], mesh, createdLocation);
                }
                else if (saveConnectionAreas && createdLocation != null)
                {
                    connectionAreas.Add(new ConnectionArea(createdLocation, newFaces[1], false));
                }
                createdLocation = PlantDefinition.CreatePlantLocationOfChild(baseLocation, crownIndex, BranchPartSide.East);
                if (part.children.ContainsKey(BranchPartSide.East))
                {
                    ProcessChildOnFace(part.children[BranchPartSide.East], newFaces[2], mesh, createdLocation);
                }
                createdLocation = PlantDefinition.CreatePlantLocationOfChild(baseLocation, crownIndex, BranchPartSide.South);
                if (part.children.ContainsKey(BranchPartSide.South))
                {
                    ProcessChildOnFace(part.children[BranchPartSide.South], newFaces[3], mesh, createdLocation);
                }
                else if (saveConnectionAreas && createdLocation != null)
                {
                    connectionAreas.Add(new ConnectionArea(createdLocation, newFaces[3], false));
                }
                createdLocation = PlantDefinition.CreatePlantLocationOfChild(baseLocation, crownIndex, BranchPartSide.West);
                if (part.children.ContainsKey(BranchPartSide.West))
                {
                    ProcessChildOnFace(part.children[BranchPartSide.West], newFaces[4], mesh, createdLocation);
                }
                crownIndex++;
            }
            // The final extruded face is recorded so that branch tips can be found later.
            if (saveFacesAtTheEndOfBranches)
            {
                facesAtTheEndOfBranches.Push(processingFace);
            }
        }
    }

    public virtual void AddLeafToFace(LeafDefinition leaf, QuadMeshFace face)
    {
        AddBodyPartToFace(leaf, face, true, 0);
    }

    /// <summary>
    /// Ovules are left out of young plants entirely, both the mesh and the fruit position.
    /// </summary>
    public virtual void AddOvuleToFace(OvuleDefinition ovule, QuadMeshFace face)
    {
        if (youngVersion)
        {
            return;
        }
        AddBodyPartToFace(ovule, face, false, 1);
        // Each fruit spawn position lies outward from the face centre along its normal,
        // distanceFruitGrowsFromStem times the normal's length away.
        ovulePositions.Push(face.CalculateCenter() + face.CalculateNormal() * distanceFruitGrowsFromStem);
    }

    public virtual void AddStigmaToFace(StigmaDefinition stigma, QuadMeshFace face)
    {
        AddBodyPartToFace(stigma, face, true, 0);
    }

    public virtual void AddStamenToFace(StamenDefinition stamen, QuadMeshFace face)
    {
        AddBodyPartToFace(stamen, face, true, 0);
    }

    public virtual void AddPappusToFace(PappusDefinition pappus, QuadMeshFace face)
    {
        AddBodyPartToFace(pappus, face, true, 0);
    }

    /// <summary>
    /// Loads and optionally reshapes the part mesh, then scales it, turns it to the face normal
    /// around its attach point, and translates that point onto the face centre. The final mesh is
    /// stored under its own type and in allMeshes.
    /// </summary>
    public virtual void AddBodyPartToFace(BodyPartDefinition bodyPart, QuadMeshFace face, bool keepUpsideUp, int stickOutDistance)
    {
        var normal = face.CalculateNormal();
        normal.Normalize();
        var bodyPartMesh = CreateMeshForBodyPart(bodyPart);
        var faceOfBodyPartToAttach = organismObjectFileImporter.ImportIndexOfFaceToAttachForBodyPartShape(bodyPart.shapeName);
        // A cheaterFaceToAttach value other than -1 overrides the face index imported for the
        // shape.
        if (cheaterFaceToAttach != -1)
        {
            faceOfBodyPartToAttach = cheaterFaceToAttach;
        }
        var bodyPartFaceToAdhereToFace = bodyPartMesh.faces[faceOfBodyPartToAttach];
        var scale = bodyPart.scale;
        if (youngVersion)
        {
            scale = sizeFactorWhenYoung * scale;
        }
        // A scale of exactly 1 skips the scaling pass over the vertices.
        if (scale != 1)
        {
            bodyPartMesh.Scale(new Vector3(scale, scale, scale));
        }
        var spawnPoint = PlantObjectBuilder.CalculateBodyPartSpawnPointForFace(bodyPartFaceToAdhereToFace);
        bodyPartMesh.PivotAroundPointUsingNormal(spawnPoint, normal);
        // The extra turn applies only to parts asked to keep their upside up, on faces whose
        // normal points below -0.5 on Z and has exactly zero X.
        if ((keepUpsideUp && !(normal.z >= -0.5f)) && normal.x == 0f)
        {
            var vertices = bodyPartMesh.vertices;
            var pointedPipMiddle = bodyPartFaceToAdhereToFace.CalculateCenter();
            // Vertices turn around the attach face's centre; the rotation from up to left is
            // applied twice per vertex, giving twice that angle in total.
            var rotation = Quaternion.FromToRotation(Vector3.up, Vector3.left);
            for (int j = 0; j < vertices.Length; j++)
            {
                vertices[j].position = pointedPipMiddle + (rotation * (vertices[j].position - pointedPipMiddle));
                vertices[j].position = pointedPipMiddle + (rotation * (vertices[j].position - pointedPipMiddle));
            }
        }
        // After this move the spawn point sits on the face centre, pushed out along the face
        // normal by stickOutDistance; with 0 it rests on the face, and ovules use 1.
        bodyPartMesh.Move(face.CalculateCenter() - spawnPoint + face.CalculateNormal() * stickOutDistance);
        var subMesh = subMeshes[bodyPart.GetType()] as UnityScript.Lang.Array;
        subMesh.Push(bodyPartMesh);
        allMeshes.Add(bodyPartMesh);
    }

    /// <summary>
    /// Shape parameters are skipped unless useShapeParameters has been set true after construction,
    /// since the constructor sets it false.
    /// </summary>
    public virtual QuadMesh CreateMeshForBodyPart(BodyPartDefinition bodyPart)
    {
        var bodyPartMesh = organismObjectFileImporter.GetMeshFromObjFileWithTitle(bodyPart.shapeName);
        if (useShapeParameters)
        {
            var shapeParameterModification = 0f;
            MeshChange[] allMeshChangesForShapeParameter = null;
            foreach (string shapeParameterName in bodyPart.shapeParameters.Keys)
            {
                shapeParameterModification = Convert.ToSingle(bodyPart.shapeParameters[shapeParameterName]);
                allMeshChangesForShapeParameter = organismObjectFileImporter.ImportMeshChangesForShapeParameter(bodyPart.shapeName, shapeParameterName);
                for (int j = 0; j < allMeshChangesForShapeParameter.Length; j++)
                {
                    // Each imported change vector is multiplied by the parameter value before it
                    // is applied, so a value of 0.5 applies half of every listed vertex change.
                    allMeshChangesForShapeParameter[j].changeVector = shapeParameterModification * allMeshChangesForShapeParameter[j].changeVector;
                    PlantObjectBuilder.ApplyMeshChangeToQuadMesh(allMeshChangesForShapeParameter[j], bodyPartMesh);
                }
            }
        }
        return bodyPartMesh;
    }

    public virtual QuadMesh[] ConstructRootMesh()
    {
        // Roots use the full, unscaled plant diameter truncated to an int and the plant's random
        // seed, whatever the young setting.
        return rootBuilder.Run(plantDefinition.rootDepth, plantDefinition.rootCoverage, (int)plantDefinition.diameter, plantDefinition.randomSeed);
    }

    /// <summary>
    /// The first fruit part uses the faces of the starting cube. Each later part extrudes downward
    /// from the current bottom face and replaces the bottom and side faces it uses, while topFace
    /// always stays the cube's original top.
    /// </summary>
    public virtual QuadMesh ConstructFruitMesh()
    {
        var fruitBaseSize = 0.5f;
        var fruit = plantDefinition.fruit;
        // The cube's side is half the fruit size; for size 2, a cube of side 1.
        var fruitMesh = QuadMesh.CreateCube(new Vector3(fruit.size * fruitBaseSize, fruit.size * fruitBaseSize, fruit.size * fruitBaseSize));
        var bottomFace = fruitMesh.faces[0];
        var northFace = fruitMesh.faces[1];
        var eastFace = fruitMesh.faces[2];
        var southFace = fruitMesh.faces[3];
        var westFace = fruitMesh.faces[4];
        var topFace = fruitMesh.faces[5];
        var fruitPart = 0;
        var oldDiameter = fruit.size * fruitBaseSize;
        for (int i = 0; i < fruit.parts.Length; i++)
        {
            if (fruitPart != 0)
            {
                var newFaces = fruitMesh.ExtrudeFromFaceAndReturnAllNewFaces(bottomFace);
                bottomFace = newFaces[0];
                northFace = newFaces[1];
                eastFace = newFaces[2];
                southFace = newFaces[3];
                westFace = newFaces[4];
                // Each extra part drops the new bottom face by the full fruit size, not the halved
                // cube size.
                bottomFace.Move(new Vector3(0f, -fruit.size, 0f));
            }
            // Only X and Z are scaled, relative to the previous part's diameter; for a size-2
            // fruit with a first part of diameter 1 the factor is 1 / 1 = 1.
            var scale = fruit.parts[i].diameter / oldDiameter;
            bottomFace.Scale(new Vector3(scale, 1f, scale));
            oldDiameter = fruit.parts[i].diameter;
            // Fruit children are keyed by ReleasablePartSide, which adds Top and Bottom to the
            // four side directions used by branches.
            var children = (Hashtable)fruit.parts[i].children;
            if (children.ContainsKey(ReleasablePartSide.North))
            {
                ProcessChildOnFace(children[ReleasablePartSide.North], northFace, fruitMesh, null);
            }
            if (children.ContainsKey(ReleasablePartSide.East))
            {
                ProcessChildOnFace(children[ReleasablePartSide.East], eastFace, fruitMesh, null);
            }
            if (children.ContainsKey(ReleasablePartSide.South))
            {
                ProcessChildOnFace(children[ReleasablePartSide.South], southFace, fruitMesh, null);
            }
            if (children.ContainsKey(ReleasablePartSide.West))
            {
                ProcessChildOnFace(children[ReleasablePartSide.West], westFace, fruitMesh, null);
            }
            if (children.ContainsKey(ReleasablePartSide.Top))
            {
                ProcessChildOnFace(children[ReleasablePartSide.Top], topFace, fruitMesh, null);
            }
            if (children.ContainsKey(ReleasablePartSide.Bottom))
            {
                ProcessChildOnFace(children[ReleasablePartSide.Bottom], bottomFace, fruitMesh, null);
            }
            fruitPart++;
        }
        return fruitMesh;
    }
}
