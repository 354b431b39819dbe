/*
 * Serialises a bone hierarchy to a JSON-style array. It walks depth-first from the root bone and
 * writes each bone as [name, [x,y,z], parentName] with world positions to two decimals, then
 * optionally saves the text to path.
 */
using System;
using System.Globalization;
using Boo.Lang;
using System.IO;
using UnityEngine;

[System.Serializable]
public class ArmatureExporter
{
    public string result = "[";
    public StreamWriter streamWriter;

    public virtual string Export(GameObject obj, string path)
    {
        // Find searches direct children only, so the root bone must sit directly under obj.
        var rootBone = obj.transform.Find("RootBone:0:N:0");
        AddBoneToJson(rootBone, true);
        ProcessChildrenOfBone(rootBone);

        result = result + "]";
        // An empty path skips the file, and the string is only returned.
        if (path != string.Empty)
        {
            streamWriter = File.CreateText(path);
            streamWriter.WriteLine(result);
            streamWriter.Close();
        }
        return result;
    }

    public virtual void ProcessChildrenOfBone(Transform bone)
    {
        foreach (Transform currentChild in bone)
        {
            AddBoneToJson(currentChild, false);
            ProcessChildrenOfBone(currentChild);
        }
    }

    public virtual void AddBoneToJson(Transform bone, bool first)
    {
        // Only the root is written without a leading comma separator.
        if (!first)
        {
            result = result + ", ";
        }
        // InvariantCulture keeps a dot as the decimal mark whatever the locale; for example, 1
        // becomes 1.00.
        this.result += "[\"" + bone.gameObject.name + "\"," + "[" + 
            bone.position.x.ToString("F2", CultureInfo.InvariantCulture) + "," +
            bone.position.y.ToString("F2", CultureInfo.InvariantCulture) + "," +
            bone.position.z.ToString("F2", CultureInfo.InvariantCulture) + "]," + 
            "\"" + bone.parent.gameObject.name + "\"]";
    }
}
