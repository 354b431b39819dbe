/*
 * Tests handle views: the materials a StepHandleView shows in hovered and dragged states, the
 * opacities of a JointDotView, the distance HandleView measures along its normal, and the rotation
 * RotateToMatchNormal gives. Each test returns through AssertAndComplete with one combined
 * condition.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class HandleViewTests : TestCollectionObject{
    public GameObject handleViewPrefab;
    public GameObject jointDotPrefab;
    
    public override Boo.Lang.ICallable[] GetTests(){
        return new Boo.Lang.ICallable[]{new TestCallable(ShowingAStateShowsTheCorrectMaterial), new TestCallable(ShowingAStateForAJointDotShowsTheCorrectOpacity), new TestCallable(CalculateLocalDistanceBetweenStartPositionAndPointOnMovementLineReturnCorrectDistance), new TestCallable(RotatingToMatchNormalResultsInTheCorrectQuaternion)};
    }
    
    public virtual bool ShowingAStateShowsTheCorrectMaterial(){
        // The three materials share the Standard shader and differ only by color, so the check
        // compares colors.
        Shader shader = Shader.Find("Standard");
        Material normalMaterial = new Material(shader);
        Material materialWhenHovered = new Material(shader);
        materialWhenHovered.color = new Color(0.6f, 0.3f, 0.3f);
        Material materialWhenDragged = new Material(shader);
        materialWhenDragged.color = new Color(0.3f, 0.3f, 0.6f);
        // The prefab must carry a MeshRenderer, which is read after each state change.
        HandleView handleView = new StepHandleView(normalMaterial, materialWhenHovered, materialWhenDragged, this.handleViewPrefab);
        handleView.ShowHoveredState();
        MeshRenderer meshRenderer = handleView.gameObject.GetComponent<MeshRenderer>();
        Material materialBeingUsed1 = meshRenderer.material;
        handleView.ShowDraggedState();
        Material materialBeingUsed2 = meshRenderer.material;
        return this.AssertAndComplete(materialBeingUsed1.color == materialWhenHovered.color && materialBeingUsed2.color == materialWhenDragged.color, MethodBase.GetCurrentMethod());
    }
    
    public virtual bool ShowingAStateForAJointDotShowsTheCorrectOpacity(){
        // Zero position, scale 1 and no canvas; 0.5 is the hovered and 0.7 the dragged opacity.
        JointDotView dotView = new JointDotView(this.jointDotPrefab, Vector3.zero, 1, null, 0.5f, 0.7f);
        dotView.ShowHoveredState();
        // The joint dot prefab must have an Image, whose alpha SetOpacity writes.
        Image image = dotView.gameObject.GetComponent<Image>();
        dotView.ShowHoveredState();
        float opacityWhenHighlighted = image.color.a;
        dotView.ShowDraggedState();
        float opacityWhenDragged = image.color.a;
        return this.AssertAndComplete(opacityWhenHighlighted == 0.5f && opacityWhenDragged == 0.7f, MethodBase.GetCurrentMethod());
    }
    
    public virtual bool CalculateLocalDistanceBetweenStartPositionAndPointOnMovementLineReturnCorrectDistance(){
        HandleView handleView = new HandleView();
        handleView.positionWhenMostRecentDragStarted = new Vector3(10, 20, 30);
        handleView.normal = Vector3.up;
        // The expected values equal the offset from the drag start projected on the normal: (30,
        // 30, 30) on up gives 30.
        float distance1 = handleView.CalculateLocalDistanceBetweenStartPositionAndPointOnMovementLine(new Vector3(40, 50, 60));
        handleView.positionWhenMostRecentDragStarted = new Vector3(70, 80, 90);
        handleView.normal = Vector3.back;
        // (10, 10, -80) on back, which is (0, 0, -1), gives 80.
        float distance2 = handleView.CalculateLocalDistanceBetweenStartPositionAndPointOnMovementLine(new Vector3(80, 90, 10));
        return this.AssertAndComplete(distance1 == 30 && distance2 == 80, MethodBase.GetCurrentMethod());
    }
    
    public virtual bool RotatingToMatchNormalResultsInTheCorrectQuaternion(){
        HandleView handleView = new HandleView();
        handleView.gameObject = this.handleViewPrefab;
        handleView.normal = Vector3.right;
        handleView.RotateToMatchNormal();
        // rotation * Vector3.up is the object's local up in world space, expected to match the
        // normal.
        Vector3 centerOfCylinder1 = handleView.gameObject.transform.rotation * Vector3.up;
        handleView.normal = Vector3.back;
        handleView.RotateToMatchNormal();
        Vector3 centerOfCylinder2 = handleView.gameObject.transform.rotation * Vector3.up;
        // Unity's Vector3 == tolerates tiny float differences, so rotated axes can be compared
        // directly.
        return this.AssertAndComplete(centerOfCylinder1 == new Vector3(1, 0, 0) && centerOfCylinder2 == new Vector3(0, 0, -1), MethodBase.GetCurrentMethod());
    }
}
