/*
 * Keeps typed float, string, int and bool settings in an in-memory dictionary backed by
 * PlayerPrefs. Each entry lives in a numbered slot stored as three strings (its key, its type name
 * and its value), plus a shared slot count. The static constructor reads every slot once on first
 * use. After that, getters read only the dictionary, while setters update it and write the slot at
 * once. Values are turned to and from text through the parseTypes table, matched by Type.Name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class HelloPrefs
{
    private static Dictionary<string, SaveData> data = new Dictionary<string, SaveData>();

    /// <summary>
    /// InvariantCulture keeps numbers readable on any locale: 1.5f is always stored as "1.5", never
    /// "1,5". A bool reads as true only for "true", in any letter case.
    /// </summary>
    private static readonly DataType[] parseTypes = 
    {
        new DataType
        {
            dataType = typeof(float), 
            ConvertToObject = (p) => Convert.ToSingle(p, CultureInfo.InvariantCulture),
            ConvertToString = (p) => Convert.ToString((float)p, CultureInfo.InvariantCulture)
        },

        new DataType
        {
            dataType = typeof(string), 
            ConvertToObject = (p) => p,
            ConvertToString = (p) => (string)p
        },

        new DataType
        {
            dataType = typeof(int), 
            ConvertToObject = (p) => Convert.ToInt32(p, CultureInfo.InvariantCulture),
            ConvertToString = (p) => Convert.ToString((int)p, CultureInfo.InvariantCulture)
        },

        new DataType
        {
            dataType = typeof(bool), 
            ConvertToObject = (p) => p.ToLower() == "true",
            ConvertToString = (p) => (bool)p ? "true" : "false"
        },
    };
    
    private class DataType
    {
        public Type dataType;
        public Func<string, object> ConvertToObject;
        public Func<object, string> ConvertToString;
    }

    public struct SaveData
    {
        public object data;
        public Type saveDataType;
        public string key;
        /// <summary>
        /// Slot number used in the PlayerPrefs key names, e.g. _KEY + 3 for slot 3.
        /// </summary>
        public int index;

        public override string ToString ()
        {
            return string.Format ("[SaveData {0} {1} {2} {3}]", data.ToString(), saveDataType.ToString(), key, index);
        }
    }

    private const string _KEY = "__KEY_";
    private const string _TYPE = "__TYPE_";
    private const string _DATA = "__DATA_";
    private const string _COUNT = "__FIELD_COUNT";

    static HelloPrefs ()
    {
        LoadAll ();
    }

    private static void LoadAll ()
    {
        var savedCount = PlayerPrefs.GetInt(_COUNT, 0);
        for (int i = 0; i < savedCount; ++i) {
            Load(i);
        }
    }

    public static string[] Keys
    {
        get {
            // Returns a copy, so callers cannot change the dictionary through it.
            return new List<string> (data.Keys).ToArray();
        }
    }

    public static SaveData[] Data
    {
        get {
            return new List<SaveData> (data.Values).ToArray();
        }
    }

    private static void Load (int pIndex)
    {
        var type = GetType (PlayerPrefs.GetString (_TYPE + pIndex));
        // A slot whose stored type name matches no entry in parseTypes is left out of the
        // dictionary.
        if (type == null) {
            return;
        }
        var saveDataType = type.dataType;
        var saveData = new SaveData
        {
            key = PlayerPrefs.GetString (_KEY + pIndex),
            index = pIndex,
            saveDataType = saveDataType,
            data = Parse (PlayerPrefs.GetString (_DATA + pIndex), saveDataType)
        };
        data.Add(saveData.key, saveData);
    }

    public static string GetString (string pKey, string pDefault = "")
    {
        return GetValue (pKey, pDefault);
    }

    public static int GetInt (string pKey, int pDefault = -1)
    {
        return GetValue (pKey, pDefault);
    }

    public static bool GetBool (string pKey, bool pDefault = false)
    {
        return GetValue (pKey, pDefault);
    }

    public static float GetFloat (string pKey, float pDefault = -1.0f)
    {
        return GetValue (pKey, pDefault);
    }

    public static T GetValue<T> (string pKey, T pDefault)
    {
        // A key that is absent returns pDefault without any log.
        var returnValue = pDefault;
        SaveData saveData;
        if (data.TryGetValue (pKey, out saveData)) {
            // The check is on the stored boxed type, so an int entry read with GetFloat logs an
            // error and returns the default rather than converting.
            if (saveData.data is T) {
                returnValue = ((T)saveData.data);
            } else {
                Debug.LogError("key: " + pKey + " exists but is not of type");
            }
        }

        return returnValue;
    }

    public static void SetString (string pKey, string pValue)
    {
        SetValue (pKey, pValue);
    }

    public static void SetInt (string pKey, int pValue)
    {
        SetValue (pKey, pValue);
    }

    public static void SetBool (string pKey, bool pValue)
    {
        SetValue (pKey, pValue);
    }

    public static void SetFloat (string pKey, float pValue)
    {
        SetValue (pKey, pValue);
    }

    public static void SetValue<T> (string pKey, T pValue)
    {
        SaveData saveData;
        if (data.TryGetValue (pKey, out saveData)) {
            if (saveData.data is T) {
                saveData.data = pValue;
                // SaveData is a struct, so the changed copy has to be stored back, or the
                // dictionary keeps the old value.
                data[pKey] = saveData;
            } else {
                Debug.LogError("key: " + pKey + " exists but is not of type");
            }
        } else {
            Type saveDataType = typeof(T);
            // Types with no converter in parseTypes are never added or saved; GetType logs the
            // error.
            if (GetType (saveDataType.Name) == null) {
                return;
            }
            saveData = new SaveData
            {
                key = pKey,
                saveDataType = saveDataType,
                data = pValue,
                index = PlayerPrefs.GetInt (_COUNT, 0)
            };
            data.Add(pKey, saveData);
        }

        Save (saveData);
    }

    private static void Save (SaveData pData)
    {
        PlayerPrefs.SetString (_KEY + pData.index, pData.key);
        // The value becomes text through the converter for its type name, the same one Load uses
        // to read it back.
        PlayerPrefs.SetString (_DATA + pData.index, GetType(pData.saveDataType.Name).ConvertToString(pData.data));
        PlayerPrefs.SetString (_TYPE + pData.index, pData.saveDataType.Name);
        // The count is rewritten on every save so that LoadAll knows how many slots to read, a
        // skipped slot included.
        PlayerPrefs.SetInt (_COUNT, Math.Max (PlayerPrefs.GetInt (_COUNT, 0), pData.index + 1));
    }

    private static DataType GetType (string pType)
    {
        var dataType = parseTypes.Find ((p) => {
            // The match is on the short Type.Name, e.g. "Single" for float and "Int32" for int,
            // which is also what the slots store.
            return p.dataType.Name == pType;
            });
        if (dataType == null) {
            Debug.LogError("type is null " + pType);
        }

        return dataType;
    }

    private static object Parse (string pData, Type pType)
    {
        var dataType = GetType (pType.Name);
        return dataType.ConvertToObject (pData);
    }

    public static void DebugPrint ()
    {
        Data.ForEach ((pData) => {
            Debug.Log(pData.ToString());
            });
    }
}
