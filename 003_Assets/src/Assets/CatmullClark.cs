using System;

using UnityEngine;

[Serializable]
public class CatmullClark:MonoBehaviour{
  /// <summary>
  /// Applied to one coordinate at a time. Valences of 2 and below take the fallback branch.
  /// </summary>
  public static float AveragePositionFeature(
      float valence,
      float averageFacePoint,
      float averageEdgeMidPoint,
      float vertex){
    // this calculation is independent for all coordinates (after every value
    // was replaced by its appropiate average)
    float position = 0;

    // but to be able to do this, the vertex valence needs to be greater than
    // two, since for lower valences there is no calculatable result
    if (valence > 2){
      // Worked example with valence 4: face average 1, edge average 2, vertex 4 gives 1/4 + 2*2/4
      // + 4*1/4 = 2.25. At valence 3 the vertex's own weight is zero.
      position =
          averageFacePoint / valence +
          2 * averageEdgeMidPoint / valence +
          vertex * (valence - 3) / valence;
    } else {
      // in this case the result is the avarage of the averaged edge midpoint
      // and the vertex itself
      position = (averageEdgeMidPoint + vertex) / 2;
    }

    return position;
  }
}
