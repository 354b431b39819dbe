/*
 * Drives the editor camera and the cursor maths around it. The camera orbits and zooms about
 * focusPoint, and its perspective point can be shifted sideways. Cursor screen positions become
 * world-space offsets or points on a handle's drag line. Joint dots are UI views placed from
 * jointPositions and sized from jointSizes, which must be filled with matching indices before any
 * dot method runs. Connection areas get fresh collider objects that raycasts are matched against,
 * and hit body parts map to OrganismLocation entries through the mesh builder's table. Start must
 * run first: it caches the screen sizes the step and opacity maths use, and it hands
 * bodyPartBundles to the importer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang;
using System.Collections;

[System.Serializable]
public class AbstractEditorView: MonoBehaviour
{
    //controller
    public Camera editorCamera;
    public Canvas uiCanvas;

    //proporties
    public int subdividerIterations;
    /// <summary>
    /// MovePerspectivePointHorizontally writes this value into projection element [0,2]; a non-zero
    /// value moves the centre of projection off the screen centre.
    /// </summary>
    public float distancePerspectiveIsLeftOfTheCenter = 0.3f;
    public int horizontalCameraSpeed = 10;
    public int verticalCameraSpeed = 5;
    public float maximumVerticalRotation = 8;
    public float minimumVerticalRotation = -30;
    /// <summary>
    /// Accumulated vertical orbit angle. RotateCamera keeps it strictly between
    /// minimumVerticalRotation and maximumVerticalRotation.
    /// </summary>
    public float verticalRotation;
    public int zoomSpeed = 20;
    /// <summary>
    /// These are distances from focusPoint. MoveCameraFromOrTowardsCenter drops any step that would
    /// end at or beyond either bound.
    /// </summary>
    public int maximumZoomDistance = 50;
    public int minimumZoomDistance = 10;
    /// <summary>
    /// Scaled by screenHeight in DistanceBetweenCursorAndHandleToNewStepIndex to give the cursor
    /// travel that counts as one step.
    /// </summary>
    public int distanceTheCursorNeedsToMoveToChangeAStepHandle = 2;
    public Material normalHandleMaterial;
    public Material handleMaterialWhenHovered;
    public Material handleMaterialWhenDragged;
    public GameObject stepHandlePrefab;
    public GameObject jointDotPrefab;
    /// <summary>
    /// The cursor-to-dot distance is divided by screenDiagonalLength before this factor applies, so
    /// the falloff is relative to screen size rather than raw pixels.
    /// </summary>
    public float cursorDistanceToJointDotOpacityFactor;
    /// <summary>
    /// A joint size times this factor gives the dot diameter, which is raised to
    /// minimumJointDotSize when it comes out smaller.
    /// </summary>
    public float diameterToJointDotSizeFactor;
    public float minimumJointDotSize;
    public float hoveredJointDotOpacity;
    public float draggedJointDotOpacity;

    //state
    [HideInInspector] public float screenHeight;
    [HideInInspector] public float screenDiagonalLength;
    /// <summary>
    /// jointPositions and jointSizes are read by the same joint index, so both must cover every
    /// index passed to the dot methods.
    /// </summary>
    [HideInInspector] public Vector3[] jointPositions;
    [HideInInspector] public float[] jointSizes;
    /// <summary>
    /// The centre for both orbiting and zooming.
    /// </summary>
    [HideInInspector] public Vector3 focusPoint = Vector3.zero;
    [HideInInspector] public ConnectionArea[] connectionAreas;
    /// <summary>
    /// Starts empty so the first UpdateConnectionAreaGameObjects call has nothing to destroy.
    /// </summary>
    [HideInInspector] public GameObject[] connectionAreaGameObjects = new GameObject[0];
    [HideInInspector] public OrganismObjectFileImporter organismObjectFileImporter;
    /// <summary>
    /// Must be assigned before Start runs, because Start passes this reference to the importer at
    /// that moment.
    /// </summary>
    [HideInInspector] public Hashtable bodyPartBundles;

    public virtual void Start()
    {
        // Read once here. The step and opacity calculations use these cached values, not the live
        // screen size.
        screenHeight = Screen.height;
        // The screen diagonal in pixels; for example, 1920 by 1080 gives about 2202.9.
        screenDiagonalLength = Vector3.Distance (
            Vector3.zero,
            new Vector3((float)Screen.width, (float)Screen.height, 0f)
        );
        organismObjectFileImporter = new OrganismObjectFileImporter();
        organismObjectFileImporter.bodyPartBundles = bodyPartBundles;
    }

    /// <summary>
    /// TESTS: 
    /// AbstractEditorView should Move the perspective point horizontally when requested
    /// AbstractEditorView should Not setup a new projection matrix when requested to move perspective point for the first time
    /// </summary>
    public virtual void MovePerspectivePointHorizontally(bool firstTime) {
        // On later calls the camera first rebuilds its own projection matrix, so the offset goes
        // onto a fresh matrix. On the first call the current matrix is used as is.
        if (!firstTime) {
            editorCamera.ResetProjectionMatrix();
        }
        Matrix4x4 projectionMatrix = editorCamera.projectionMatrix;
        // Element [0,2] shears x by depth, which moves the vanishing point sideways without
        // turning the camera.
        projectionMatrix[0, 2] = distancePerspectiveIsLeftOfTheCenter;
        editorCamera.projectionMatrix = projectionMatrix;
    }

    /// <summary>
    /// TESTS: AbstractEditorView should Restore the projection matrix when requested to reset perspective point
    /// </summary>
    public virtual void ResetPerspectivePoint() {
        editorCamera.ResetProjectionMatrix();
    }


    public virtual void RotateCamera(float horizontalAngleDelta, float verticalAngleDelta)
    {
        // The horizontal orbit has no limit. It turns about the world up axis through focusPoint,
        // scaled by speed and frame time.
        editorCamera.transform.RotateAround(
            focusPoint,
            Vector3.up,
            horizontalAngleDelta * horizontalCameraSpeed * Time.deltaTime
        );

        float verticalAngleDeltaTimesSpeedTimesDeltaTime =
            verticalAngleDelta * verticalCameraSpeed * Time.deltaTime;
        // A step that would reach or cross either bound is dropped, not clamped. For example, at
        // verticalRotation 7.5 with a maximum of 8, a step of 0.6 is ignored, so the angle never
        // equals a bound.
        if (verticalRotation + verticalAngleDeltaTimesSpeedTimesDeltaTime >= maximumVerticalRotation) return;
        if (verticalRotation + verticalAngleDeltaTimesSpeedTimesDeltaTime <= minimumVerticalRotation) return;
        verticalRotation += verticalAngleDeltaTimesSpeedTimesDeltaTime;
        // verticalRotation is updated before the tilt about the camera's negated right axis, so
        // the stored angle matches what is applied.
        editorCamera.transform.RotateAround(
            focusPoint,
            -editorCamera.transform.right,
            verticalAngleDeltaTimesSpeedTimesDeltaTime
        );
    }

    public virtual void MoveCameraFromOrTowardsCenter(float movementDelta)
    {
        Vector3 oldCameraPosition = editorCamera.transform.position;
        // A negative maxDistanceDelta makes MoveTowards move away from focusPoint, so the sign of
        // movementDelta chooses between zooming in and zooming out.
        Vector3 newCameraPosition = Vector3.MoveTowards (
            oldCameraPosition,
            focusPoint,
            movementDelta * zoomSpeed
        );
        float distanceToCenter = Vector3.Distance (focusPoint, newCameraPosition);
        // A rejected move leaves the camera where it was. For example, at distance 12 with a
        // minimum of 10, a movementDelta of 0.15 with zoomSpeed 20 would land at 9, so it is
        // dropped.
        if (distanceToCenter <= minimumZoomDistance) return;
        if (distanceToCenter >= maximumZoomDistance) return;
        editorCamera.transform.position = newCameraPosition;    
    }

    //returns distance between cursor and handle as index of new step
    public virtual int DistanceBetweenCursorAndHandleToNewStepIndex(float distance)
    {
        int totalAmountOfStepsInMiddleLayer = 500;
        // screenHeight comes from Start. With the default threshold of 2 and a screen height of
        // 1000, one step spans 2 / 1000 * 500 = 1, so a distance of 3.4 rounds to step index 3.
        float distanceInPixelsBetweenStepsHandle = ((float)distanceTheCursorNeedsToMoveToChangeAStepHandle) / screenHeight * totalAmountOfStepsInMiddleLayer;
        return (int) Mathf.Round(distance / distanceInPixelsBetweenStepsHandle);        
    }

    /// <summary>
    /// Tests: View should calculate where the cursor is in the focus handle movement plane
    /// </summary>
    public virtual Vector3 CursorPositionToCoordinateOnHandleViewMovementLine(Vector3 screenPositionForMouseCursor, HandleView handle)
    {
        // Passes the call on unchanged, so overriding the ForCamera variant changes both methods.
        return CursorPositionToCoordinateOnHandleViewMovementLineForCamera(
            screenPositionForMouseCursor,
            handle
        );
    }

    /// <summary>
    /// Tests: View should calculate the distance between the cursor an a handle
    /// </summary>
    public virtual Vector3 CalculateDistanceBetweenCurrentHandlePositionAndCursorPosition(HandleView handle, Vector3 screenPositionForMouseCursor)
    {
        return CalculateDistanceBetweenWorldPositionAndCursorPosition(
            handle.gameObject.transform.position,
            screenPositionForMouseCursor
        );
    }

    /// <summary>
    /// Tests: View should calculate the distance between the cursor an a handle which has the position at the time where dragging started for the handle stored
    /// </summary>
    public virtual Vector3 CalculateDistanceBetweenHandleStartPositionAndCursorPosition(HandleView handle, Vector3 screenPositionForMouseCursor)
    {
        // This uses the position stored when the drag began, unlike the method above, which reads
        // the handle's current transform. The reference point therefore stays fixed while the
        // handle moves.
        return CalculateDistanceBetweenWorldPositionAndCursorPosition(
            handle.positionWhenMostRecentDragStarted,
            screenPositionForMouseCursor
        );
    }
    
    /// <summary>
    /// jointIndex must lie within jointPositions.
    /// </summary>
    public virtual Vector3 CalculateDistanceBetweenJointPositionAndCursorPosition(int jointIndex, Vector3 screenPositionForMouseCursor)
    {
        return CalculateDistanceBetweenWorldPositionAndCursorPosition(
            jointPositions[jointIndex],
            screenPositionForMouseCursor
        );
    }

    public virtual Vector3 CursorPositionToCoordinateOnHandleViewMovementLineForCamera(Vector3 screenPositionForMouseCursor, HandleView handle)
    {
        Vector3 handlePosition = handle.positionWhenMostRecentDragStarted;
        float distanceFromCameraToHandle = Vector3.Distance(
            handlePosition,
            editorCamera.transform.position
        );
        // Setting z to the camera-to-handle distance makes ScreenToWorldPoint return a point at
        // that depth, so the cursor is unprojected near the handle rather than at the near plane.
        screenPositionForMouseCursor.z = distanceFromCameraToHandle;
        Vector3 cursorPositionInWorldCoordinates = Camera.main.ScreenToWorldPoint(screenPositionForMouseCursor);

        //the movement line of the handle has double the length we want it to have
        //in Linecalculations, that is compensated for by the formula.
        float handleMovementLineLength = 30f;
        
        // The line runs 30 units either side of the drag-start position along handle.normal. The
        // unprojected cursor is mapped onto it, so the result can only differ from the start
        // position along the normal.
        Vector3 handlePositionLocalY0 = handlePosition - handleMovementLineLength * handle.normal;
        Vector3 handlePositionLocalY1 = handlePosition + handleMovementLineLength * handle.normal;
        return VectorMath.ClosestPointOnLine(
            handlePositionLocalY0,
            handlePositionLocalY1,
            cursorPositionInWorldCoordinates
        );       
    }

    public virtual Vector3 CalculateDistanceBetweenWorldPositionAndCursorPosition(Vector3 worldPosition, Vector3 screenPositionForMouseCursor)
    {
        //camera's distance from the handle
        screenPositionForMouseCursor.z = Vector3.Distance(
            worldPosition,
            editorCamera.transform.position
        );
        // The cursor is unprojected at the position's distance from the camera, and the result is
        // the vector from worldPosition to that point, not a scalar length.
        Vector3 mouseCursorWorldPosition = Camera.main.ScreenToWorldPoint(screenPositionForMouseCursor);
        return mouseCursorWorldPosition - worldPosition;
    }

    public virtual JointDotView CreateJointDotViewForIndex(int index)
    {
        Vector3 position = jointPositions[index];
        float diameter = jointSizes[index] * diameterToJointDotSizeFactor;

        // For example, a size of 0.2 with factor 50 gives 10, which a minimumJointDotSize of 12
        // lifts to 12.
        diameter = (diameter < minimumJointDotSize) ? minimumJointDotSize : diameter;

        // The dot is placed at a screen position computed once here, so UpdateJointDotPosition has
        // to be called again after the camera moves.
        Vector3 screenPosition = editorCamera.WorldToScreenPoint(position);
        return new JointDotView(
            jointDotPrefab,
            screenPosition,
            diameter,
            uiCanvas,
            hoveredJointDotOpacity,
            draggedJointDotOpacity
        );
    }

    public virtual void UpdateJointDotPosition(JointDotView jointDotView, int jointIndex)
    {
        Vector3 worldPosition = jointPositions[jointIndex];
        Vector3 screenPosition = editorCamera.WorldToScreenPoint(worldPosition);
        jointDotView.SetPosition(screenPosition);
    }

    public virtual void UpdateJointDotSize(JointDotView jointDotView, int jointIndex)
    {
        // Uses the same factor and minimum as CreateJointDotViewForIndex, so resized dots match
        // newly created ones.
        float diameter = jointSizes[jointIndex] * diameterToJointDotSizeFactor;

        diameter = (diameter < minimumJointDotSize) ? minimumJointDotSize : diameter;

        jointDotView.SetSize(diameter);
    }

    public virtual void UpdateJointDotOpacityForCursorPosition(JointDotView jointDot, Vector3 cursorPosition)
    {
        float distanceFromCursor = Vector3.Distance(
            cursorPosition,
            jointDot.gameObject.transform.position
        );
        // Opacity is 0.6 at zero distance and falls linearly. With a 2202.9 diagonal and factor 1,
        // a cursor 1101 away gives 0.6 - 0.5 = 0.1. Far enough away the value goes below zero and
        // is passed on as is.
        float opacity = 0.6f - (
            distanceFromCursor / screenDiagonalLength * cursorDistanceToJointDotOpacityFactor
        );
        // A dot with fixedOpacity set keeps its current opacity, and the computed value is
        // discarded.
        if (!jointDot.fixedOpacity)
        {
            jointDot.SetOpacity(opacity);
        }
    }

    public virtual void UpdateConnectionAreaGameObjects()
    {
        BoxCollider boxCollider = null;
        int gameObjectIndex = 0;

        // Destroying the previous objects first means each call ends with one collider object per
        // connection area. Unity carries out Destroy at the end of the frame.
        foreach (GameObject connectionAreaGameObject in connectionAreaGameObjects)
        {
            Destroy(connectionAreaGameObject);
        }

        connectionAreaGameObjects = new GameObject[connectionAreas.Length];

        for(int i = 0; i < connectionAreas.Length; i++)
        {
            // gameObjectIndex always equals i here. The object is stored on the area itself so
            // DetectCursorOnConnectionArea can match a raycast hit back to it.
            connectionAreas[i].gameObject = new GameObject("ConnectionArea " + gameObjectIndex);
            boxCollider = connectionAreas[i].gameObject.AddComponent<BoxCollider>();
            // The new object keeps the default origin transform, so the face's centre and size act
            // as world values.
            boxCollider.center = connectionAreas[i].face.CalculateCenter();
            boxCollider.size = connectionAreas[i].face.CalculateBoxSize();
            connectionAreaGameObjects[gameObjectIndex] = connectionAreas[i].gameObject;
            gameObjectIndex += 1;
        }
    }

    public virtual ConnectionArea DetectCursorOnConnectionArea(Vector3 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit = new RaycastHit();
        // Only the nearest hit is checked. If another collider is in front, the method returns
        // null even when a connection area lies behind it.
        if (Physics.Raycast(ray, out hit))
        {
            for (int i = 0; i < connectionAreas.Length; i++)
            {
                if (connectionAreas[i].gameObject == hit.collider.gameObject)
                {
                    return connectionAreas[i];
                }
            }
        }
        return null;
    }

    public virtual void SetActivityForCollidersOfChildren(bool activity, Transform parent)
    {
        //set boxcollider activity for all child game objects
        BoxCollider boxCollider = null;
        // Only direct children are visited, and only the first BoxCollider on each; grandchildren
        // are left unchanged.
        foreach(Transform child in parent)
        {
            boxCollider = child.gameObject.GetComponent<BoxCollider>();

            if (boxCollider == null) continue;

            boxCollider.enabled = activity;
        }
    }

    public virtual OrganismLocation DetectCursorOnBodyPart(Vector3 position, OrganismMeshBuilder organismMeshBuilder)
    {
        GameObject gameObject = GetGameObjectUnderCursor(position);

        if (gameObject == null)
        {
            return null;
        }
        // The hit object's name must equal a locationsOfBodyParts key's name with "Definition"
        // removed. An unmatched object gives null.
        System.Type t = GetBodyPartTypeForGameObject(gameObject, organismMeshBuilder);
        if (t != null) {
            UnityScript.Lang.Array schematics = organismMeshBuilder.locationsOfBodyParts[t] as UnityScript.Lang.Array;
            // The count of same-named siblings before the hit object gives its position among
            // parts of that type, which indexes the schematics list.
            int numberOfOlderSiblings = CountNumberOfOlderSiblingGameObjectsWithTheSameName(gameObject);
            int schematicsIndex;
            // A count equal to the list size is pulled back to the last entry. For example, with 3
            // schematics, 3 older siblings map to index 2, while 1 older sibling maps to index 1.
            if (numberOfOlderSiblings == schematics.Count)
            {
                schematicsIndex = (numberOfOlderSiblings - 1);
            }
            else
            {
                schematicsIndex = numberOfOlderSiblings;
            }
            return schematics[schematicsIndex] as OrganismLocation;
        }
        return null;
    }

    public virtual GameObject GetGameObjectUnderCursor(Vector3 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit = new RaycastHit();
        // Returns null when the ray from the cursor hits no collider.
        if(!Physics.Raycast(ray, out hit))
        {
            return null;
        }
        return hit.collider.gameObject;
    }

    public virtual Type GetBodyPartTypeForGameObject(GameObject gameObject, OrganismMeshBuilder organismMeshBuilder)
    {
        foreach (object key in organismMeshBuilder.locationsOfBodyParts.Keys)
        {
            // Type.ToString gives the type's full name, so a key such as LimbDefinition declared
            // outside a namespace matches an object named Limb. Replace removes every occurrence,
            // not only a suffix.
            if (key.ToString().Replace("Definition", string.Empty) == gameObject.name)
            {
                return key as Type;
            }
        }
        return null;
    }

    public virtual int CountNumberOfOlderSiblingGameObjectsWithTheSameName(GameObject gameObject)
    {
        Transform siblings = gameObject.transform.parent;
        int count = 0;
        // Walks the parent's children in hierarchy order and stops at the object itself, so only
        // earlier siblings count. For example, children Limb, Mouth, Limb (the hit object) give 1.
        // The object must have a parent.
        foreach (Transform sibling in siblings)
        {
            if (sibling.gameObject == gameObject)
            {
                break;
            }
            if (sibling.gameObject.name == gameObject.name) count += 1;
        }
        return count;
    }
}
