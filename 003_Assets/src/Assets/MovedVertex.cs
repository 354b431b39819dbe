/*
 * Pairs an original face corner with the smoothed vertex that replaces it during subdivision.
 */
using System;

[Serializable]
public class MovedVertex{
  public QuadMeshVertex originalVertex;
  public QuadMeshVertex newVertex;

  public MovedVertex(QuadMeshVertex originalVertex, QuadMeshVertex newVertex){
    this.originalVertex = originalVertex;
    this.newVertex = newVertex;
  }
}
