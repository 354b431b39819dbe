/*
 * Records the highest passed level in a file as the hash of the index joined with a salt string,
 * not as the plain number. Reading rebuilds hashes for candidate indexes and compares them with
 * the stored text, and saving reuses that read to write only higher indexes.
 */
using System;
using UnityEngine;
using Runtime = Boo.Lang.Runtime;
using Object = UnityEngine.Object;
using System.IO;

[Serializable]	
public class ProgressController
{	
	public string progressFileLocation = "progress.save";
	public string progressFilePath;
	public string saltString = "salt";
	
	public ProgressController()
	{
		progressFilePath = Path.Combine(Application.persistentDataPath, progressFileLocation);
	}
	
	public virtual int GetIndexOfHighestLevelPassed()
	{
		if(!File.Exists(progressFilePath))
		{
			Debug.Log("nope");
			return -1;
		}
		
		else
		{
			var reader = new StreamReader(progressFilePath);
			var hashString = reader.ReadToEnd().Trim();
			reader.Close();
			
			var index = 0;
			// Tries 0, 1, 2 and so on; if nothing matches it stops at 30 and returns 30.
			while(Runtime.RuntimeServices.op_Addition(index,saltString).GetHashCode()+string.Empty != hashString)
			{ 
				if(index >= 30)
					break;	
				index++;
			}
			
			return index;
		}
	}
	
	public virtual void SavePassedLevelIfHighest( int index )
	{
		var currentLevelHash = Runtime.RuntimeServices.op_Addition(index,saltString).GetHashCode()+string.Empty;
		// A missing file gives -1, so any index from 0 up is saved; with 4 stored, saving 2
		// returns here.
		if(index <= GetIndexOfHighestLevelPassed()) return;
		
		StreamWriter writer = File.CreateText(progressFilePath);
		writer.WriteLine( currentLevelHash );
		writer.Close();
	}
	

}
