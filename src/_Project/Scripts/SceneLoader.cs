/*
 * Keeps one persistent object that survives scene loads and holds state shared between scenes: the
 * gun list and selected gun, chapter and mission completion marks, and which chapter and main map
 * were last entered. LoadScene is the central entry point. It classifies the requested scene,
 * updates the chapter counters and TheGame's lastEnteredSceneFileName, redirects some main maps to
 * a prerequisite scene until that scene is completed, and then starts an asynchronous load.
 * MarkChaptersAndMissions copies completion flags from TheGame, and the selected gun is restored
 * from TheGame's last used id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {

	public static SceneLoader instance;
	public AudioClip saveClipWithoutCloud;
	public AudioClip saveClipWithCloud;
	public int countingChapter = 0;
	public bool willSpawnNearMultiStarter = false;
	public bool willStartAtMarkedSpawnPoint = false;
	public string markedSpawnPointName = "default";
	public int enemiesToSearchForMulti = 7;
	public bool isOnFastTest = false;
	public RideableHorse keptHorse;


	public bool willStartAtRecordedPosition;
	public Vector3 recordedPosition;
	public Vector3 recordedCameraPosition;
	public RideableHorse recordedHorse;
	public Vector3 recordedHorsePosition;
	public Quaternion recordedHorseRotation;
	public bool recordedOnHorse;

	public bool isOnMainMap;
	public string lastEnteredMainMap = string.Empty;
	public string lastSceneWhereEnteredInside = string.Empty;
	public int lastEnteredChapter;
	public int nextMissionBaseRewardAkce;
	public int nextMissionBaseRewardExper;

	public Chapter[] chapters;


	public GunItem[] gunItems;
	public GunItem currentGunItem;

	/// <summary>
	/// A second copy, created when a scene containing it is reloaded, destroys itself and returns
	/// early. Only the first copy is marked DontDestroyOnLoad, and that copy is kept as instance.
	/// </summary>
	void Awake ()
	{
		if (instance == null) //If there is no instance, ignore the old ones on loads etc.
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);
	}

	// Use this for initialization
	void Start () {
		if (gunItems.Length > 0) {
			currentGunItem = gunItems [0];	
		} else {
			currentGunItem = null;
		}

		if(!StartupManager.isFreeGame)
		{// Quarter price for full version
			for(int i = 0; i< gunItems.Length; i++)
			{
				gunItems[i].akceToPurchase /= 4;
			}

		}

	}

	public void SetCurrentGunItemFromThaGameInfo()
	{
		if(TheGame.instance != null && TheGame.instance.lastUsedGunItemID != null && TheGame.instance.lastUsedGunItemID.Length >0)
		{
			bool couldFind = false;
			// The loop has no break, so if several items share the id the last one wins. When
			// nothing matches, currentGunItem keeps its previous value.
			for (int i = 0; i < gunItems.Length; i++) {
				if (gunItems [i].id.Equals (TheGame.instance.lastUsedGunItemID)) {
					currentGunItem = gunItems [i];
					couldFind = true;
				}
			}
			if (!couldFind) {
				Debug.Log ("Couldn't find gun item with id: " + TheGame.instance.lastUsedGunItemID);
			}
		}
		else
		{
			Debug.Log("TheGame instance is bad. Can't set currentGunItem");
		}
	}

	public void MarkChaptersAndMissions()
	{
		for(int i = 0; i < chapters.Length; i++) 
		{
			Chapter chap = chapters [i];

			// A chapter is marked completed only if every one of its mission scenes is completed
			// in TheGame and it has at least one mission; for example, 3 missions with 2 done
			// leave it unmarked. Flags are only set to true here and never cleared.
			bool isChapterCompleted = true;

			for (int j = 0; j < chap.missions.Length; j++) {
				Mission miss = chap.missions [j];

				if (TheGame.instance != null)
				{
					
					if (TheGame.instance.IsSceneCompleted (miss.sceneFile))
					{
						miss.isCompleted = true;
					} 
					else 
					{
						isChapterCompleted = false;
					}
				}
				else
				{
					Debug.Log ("Scene Loader TheGame instance is NULL");
					isChapterCompleted = false;
				}
			}


			if (isChapterCompleted && chap.missions.Length > 0) {
				chap.isCompleted = true;
			}

		}

	}

	public void LoadScene(string sceneFileName)
	{
		isOnMainMap = false;
		// Keeps the device screen from dimming while the loaded scene runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	
		if(sceneFileName.Equals("Scenes/TutorialScene"))
		{
			isOnMainMap = true;
		}
		else
		if(sceneFileName.Equals("Scenes/RamiMainScene2"))
		{
			isOnMainMap = true;
		}
		else if(sceneFileName.Equals("Scenes/RamiMainSceneDefault"))
		{
			isOnMainMap = true;
			countingChapter = 1;
		}
		else
		for (int i = 0; i < chapters.Length; i++) 
		{
			// Chapter map scenes count as main maps and set both chapter counters; mission scenes
			// set the counters but leave isOnMainMap false. There is no break, so a later matching
			// chapter overrides an earlier one.
			Chapter chap = chapters [i];

			if (chap.sceneFileName.Equals (sceneFileName)) 
			{
				isOnMainMap = true;
				lastEnteredChapter = i;
				countingChapter = i;
			} 
			else 
			{
				for (int j = 0; j < chap.missions.Length; j++) 
				{
					Mission miss = chap.missions [j];

					if (miss.sceneFile.Equals (sceneFileName))
					{
						instance.lastEnteredChapter = i;
						countingChapter = i;
					}
				}

			}
		}

		// Entering the find scene when no chapter has been recorded treats it as chapter 1.
		if(lastEnteredChapter == 0 && sceneFileName.Equals("Scenes/RamiFindScene"))
		{
			lastEnteredChapter = 1;
			countingChapter = 1;
		}

		if (TheGame.instance != null) {
			TheGame.instance.lastEnteredSceneFileName = sceneFileName;
		}

		// Entering RamiMainScene before RamiFindScene is completed loads RamiFindScene instead,
		// and that scene is not a main map. Once RamiDipcikScene is completed, RamiMainScene2 is
		// loaded instead. The redirected name is the one that gets stored and loaded.
		if(sceneFileName.Equals("Scenes/RamiMainScene"))
		{
			if(TheGame.instance != null && !TheGame.instance.IsSceneCompleted("Scenes/RamiFindScene"))
			{
				sceneFileName = "Scenes/RamiFindScene";
				TheGame.instance.lastEnteredSceneFileName = "Scenes/RamiFindScene";
				isOnMainMap = false;
			}
			else if(TheGame.instance != null && TheGame.instance.IsSceneCompleted ("Scenes/RamiDipcikScene"))
			{
				sceneFileName = "Scenes/RamiMainScene2";
				isOnMainMap = true;
			}

		}
		else if(sceneFileName.Equals("Scenes/SamatyaMainScene"))
		{
			if(TheGame.instance != null && !TheGame.instance.IsSceneCompleted("Scenes/SamatyaFindScene"))
			{
				sceneFileName = "Scenes/SamatyaFindScene";
				TheGame.instance.lastEnteredSceneFileName = "Scenes/SamatyaFindScene";
				isOnMainMap = false;
			}
		}
			
		// Recorded after the redirects, so lastEnteredMainMap holds the scene actually loaded.
		if (isOnMainMap) {
			lastEnteredMainMap = sceneFileName;
		}

		SceneManager.LoadSceneAsync(sceneFileName);
	}
}
