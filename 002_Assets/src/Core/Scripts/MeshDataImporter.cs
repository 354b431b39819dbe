/*
 * Base importer whose virtual methods answer 0 and null; JSONMeshDataImporter overrides them with
 * values read from files.
 */
using System;
using UnityEngine;

[Serializable]
public class MeshDataImporter
{


  public MeshDataImporter ()
  {
  }

  public virtual int ImportIndexOfFaceToAttachForBodyPartShape (String fileLocation){
    return 0;
  }

  public virtual MeshChange[] ImportMeshChangesForShapeParameter (String fileLocation, String shapeParameterName){
      return null;
  }

}
