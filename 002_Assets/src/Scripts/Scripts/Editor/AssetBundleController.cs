/*
 * Loads asset bundles from two folders under Application.dataPath, once per component because of
 * the loaded flag. Scenario bundles go into scenarioBundles in case-insensitive file-name order.
 * Body-part bundles come from each subfolder and go into bodyPartBundles, keyed by lower-case file
 * name without extension. Other code takes bodyPartBundles from here for importers.
 * CloseAllBundles unloads every bundle with false, which keeps assets already loaded from them.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class AssetBundleController: MonoBehaviour
{
    public List<AssetBundle> scenarioBundles = new List<AssetBundle>();
    public Hashtable bodyPartBundles = new Hashtable();
    public string scenarioFolder = "Resources/Scenarios/";
    public string bodyPartFolder = "Resources/BodyParts/";
    public bool loaded = false;

    public virtual void Start() {
        // A repeated Start call returns at once, so bundles are not loaded twice.
        if (loaded) return;
        string path = null;

        string scenarioDir = Path.Combine(Application.dataPath, scenarioFolder);
        FileInfo[] scenarioInfos = new DirectoryInfo(scenarioDir).GetFiles();
        // Sorting fixes the order of scenarioBundles regardless of the order the file system
        // returns.
        Array.Sort(scenarioInfos, (x, y) => string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase));
        foreach (FileInfo scenarioInfo in scenarioInfos) {
            // The sandbox test compares the whole name, so only a file named exactly sandbox, with
            // no extension, is excluded.
            if (scenarioInfo.Extension == ".manifest"
               || scenarioInfo.Extension == ".meta"
               || scenarioInfo.Name == "sandbox") {
                continue;
            }
            path = Path.Combine(scenarioDir, scenarioInfo.Name);
            AssetBundle scenarioBundle = AssetBundle.LoadFromFile(path);
            // A load that returns null is left out of the list.
            if (scenarioBundle != null) scenarioBundles.Add(scenarioBundle);
        }

        //load all bodypart bundles, put them in a hashtable mapping body part names to bundles
        string bodyPartsDir = Path.Combine(Application.dataPath, bodyPartFolder);
        foreach (DirectoryInfo subDirectory in new DirectoryInfo(bodyPartsDir).GetDirectories()) {
            FileInfo[] bodyPartInfos = new DirectoryInfo(subDirectory.ToString()).GetFiles();
            foreach (FileInfo bodyPartInfo in bodyPartInfos) {
                if (bodyPartInfo.Extension == ".manifest"
                   || bodyPartInfo.Extension == ".meta"
                   || bodyPartInfo.Extension == ".db") {
                    continue;
                }
                path = Path.Combine(bodyPartsDir, Path.Combine(subDirectory.Name, bodyPartInfo.Name));
                string bodyPartName = Path.GetFileNameWithoutExtension(bodyPartInfo.Name).ToLower();
                // Keys are lower-cased file names, so same-named files in different subfolders
                // share one key, and the one loaded last wins.
                bodyPartBundles[bodyPartName] = AssetBundle.LoadFromFile(path);
            }
        }
        loaded = true;
    }

    public virtual void CloseAllBundles() {
        foreach (AssetBundle bundle in scenarioBundles) {
            bundle.Unload(false);
        }

        foreach (DictionaryEntry item in bodyPartBundles) {
            AssetBundle bundle = item.Value as AssetBundle;
            bundle.Unload(false);
        }

    }
}
