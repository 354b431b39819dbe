using System;

/// <summary>
/// Pairs an edge with the vertex created for it. Neighbouring faces may get EdgePoints holding the
/// same vertex.
/// </summary>
[Serializable]
public class EdgePoint{
  /// edge point creation
  // The edge point addative for given edge
  public QuadMeshEdge createdForEdge;

  // The edge point itself, not the attached face points can be identified as
  // edge points, as long as the mesh has no holes (its Euler
  // characteristic is nonnegative
  public QuadMeshVertex vertex;

  public EdgePoint(QuadMeshVertex vertex, QuadMeshEdge createdForEdge){
    this.vertex = vertex;
    this.createdForEdge = createdForEdge;
  }
}
