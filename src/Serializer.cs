/*
 * Static helpers that write and read save objects under Application.persistentDataPath, with Save
 * and Load always routed to the binary formatter. The binary reader installs a SerializationBinder
 * that throws on any type other than primitives, a few system value types, strings, arrays and
 * generic collections of allowed types, and types from this assembly. In Ironmode both save paths
 * replace a SaveData's ironmodeKey with the target file's creation time when it still holds the
 * literal IRONMODE_KEY. The remaining methods are thin wrappers that prefix paths with the data
 * directory.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Serializer
{
	public Serializer () {}
	[NonSerialized]
	public static bool useJSON = true;

	public static void Save(System.Object @object, string path) {
		// Always binary; useJSON is not consulted here.
		SaveBINARY(@object, path);
	}

	public static System.Object Load(string path) {
		return LoadBINARY(path);
	}

	public static void SaveJSON(  System.Object  @object, string path)
	{
		bool isIronmode = true;
		// Ensures the SaveGame folder exists so paths inside it can be written.
		Directory.CreateDirectory(Application.persistentDataPath + "/SaveGame");

		if (Game.GetPlayerInfo().Settings.Ironmode == isIronmode) {
			SaveData ironmodeObject = @object as SaveData;
			if (ironmodeObject != null && !String.IsNullOrEmpty(ironmodeObject.ironmodeKey) && ironmodeObject.ironmodeKey == "IRONMODE_KEY") {
				ironmodeObject.ironmodeKey = File.GetCreationTime(Application.persistentDataPath + "/" + path).ToString();
			}
		}
		File.WriteAllText(Application.persistentDataPath + "/" + path, JsonUtility.ToJson(@object).ToString());
	}

	public static System.Object LoadJSON(string path) {
		if (!FileExists(path)) {
			return null;
		}
		// Always parses the text as SaveData; a missing file gives null.
		return JsonUtility.FromJson<SaveData>(File.ReadAllText(Application.persistentDataPath + "/" + path));
	}

	public static void SaveBINARY(System.Object @object, string path) {
		bool isIronmode = true;
		BinaryFormatter formatter = new BinaryFormatter();
		FileStream file = null;
		Directory.CreateDirectory(Application.persistentDataPath + "/SaveGame");
		// The file is created before the Ironmode check, so GetCreationTime below reads a file
		// that exists.
		file = File.Create(Application.persistentDataPath + "/" + path);
		if (Game.GetPlayerInfo().Settings.Ironmode == isIronmode) {
			SaveData ironmodeObject = @object as SaveData;
			if (ironmodeObject != null && !String.IsNullOrEmpty(ironmodeObject.ironmodeKey) && ironmodeObject.ironmodeKey == "IRONMODE_KEY") {
				ironmodeObject.ironmodeKey = File.GetCreationTime(Application.persistentDataPath + "/" + path).ToString();
			}
		}
		formatter.Serialize(file, @object);
		file.Close();
	}

	public static System.Object LoadBINARY(string path) {
		System.Object @object = null;
		if (FileExists(path)) {
			BinaryFormatter formatter = new BinaryFormatter();
			// The binder checks every type named in the stream before any object is built.
			formatter.Binder = new SaveBinder();
			FileStream file = File.Open(Application.persistentDataPath + "/" + path, FileMode.Open);
			@object = formatter.Deserialize(file);
			file.Close();
		} else Debug.LogWarning("Serializer attempted to load from empty path: [" + path + "]");
		return @object;
	}

	private sealed class SaveBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName) {
			// Resolves the type from the names stored in the stream; an unresolvable or disallowed
			// type aborts the whole load.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAllowed(type)) throw new SerializationException("Type not allowed in save data: " + typeName);
			return type;
		}

		private static bool IsAllowed(Type type) {
			// Arrays are judged by their element type, so int[][] passes and an array of delegates
			// does not.
			if (type.IsArray) return IsAllowed(type.GetElementType());
			if (typeof(Delegate).IsAssignableFrom(type)) return false;
			if (type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan)) return true;
			if (type.IsGenericType) {
				Type def = type.GetGenericTypeDefinition();
				// The generic definition must come from System.Collections.Generic, Boo.Lang or
				// this assembly, and every type argument is checked recursively, so
				// Dictionary<string,Action> fails because Action is a delegate.
				if (def.Namespace != "System.Collections.Generic" && def.Namespace != "Boo.Lang" && def.Assembly != typeof(Serializer).Assembly) return false;
				foreach (Type arg in type.GetGenericArguments()) if (!IsAllowed(arg)) return false;
				return true;
			}
			// Any other type must be defined in the same assembly as Serializer.
			return type.Assembly == typeof(Serializer).Assembly;
		}
	}
	
	public static bool FileExists(string path) {
		return File.Exists(Application.persistentDataPath + "/" + path);
	}
	
	public static FileInfo[] FilesAtPath(string path) {
		return FilesAtPath(path, "*");
	}
	
	public static FileInfo[] FilesAtPath(string path, string search) {
		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/" + path);
		// The pattern gets a leading *, so a search of .sav matches any name ending in .sav, and
		// the one-argument overload matches every file.
		return dir.GetFiles("*" + search);
	}
	
	public static void DeleteFileAt(string path) {
		if (FileExists(path)) {
			GetFileInfo(path).Delete();
		}
	}
	
	public static FileInfo GetFileInfo(string path) {
		return new FileInfo(Application.persistentDataPath + "/" + path);
	}
	
	public static bool DirectoryExists(string path) {
		// Paths are relative to persistentDataPath, with a trailing slash added for directories.
		return Directory.Exists(Application.persistentDataPath + "/" + path + "/");
	}
	
	public static void CreateDirectory(string path) {
		if (!DirectoryExists(path)) Directory.CreateDirectory(Application.persistentDataPath + "/" + path + "/");
	}
}
