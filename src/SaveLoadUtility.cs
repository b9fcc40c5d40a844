using System;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Local save files under Application.persistentDataPath. SaveFile/LoadFile keep an object as
/// plain JSON text; SaveBinary/LoadBinary keep the same JSON encrypted with AESCrypt under the
/// given key. Reading an encrypted file with LoadFile (or a plain one with LoadBinary) throws,
/// which QuestSave relies on to move old plain resume files to the encrypted form.
/// </summary>
public static class SaveLoadUtility
{
	static readonly JsonSerializerOptions mJsonOptions = new JsonSerializerOptions
	{
		IncludeFields = true,
	};

	/// <summary>
	/// Folder of every save file.
	/// </summary>
	public static string UserDataPath
	{
		get { return Application.persistentDataPath; }
	}

	static void MakeFolder(string path)
	{
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
	}

	static T MissingFile<T>(string path)
	{
		// Callers that load without a try (PicrossMain) expect an object back when nothing was
		// saved yet, so a type with a parameterless constructor gets a fresh one; others throw.
		if (typeof(T) != typeof(string) && !typeof(T).IsAbstract && typeof(T).GetConstructor(Type.EmptyTypes) != null)
		{
			Utility.Log("SaveLoadUtility: no file " + path + ", default " + typeof(T).Name);
			return Activator.CreateInstance<T>();
		}
		throw new FileNotFoundException("SaveLoadUtility: no file", path);
	}

	/// <summary>
	/// Writes obj to path as plain JSON, replacing the file.
	/// </summary>
	public static void SaveFile<T>(string path, T obj)
	{
		MakeFolder(path);
		File.WriteAllText(path, JsonSerializer.Serialize<T>(obj, mJsonOptions), Encoding.UTF8);
	}

	/// <summary>
	/// Reads a file written by SaveFile. Throws when the text is not that JSON.
	/// </summary>
	public static T LoadFile<T>(string path)
	{
		if (!File.Exists(path))
		{
			return MissingFile<T>(path);
		}
		string text = File.ReadAllText(path, Encoding.UTF8);
		return JsonSerializer.Deserialize<T>(text, mJsonOptions);
	}

	/// <summary>
	/// Writes obj to path as JSON encrypted with key.
	/// </summary>
	public static void SaveBinary<T>(string path, T obj, string key)
	{
		MakeFolder(path);
		string json = JsonSerializer.Serialize<T>(obj, mJsonOptions);
		File.WriteAllText(path, AESCrypt.EncryptString(json, key), Encoding.UTF8);
	}

	/// <summary>
	/// Reads a file written by SaveBinary with the same key. A missing file, a plain file or a
	/// wrong key throws.
	/// </summary>
	public static T LoadBinary<T>(string path, string key)
	{
		if (!File.Exists(path))
		{
			throw new FileNotFoundException("SaveLoadUtility: no file", path);
		}
		string json = AESCrypt.DecryptString(File.ReadAllText(path, Encoding.UTF8).Trim(), key);
		return JsonSerializer.Deserialize<T>(json, mJsonOptions);
	}
}
