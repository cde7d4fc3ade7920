using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Linq;

public class SaveManager : MonoBehaviour {

    /// <summary>
    /// Deserialization accepts types only from the core library and from T's assembly. Any other
    /// type throws, and LoadDictionary turns that into a null return.
    /// </summary>
    private class SaveDataBinder<T> : SerializationBinder {
        public override System.Type BindToType(string assemblyName, string typeName) {
            string name = new AssemblyName(assemblyName).Name;
            if (name != typeof(object).Assembly.GetName().Name && name != typeof(T).Assembly.GetName().Name) {
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
            return System.Type.GetType(typeName + ", " + assemblyName);
        }
    }

    /// <summary>
    /// FileMode.Create replaces any existing file of that name in persistentDataPath.
    /// </summary>
    public static void SaveDictionary<T>(Dictionary<string, T> data, string fileName) {
        string destination = Path.Combine(Application.persistentDataPath, fileName);

        BinaryFormatter bf = new BinaryFormatter();
        using (FileStream file = File.Open(destination, FileMode.Create)) {
            bf.Serialize(file, data);
            file.Flush();
        }
    }

    /// <summary>
    /// Returns null on a missing file, an unreadable file, a rejected type or a cast mismatch. The
    /// error message is logged.
    /// </summary>
    public static Dictionary<string, T> LoadDictionary<T>(string fileName) {

        string destination = Path.Combine(Application.persistentDataPath, fileName);

        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveDataBinder<T>();
        try {
            using (FileStream file = File.Open(destination, FileMode.Open)) {
                object data = bf.Deserialize(file);
                return (Dictionary<string, T>)data;
            }

        } catch (System.Exception e) {
            Debug.Log(e.Message);
        }
        return null;
    }

    public static void SaveJsonToDisk(object data, string fileName) {
        string destination = Path.Combine(Application.persistentDataPath, fileName);
        string json = JsonUtility.ToJson(data);
        using (StreamWriter sw = File.CreateText(destination)) {
            sw.Write(json);
        }
    }

    /// <summary>
    /// Returns default(T) when the file is missing or FromJson throws ArgumentException. Other IO
    /// exceptions propagate to the caller.
    /// </summary>
    public static T LoadJsonFromDisk<T>(string fileName) {
        string destination = Path.Combine(Application.persistentDataPath, fileName);
        try {
            if (File.Exists(destination)) {
                using (StreamReader sr = File.OpenText(destination)) {
                    string dataAsJson = sr.ReadToEnd();
                    T data = JsonUtility.FromJson<T>(dataAsJson);
                    return data;
                }
            }
        } catch (System.ArgumentException e) {
            print(e.Message);
            return default(T);
        }
        return default(T);
    }

    /// <summary>
    /// Does nothing when the file does not exist.
    /// </summary>
    public static void DeleteFileFromDisk(string fileName) {
        string destination = Path.Combine(Application.persistentDataPath, fileName);
        if (File.Exists(destination)) {
            File.Delete(destination);
        }

    }

    #region  Extra
    /// <summary>
    /// Saves immediately, so the value survives an abrupt quit.
    /// </summary>
    public static void SaveIdInt(string key, int id) {
        PlayerPrefs.SetInt(key, id);
        PlayerPrefs.Save();
    }

    public static int LoadIdInt(string key, int defaultId = 0) {
        return PlayerPrefs.GetInt(key, defaultId);
    }

    public static void SaveIdString(string key, string id) {
        PlayerPrefs.SetString(key, id);
        PlayerPrefs.Save();
    }

    public static string LoadIdString(string key, string defaultId = "") {
        return PlayerPrefs.GetString(key, defaultId);
    }

    /// <summary>
    /// Ids must not contain commas, or they split into several ids on load.
    /// </summary>
    public static void SaveIds(string keyName, IEnumerable<string> items) {
        string ids = string.Join(",", items.ToArray());
        PlayerPrefs.SetString(keyName, ids);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// An empty string becomes an empty set instead of a set holding one empty id. Duplicates
    /// collapse into one entry.
    /// </summary>
    public static HashSet<string> LoadIds(string keyName) {
        var loadItemIdsAsStr = PlayerPrefs.GetString(keyName, "");
        if (string.IsNullOrEmpty(loadItemIdsAsStr)) {
            return new HashSet<string>();
        } else {
            return new HashSet<string>(loadItemIdsAsStr.Split(','));
        }
    }

    #endregion
}
