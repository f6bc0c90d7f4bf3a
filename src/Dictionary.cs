/*
 * Keeps a lowercase word set for the chosen language, loaded lazily from a text asset under
 * Resources/Dictionary named by the language saved in PlayerPrefs (default "UK"). Lookups and
 * random picks both reload the set when it is empty or after SetDictionaryLanguage has flagged a
 * change, so a new language takes effect on the next call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public static class Dictionary
{
	private static Dictionary <string, bool> dictionary = new Dictionary<string, bool>();
	private static bool languageWasChanged;

	//Initial method for reading words from dictionary
	private static void InitDictionary()
    {
	    Debug.Log ("Init Dictionary: " + GetDictionaryLanguage());
        languageWasChanged = false;
        dictionary.Clear();
		string[] words = ReadDataFromFile ();
		foreach (string word in words) {
			if (!dictionary.ContainsKey (word.ToLower ()))
				dictionary.Add (word.ToLower (), true);
		}
    }

	//Reading words from dictionary
	private static string[] ReadDataFromFile() {
		TextAsset binaryData = Resources.Load<TextAsset> ("Dictionary/" + GetDictionaryLanguage());
		// Words must be separated by single spaces; the text is lowercased here and again when
		// each word is stored.
		return binaryData.text.ToLower().Split (' ');
	}

	//Is words present in dictionary
	public static bool IsDictionaryContain(string word)
	{
	    if (dictionary.Count == 0 || languageWasChanged) {
            InitDictionary();
        }
		return dictionary.ContainsKey (word.ToLower ());
	}

	//Get random words from dictionary
	public static string GetWordFromDictionary() {
		if (dictionary.Count == 0 || languageWasChanged) {
			InitDictionary();
		}
		// All keys are copied into a list on every call and one is picked uniformly; Random.Range
		// with int arguments excludes the upper bound.
		return dictionary.Keys.ToList () [Random.Range(0, dictionary.Keys.Count)];
	}

	public static void SetDictionaryLanguage(string newLanguage)
    {
	    languageWasChanged = true;
        PlayerPrefs.SetString("DictionaryLanguage", newLanguage);
    }

    public static string GetDictionaryLanguage()
    {
        return PlayerPrefs.GetString("DictionaryLanguage", "UK");
    }
}
