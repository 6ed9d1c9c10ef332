using UnityEngine;
using System.Collections;
using System.Diagnostics;

using Debug = UnityEngine.Debug;

public class Globalizer 
{
	/// <summary>
	/// LoadLanguage replaces this wholesale. A missing file keeps the previous language, but a file
	/// that fails to decode leaves it null.
	/// </summary>
	private static Hashtable _dictionary;
	
	/// <summary>
	/// checks if there is localization for specific phrase
	/// </summary>
	/// <returns><c>true</c>, if localized phrase exists, <c>false</c> otherwise.</returns>
	public static bool HasLocalizedPhrase(string pKey)
	{
		return _dictionary.ContainsKey(pKey);
	}
	
	/// <summary>
	/// Gets a localized phrase
	/// Dummy shows "L:phrase" if it doesn't exist
	/// </summary>
	/// <returns>The localized phrase.</returns>
	/// <param name="key">phrase Key.</param>
	public static string GetLocalizedPhrase(string key)
	{
		if (_dictionary.ContainsKey(key))
		{
			return _dictionary[key].ToString();
		}
		
		// A missing key comes back marked, so "menu_play" gives "(L): menu_play".
		return "(L): " + key;
	}
	
	/// <summary>
	/// English is loaded on first use of the class.
	/// </summary>
	static Globalizer()
	{
		_dictionary = new Hashtable();
		LoadLanguage("en");
	}
	
	/// <summary>
	/// Loads specific language pack
	/// </summary>
	/// <param name="file">language code</param>
	public static void LoadLanguage(string file)
	{
        // Path is relative to a Resources folder without an extension, so "de" loads
        // Locale/locale_de.
        string dir = "Locale/locale_" + file;
        TextAsset data = Resources.Load(dir, typeof(TextAsset)) as TextAsset;
        if (data == null)
        {
            Debug.LogError("could not load file" + dir);
            return;
        }
        
		_dictionary = (Hashtable) JSON.JsonDecode(data.text);
		if (_dictionary == null)
		{
            Debug.LogError("could not load file" + dir);
		}
	}
}
