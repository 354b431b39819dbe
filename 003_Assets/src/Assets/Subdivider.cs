using System;

// Base of the mesh subdividers (CatmullClarkSubdivider): turns originalMesh into a finer mesh, kept in result.
[Serializable]
public abstract class Subdivider {
  public QuadMesh originalMesh;
  public QuadMesh result;

  // when set, each vertex of the original mesh lists the vertices of the result that came from it
  // (QuadMeshVertex.verticesRelatedTo)
  public bool setReferencesInOriginalMesh;

  public abstract QuadMesh Run();
}
