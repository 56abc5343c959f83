using UnityEngine;

public class Translations : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Returns the key unchanged, so callers display the key itself.
	/// </summary>
	public static string getTranslation(string key){
		return key;
	}
}
