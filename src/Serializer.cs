using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for components that save and load their data as JSON files named by configFileName.
/// </summary>
public abstract class Serializer : MonoBehaviour 
{
	public string configFileName; //! This is the string name of the file to be saved.

	public abstract void Save();
	public abstract void Load();
	
    protected T DeSerializeObject<T>(string input) where T : new()
    {
        return JsonFx.Json.JsonReader.Deserialize<T>(input);
    }

    protected T[] DeSerializeObjectArray<T>(string input) where T : new()
    {
        return JsonFx.Json.JsonReader.Deserialize<T[]>(input);
    }

    /// <summary>
    /// Copies the deserialized array into a new list; the input must be a JSON array.
    /// </summary>
    protected List<T> DeSerializeObjectList<T>(string input) where T : new()
    {
        List<T> newList = new List<T>();
        T[] objs = DeSerializeObjectArray<T>(input);

        for (int i = 0; i < objs.Length; i++)
        {
            newList.Add(objs[i]);
        }

        return newList;
    }

    protected string SerializeObject<T>(T input) where T : new()
    {
        return JsonFx.Json.JsonWriter.Serialize(input);
    }

    protected string SerializeObjectList<T>(List<T> input) where T : new()
    {
        return SerializeObjectArray<T>(input.ToArray());
    }

    protected string SerializeObjectArray<T>(T[] input) where T : new()
    {
        return JsonFx.Json.JsonWriter.Serialize(input);
    }
	
	/**
	 * ! Method: saveConfigFile(string file)
	 * ! saveConfigFile() Saves the config file to the global field configFileName. Make sure this is set before save is called.
	 * ! @parameter string file is the configFile that has been serialized from an object and is ready to be saved"
	 * ! Exception: if no file name is in configFileName, or if no data is passed into the method, an error log will be printed.
	 **/
	protected void SaveConfigFile(string file)
	{
		// An unset file name or empty data only logs a warning and writes nothing.
		if(configFileName == string.Empty || configFileName == null || file == null || file == string.Empty)
		{
			Debug.LogWarning(string.Format("ERROR: Forgot to set configFileName OR no data to save\nconfigFileName is: {0}\nfile length is: {1}",configFileName,file == null ? 0 : file.Length));
			return;
		}

		// The folder is created on first save so WriteAllText does not fail on a missing
		// directory.
		if(!System.IO.Directory.Exists(folderPath))
		{
			System.IO.Directory.CreateDirectory(folderPath);
		}

		// Overwrites any existing file of the same name.
		System.IO.File.WriteAllText(filePath, file);
	}

	protected string folderPath
	{
		// Files live in a configFilesJson folder under the application base directory.
		get { return string.Format("{0}configFilesJson/", System.AppDomain.CurrentDomain.BaseDirectory); }
	}

	protected string filePath
	{
		get { return string.Format("{0}{1}",folderPath, configFileName); }
	}
}
