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
			LocalizationData data = JsonUtility.FromJson<LocalizationData> (File.ReadAllText (filePath));
			foreach (string name in new[] { SystemLanguage.English.ToString (), StartupManager.gameLanguage.ToString () }) {
				foreach (LocalizationLanguage language in data.languages) {
					if (language.language == name) {
						foreach (LocalizationItem item in language.items) {
							localizedText [item.key] = item.value;
						}
					}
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

[System.Serializable]
public class LocalizationData
{
	public LocalizationLanguage[] languages;
}

[System.Serializable]
public class LocalizationLanguage
{
	public string language;
	public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
	public string key;
	public string value;
}
