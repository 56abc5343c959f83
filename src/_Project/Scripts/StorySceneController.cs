/*
 * Controls a story scene. On start it resets time to normal speed. When LoadTheNextScene is called
 * it shows a loading wheel, optionally shows an interstitial ad, and loads the configured next
 * scene through SceneLoader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StorySceneController : MonoBehaviour {

	public GameObject loadingWheel;

	public string nextSceneToLoad;
	public bool willShowAdAfterEnd = false;


	void Start () {
		Time.timeScale = 1;
		// Keeps the physics step matched to the restored time scale, which here is 0.02 s.
		Time.fixedDeltaTime = StartupManager.defaultFixedDeltaTime * Time.timeScale;
	}
	
	void Update () 
	{	
		

	}

	public void GetToLoadingMode()
	{
		if (loadingWheel)
		{
			loadingWheel.SetActive (true);	
		}

	}




	public void LoadTheNextScene()
	{
		GetToLoadingMode ();

		if (willShowAdAfterEnd && GPGController.instance) {
			GPGController.instance.ShowSingleInterstitial ();
		}
		
		// Without a SceneLoader no scene is loaded, and only the loading wheel appears.
		if (SceneLoader.instance) {
			SceneLoader.instance.LoadScene (nextSceneToLoad);
		}
	}

}
