using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
	public static LocalizationManager instance;

	private Dictionary<string, string> localizedText = new Dictionary<string, string> ();
	private bool isReady = false;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);
	}

	public void LoadLocalizedText(string fileName)
	{
		localizedText = new Dictionary<string, string> ();
		string filePath = Path.Combine (Application.streamingAssetsPath, fileName);

		if (File.Exists (filePath)) {
			Dictionary<string, Dictionary<string, string>> languages = JsonUtility.FromJson<Dictionary<string, Dictionary<string, string>>> (File.ReadAllText (filePath));
			Dictionary<string, string> values;
			if (languages.TryGetValue (SystemLanguage.English.ToString (), out values)) {
				foreach (KeyValuePair<string, string> pair in values) {
					localizedText [pair.Key] = pair.Value;
				}
			}
			if (languages.TryGetValue (StartupManager.gameLanguage.ToString (), out values)) {
				foreach (KeyValuePair<string, string> pair in values) {
					localizedText [pair.Key] = pair.Value;
				}
			}
			Debug.Log ("Data loaded, dictionary contains: " + localizedText.Count + " entries");
		} else {
			Debug.Log ("Cannot find file: " + filePath);
		}

		isReady = true;
	}

	public string GetLocalizedValue(string key)
	{
		string result;
		if (localizedText.TryGetValue (key, out result)) {
			return result;
		}
		return key;
	}

	public bool GetIsReady()
	{
		return isReady;
	}
}
