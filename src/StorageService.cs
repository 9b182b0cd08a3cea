using System.IO;
using UnityEngine;

/// <summary>
/// Keeps an object as JSON of its public fields, in a file named after it under
/// Application.persistentDataPath.
/// </summary>
public class StorageService {
	/// <summary>
	/// Returns null when nothing is stored under that name.
	/// </summary>
	public T Load<T>(string name) where T : class {
		string path = GetPath(name);
		if (!File.Exists(path)) {
			return null;
		}
		return JsonUtility.FromJson<T>(File.ReadAllText(path));
	}

	public void Save(object data, string name) {
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(GetPath(name), JsonUtility.ToJson(data));
	}

	private string GetPath(string name) {
		return Path.Combine(Application.persistentDataPath, name + ".json");
	}
}
