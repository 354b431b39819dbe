/*
 * Writes every vertex of each mesh as a JSON object holding its position and its first three bone
 * index and weight pairs. All meshes go into one array, which is returned and optionally saved to
 * path.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class BoneWeightExporter
{
    public string result = "[";
    public bool first = true;
    public StreamWriter streamWriter;

    public virtual string Export(List<Mesh> meshes, string path) {
        int i = 0;
        Vector3 vertex = new Vector3();
        foreach (Mesh mesh in meshes) {
            i = 0;
            foreach (BoneWeight boneWeight in mesh.boneWeights) {
                if (!first) result += ","; else first = false;
                // boneWeights has one entry per vertex, so i picks the vertex that matches the
                // current weight.
                vertex = mesh.vertices[i];
                // Numbers use default ToString formatting, unlike the fixed two decimals in the
                // armature export, and the fourth bone weight is not written.
                result += "{\"location\":[" +
                    vertex.x + "," +
                    vertex.y + "," +
                    vertex.z + "],\"weights\":[" +
                    "[" + boneWeight.boneIndex0 + "," + boneWeight.weight0 + "]," +
                    "[" + boneWeight.boneIndex1 + "," + boneWeight.weight1 + "]," +
                    "[" + boneWeight.boneIndex2 + "," + boneWeight.weight2 + "]" +
                    "]" +
                "}";
                i += 1;
            }
        }
        result += "]";
        
        // An empty path skips writing the file.
        if (path != string.Empty)
        {
            streamWriter = File.CreateText(path);
            streamWriter.WriteLine(result);
            streamWriter.Close();
        }
        return result;
    }
}
