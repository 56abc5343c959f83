/*
 * Drives the main menu scene. It shows one panel at a time, copies saved settings from TheGame
 * into the sliders and toggles and writes player changes back, lets the player step through
 * chapters and missions, and starts scene loads. Start runs once: it makes sure a TheGame exists,
 * hides every secondary panel and shows mainPanel, syncs the controls, and works out the current
 * chapter and mission from SceneLoader completion flags. It also schedules BrowseProducts and the
 * user-name refresh with Invoke. Store state flows from StartupManager's IAP controller through
 * BrowseProducts into ProductHasReceipt or ProductMissingReceipt, which set flags and currency on
 * TheGame and tint the productButtons. Scene loads go through GetToLoadingMode first, and other
 * objects reach this menu through the static instance and GPGController's back-reference.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using ArabicSupport;
using UnityEngine.Purchasing;

/// <summary>
/// Handlers are public so UI events can call them. Most guard each assigned panel or control with a
/// null check, so an unassigned reference is skipped instead of throwing.
/// </summary>
public class MainMenuController : MonoBehaviour
{
	public Button [] qualityButtons;
	/// <summary>
	/// Each entry's GameObject name is compared with store product IDs in ProductHasReceipt and
	/// ProductMissingReceipt, so the name must equal the ID exactly. In non-free builds Start hides
	/// them all, and ProductHasReceipt re-enables the ones the store reports with a receipt.
	/// </summary>
	public GameObject [] productButtons; //okt22
	/// <summary>
	/// Per-instance guard for BrowseProducts. It is set only after a browse finds the store
	/// controller, so a call made while the controller is missing leaves it false.
	/// </summary>
	public bool isBrowsedProductsOnce = false;
	public Text akceText;
    public GameObject akceUI;
    public Text experText;
    public GameObject experUI;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it points at a menu only while this controller
    /// exists.
    /// </summary>
    public static MainMenuController instance;

    /// <summary>
    /// Captured once in Start, only for the log line there.
    /// </summary>
    private Resolution entranceResolution;
    /// <summary>
    /// Index into SceneLoader.instance.chapters. The chapter arrow handlers do not clamp it; they
    /// rely on UpdateChaptersScreen disabling the arrows at both ends.
    /// </summary>
    public int currentChapter = 0;

    /// <summary>
    /// Index into the current chapter's missions. DecideCurrentMissionAsLastUnlocked resets it to 0
    /// before choosing, whenever the chapter changes.
    /// </summary>
    public int currentMission = 0;
    /// <summary>
    /// Remembered by ProductButtonClicked so BuyButtonIAPClicked purchases the product last shown.
    /// It keeps this initial value until a product is clicked.
    /// </summary>
    private string lastSelectedProductID = "id_none";

    public Button autoAimTryButton;
    public Button buyButtonIAP;
    public Button previousChapterButton; 
	public Button nextChapterButton; 
	public Button previousMissionButton; 
	public Button nextMissionButton; 
	public Button enterChapterButton; 	
	public Button enterMissionButton; 
	public Button saveToCloudButton;
	public Text userButtonText;

	public Text settingDescText;
	public Text chapterNameText; 
	public Text missionNameText; 
	public Text chapterDescText; 
	public Text missionDescText;
	public Text missionsLabelText;

	public Text minEnemiesValText;
	public Text maxEnemiesValText;
	public Slider minEnemiesSlider;
	public Slider maxEnemiesSlider;
	public Text productDescText; //is the text that describes what you buy when choosing inapp purchase products, in offline purchase screen
		
	//PANELS:
	public GameObject languagePanel;
	public GameObject modeSelectionPanel;
	public GameObject purchasesPanel;	
	public GameObject singleModeSelectionPanel;
	public GameObject sureToExitPanel;		
	public GameObject sureToResetPanel;
	public GameObject mainPanel;		
	public GameObject storyMainPanel;
	public GameObject settingsPanel;	
	public GameObject quickMatchPanel;
	public GameObject matchWaitingPanel;
	public GameObject chaptersPanel;

	public Slider musicVolumeSlider;
	public Slider cameraSpeedSlider;
	public AudioSource bgMusicSource;
	public Toggle cameraAutoRotateToggle;
	public Toggle autoAimToggle;
	public Toggle pcModeFiringToggle;
	public Toggle showFPSToggle;
	public Toggle runWalkToggleToggle;
	public GameObject loadingWheel;

	void Awake () {
		// Assigned in Awake so that other objects' Start methods can already find the menu through
		// the static field.
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// Unlocks and shows the cursor so the menu can be used with a mouse, whatever state the
		// previous scene left it in.
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;

		// A TheGame is created and loaded here when none exists yet. Every settings read further
		// down depends on TheGame.instance being non-null after this block.
		if (TheGame.instance == null) {
			TheGame.instance = new TheGame ();
			if (TheGame.instance.LoadTheGame ()) {}
			else { Debug.Log ("Load Failed"); }
		}

		// In non-free builds all product buttons start hidden. BrowseProducts later brings back
		// those with a receipt through ProductHasReceipt.
		if (StartupManager.isFreeGame) {
			//do nothing. unlocked mode!
		} else { 
			for (int i = 0; i < productButtons.Length; i++) {
				GameObject b = productButtons [i];
				if (b) {
					b.gameObject.SetActive (false);
				}
			}
		}

		// A waiting-room controller left over from an online session is told to leave its room and
		// is then destroyed, so the menu starts with no room object alive.
		if (WaitingRoomController.instance) {
			WaitingRoomController.instance.LeaveTheRoom (); // Precaution 
			Destroy (WaitingRoomController.instance.gameObject); // Precaution 
		}

		// The buy and try buttons start hidden; ProductButtonClicked shows them when a suitable
		// product is selected.
		if(buyButtonIAP)
		{
			buyButtonIAP.gameObject.SetActive (false);
		}

		if (autoAimTryButton) {
            autoAimTryButton.gameObject.SetActive(false);
        }

        // Each secondary panel is hidden and mainPanel is shown last, so the menu opens on the
        // main panel however the panels were left active in the scene.
        if (sureToExitPanel)
        {
            sureToExitPanel.SetActive(false);
        }

        if (sureToResetPanel)
        {
            sureToResetPanel.SetActive(false);
        }

        if (modeSelectionPanel)
        {
            modeSelectionPanel.SetActive(false);
        }

        if (chaptersPanel)
        {
            chaptersPanel.SetActive(false);
        }

        if (singleModeSelectionPanel)
        {
            singleModeSelectionPanel.SetActive(false);
        }

		if (matchWaitingPanel)
		{
			matchWaitingPanel.SetActive(false);
		}

		if (purchasesPanel)
        {
            purchasesPanel.SetActive(false);
        }

		if (quickMatchPanel)
		{
			quickMatchPanel.SetActive(false);
		}

		if (storyMainPanel)
		{
			storyMainPanel.SetActive(false);
		}

		if (settingsPanel)
		{
			settingsPanel.SetActive(false);
		}

		if (languagePanel)
		{
			languagePanel.SetActive(false);
		}

		if (mainPanel)
		{
			mainPanel.SetActive(true);
		}

		if (musicVolumeSlider) {
			// musicVolume is stored as a 0..1 fraction and scaled to the slider range. With
			// maxValue 10, a stored 0.7 puts the slider at 7; MusicVolumeChanged does the reverse
			// division.
			musicVolumeSlider.value = (TheGame.instance.musicVolume * musicVolumeSlider.maxValue);
		}

		if (cameraSpeedSlider) {
			cameraSpeedSlider.value = TheGame.instance.cameraSensitivity;
		}

		if (maxEnemiesSlider) {
			maxEnemiesSlider.value = TheGame.instance.maxEnemiesPref;
		}

		if (minEnemiesSlider) {
			minEnemiesSlider.value = TheGame.instance.minEnemiesPref;
		}

		if (loadingWheel) {
			loadingWheel.SetActive (false);
		}

		if (cameraAutoRotateToggle) {
			cameraAutoRotateToggle.isOn = TheGame.instance.cameraAutoRotate;
		}

		// In non-free builds the auto-aim toggle is made visible when not running as PC, and the
		// FPS toggle is hidden. In every build the toggle then shows the saved autoAim value.
		if (autoAimToggle) {
			if (StartupManager.isFreeGame) {
				//do nothing. unlocked mode!
			} else {
				if (StartupManager.isPC == false && StartupManager.isPC == false) { 
					autoAimToggle.gameObject.SetActive (true);
				}

				if (showFPSToggle) {
					showFPSToggle.gameObject.SetActive (false);
				}
			}
            autoAimToggle.isOn = TheGame.instance.autoAim;
		}

		if (pcModeFiringToggle) {
			pcModeFiringToggle.isOn = TheGame.instance.pcModeFiring;
			// StartupManager.pcModeFiring is kept in step with the saved setting, here and again
			// in PCModeFiringToggleValueChanged.
			StartupManager.pcModeFiring = TheGame.instance.pcModeFiring;
		}

		if (showFPSToggle) {
			showFPSToggle.isOn = TheGame.instance.showFrameRate;
		}		

		if (runWalkToggleToggle) {
			runWalkToggleToggle.isOn = TheGame.instance.runWalkToggle;
		}	

		if (settingDescText) {
			settingDescText.text = string.Empty;
		}

        //okt14 GPGController sets username
		if (Social.localUser.authenticated) {
			// The delay gives the label half a second before it reads Social.localUser.userName
			// through UpdateUserButtonWithSocialLocalUserName.
			Invoke ("UpdateUserButtonWithSocialLocalUserName", 0.5f);			
		} else {
			Debug.Log ("Not Authenticated yet");
		}

		if (GPGController.instance)
		{
			// Back-reference that OnDestroy clears again.
			GPGController.instance.theMainMenuController = this;
		}

        if (SceneLoader.instance)
		{
			// These SceneLoader calls run before the chapter and mission decision below, which
			// reads the chapters' and missions' isCompleted flags.
			SceneLoader.instance.SetCurrentGunItemFromThaGameInfo();
			SceneLoader.instance.MarkChaptersAndMissions ();
        }


        // The chapter and mission are decided before UpdateChaptersScreen runs, so the chapter
        // screen opens on the chosen entry rather than on index 0.
        DecideCurrentChapterAndMissionAsLastUnlocked();
		UpdateChaptersScreen();
        entranceResolution = Screen.currentResolution;        
        Debug.Log("Current resol: " + entranceResolution.width + "x" + entranceResolution.height + " - " + entranceResolution.refreshRate + "hz");

        UpdateAkceText();
        UpdateExperText();

        //okt15 controlling whether akce and experience ui are shown. Only if the player completed more than 2 scenes
        if (TheGame.instance != null)
        {
            // Both currency displays stay hidden until completedScenes holds at least three
            // entries. PurchasesButtonClicked shows them regardless while the purchases panel is
            // open.
            if (akceUI)
            {
                //only show the UI if he finished the surgivelynch (cift/farm)
                if (TheGame.instance.completedScenes.Count > 2)
                {
                    akceUI.SetActive(true);
                }
                else
                {
                    akceUI.SetActive(false);
                } 
            }
            //also same for experience
            if (experUI)
            {
                if (TheGame.instance.completedScenes.Count > 2)
                {
                    experUI.SetActive(true);
                }
                else
                {
                    experUI.SetActive(false);
                }
            }
        }

        //okt22 browse products. because iap manager is initialized first
        Invoke("BrowseProducts", 0.2f);


    }    

	/// <summary>
	/// Clears the static instance and GPGController's reference, so neither keeps pointing at a
	/// destroyed menu after the scene unloads.
	/// </summary>
	public void OnDestroy()
	{
		instance = null;
		if (GPGController.instance)
		{
			GPGController.instance.theMainMenuController = null;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
		
	// go through the chapters and missions, decide which mission should be current chapter and current mission based on completion flags
	public void DecideCurrentChapterAndMissionAsLastUnlocked()
	{
		// The loop keeps the last chapter index that is incomplete with a completed predecessor,
		// or the final chapter when that one is completed. With flags [true, true, false, false],
		// index 2 wins because index 3's predecessor is incomplete. With all flags true, the final
		// index wins. If nothing qualifies, the reset value 0 stays.
		currentChapter = 0;
		currentMission = 0;

		if (SceneLoader.instance && TheGame.instance != null) {
			for(int chap=0; chap < SceneLoader.instance.chapters.Length ; chap++)
			{
				Chapter ch = SceneLoader.instance.chapters[chap];
				if (ch.isCompleted == false) {
					if (chap > 0 && SceneLoader.instance.chapters [chap - 1].isCompleted) {
						currentChapter = chap;
						Debug.Log ("Current Chapter decided as: " + currentChapter);
					}
				} else if (chap == (SceneLoader.instance.chapters.Length - 1) && ch.isCompleted) {
					//all the chapters are completed. So, current chapter is the last one.
					currentChapter = chap;
					Debug.Log ("Current Chapter decided as: " + currentChapter);
				}					
			}
			// Mission choice reads currentChapter, so it must run after the loop has settled the
			// chapter.
			DecideCurrentMissionAsLastUnlocked ();
		} else {
			Debug.Log ("SceneLoader problem");
		}
	}

	/// <summary>
	/// Picks the mission inside currentChapter. currentChapter must already be a valid chapter
	/// index, and TheGame's chapterGangsCleared and chapterParkoursDone are indexed with that same
	/// number.
	/// </summary>
	public void DecideCurrentMissionAsLastUnlocked()
	{
		currentMission = 0;

		if (SceneLoader.instance) {
			Chapter chp = SceneLoader.instance.chapters[currentChapter];
			for(int mis=0; mis < chp.missions.Length ; mis++)
			{
				Mission m = chp.missions[mis];
				// Checks start at mission 1, and mission 0 is the fallback. For a later incomplete
				// mission whose predecessor is completed, the mission is chosen if the chapter's
				// gang and parkour counts meet its requirements; otherwise its predecessor is
				// chosen. With missions [done, done, open], requiredGangsCleared 5 and 3 gangs
				// cleared, the result is 1; with 5 cleared, it is 2.
				if (mis > 0) { //if its not first mission
					if (m.isCompleted == false)
					{   
						if (chp.missions[mis - 1].isCompleted) //if the previous one's completed
						{   //and if desired number of gangs has been cleared and required number of parkours has been visited              
							if (TheGame.instance.chapterGangsCleared [currentChapter] >= m.requiredGangsCleared &&
							   TheGame.instance.chapterParkoursDone [currentChapter] >= m.requiredParkoursDone)
							{
								currentMission = mis;
								Debug.Log ("Current Mission decided as: " + currentMission);
							} else {
								currentMission = mis - 1; //before thi mission
								Debug.Log ("Current Mission decided as: " + currentMission);
							}

						}
					}
				}						
			}
		} else {
			Debug.Log ("SceneLoader problem");
		}
	}

	//this keeps the chapter screen up to date with current text, so that when the player changes the chapter to be entered, and mission to be entered, the UI reflects the change
	public void UpdateChaptersScreen()
	{ 
		// Mission widgets are switched back on at the start of each refresh because the branches
		// below may hide them. Without this, they would stay hidden after leaving a chapter that
		// has no separate missions.
		if (missionDescText) { 
			missionDescText.gameObject.SetActive (true);
		}
		if(missionNameText) {
			missionNameText.gameObject.SetActive(true);
		}
		if (nextMissionButton) {
			nextMissionButton.gameObject.SetActive (true);
		}
		if (previousMissionButton) {
			previousMissionButton.gameObject.SetActive (true);
		}
		if (enterMissionButton) { 
			enterMissionButton.gameObject.SetActive (true);
		}
		if (missionsLabelText) {
			missionsLabelText.gameObject.SetActive (true);
		}

		if(SceneLoader.instance)
		{
			// Names and descriptions are filled only when localization is ready; otherwise the
			// previous texts stay. The chapter and mission indices are range-checked before these
			// lookups.
			if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady() == true) {				
				if (SceneLoader.instance.chapters.Length > currentChapter) {
					Chapter chp = SceneLoader.instance.chapters [currentChapter];

				    if (chapterNameText) {
						chapterNameText.text = LocalizationManager.instance.GetLocalizedValue (chp.nameKey);
					}			
					if (chapterDescText) {
						chapterDescText.text = LocalizationManager.instance.GetLocalizedValue (chp.descriptionKey);
					}

					//update mission names too..
					if (chp.missions.Length > currentMission) {
						Mission m = chp.missions [currentMission];
						if (missionNameText) {
							missionNameText.text = LocalizationManager.instance.GetLocalizedValue(m.nameKey);
						}

						if (missionDescText) {
							missionDescText.text = LocalizationManager.instance.GetLocalizedValue (m.descriptionKey);
						}
					}
				}
			} else {
				Debug.Log ("Locman Problem");
			}

			//disable back button if this is the first chapter
			if (previousChapterButton) {
				if (currentChapter == 0) {//if its first chapter
					previousChapterButton.interactable = false;
				} else {
					previousChapterButton.interactable = true;
				}
			}

			if (nextChapterButton) {
				if (currentChapter == (SceneLoader.instance.chapters.Length - 1)) {//if its the last chapter
					nextChapterButton.interactable = false;
				} else {
					nextChapterButton.interactable = true;
				}
			}

			//missions' buttons
			Chapter chapter = SceneLoader.instance.chapters[currentChapter];

			if (chapter != null) {
				if (previousMissionButton) {
					if (currentMission == 0) {//if its first mission
						previousMissionButton.interactable = false;
					} else {
						previousMissionButton.interactable = true;
					}
				}

				if (nextMissionButton) {
					if (currentMission == (chapter.missions.Length - 1)) {//if its the last mission
						nextMissionButton.interactable = false;
					} else {
						nextMissionButton.interactable = true;
					}
				}
			}

			if (enterChapterButton) {
				//you can enter a chapter only if its the first chapter in the game, or the previous chapter is completed
				if (currentChapter == 0 || 
					(currentChapter > 0 && 
						(SceneLoader.instance.chapters[currentChapter - 1].isCompleted == true))) {
					enterChapterButton.interactable = true;
				} else {
					enterChapterButton.interactable = false;
				}
			}


			// A mission is enterable only when its chapter is enterable and the mission itself is
			// completed. When it is not, its description is hidden as well.
			if (enterMissionButton) {
				//you can enter a mission only if its chapter can be entered and the mission is completed
				if (enterChapterButton.IsInteractable() == true && 
					(chapter.missions.Length > 0)
					&& chapter.missions [currentMission].isCompleted == true) {
					enterMissionButton.interactable = true;
				} else {
					enterMissionButton.interactable = false;
					if (missionDescText) {
						missionDescText.gameObject.SetActive (false);
					}
				}
			}

			//this chapter's sceneFile is same as first mission's file. (dupe). in this case, let only one listed chapter appear. (tutorial, first mission, etc)
			if ((chapter.missions.Length == 1 && chapter.sceneFileName.Equals(chapter.missions [0].sceneFile)) ||
				(chapter.missions.Length == 0)) {
				// This branch also covers chapters with zero missions, where no mission control is
				// shown at all.
				if (missionNameText) {
					missionNameText.gameObject.SetActive (false);
				}
				if (nextMissionButton) {
					nextMissionButton.gameObject.SetActive (false);
				}
				if (previousMissionButton) {
					previousMissionButton.gameObject.SetActive (false);
				}
				if (enterMissionButton) {
					enterMissionButton.gameObject.SetActive (false);
				}
				if (missionsLabelText) {
					missionsLabelText.gameObject.SetActive (false);
				}
			}	
		} else {
			Debug.Log ("Sceneloader instance missing");
		}
	}

	public void EnterChapterButtonClicked()
	{
		if (SceneLoader.instance) {
            // Stores the chapter index on SceneLoader, shows the loading wheel, then loads the
            // chapter's own scene file.
            SceneLoader.instance.lastEnteredChapter = currentChapter;
            Debug.Log ("ENTERING: " + SceneLoader.instance.chapters [currentChapter].sceneFileName);
			GetToLoadingMode(); //okt15 loading wheel
			SceneLoader.instance.LoadScene (SceneLoader.instance.chapters [currentChapter].sceneFileName);
		} else {
			Debug.Log ("Sceneloader problem");
		}
	}

	public void EnterMissionButtonClicked()
	{
		if (SceneLoader.instance) {
            // Loads the selected mission's scene file and copies that mission's rewardAkce and
            // rewardExper into SceneLoader's next-mission reward fields.
            SceneLoader.instance.lastEnteredChapter = currentChapter;
            Debug.Log ("ENTERING: " + SceneLoader.instance.chapters [currentChapter].missions[currentMission].sceneFile);
			GetToLoadingMode(); //okt15 loading wheel
			SceneLoader.instance.LoadScene (SceneLoader.instance.chapters [currentChapter].missions [currentMission].sceneFile);
            //okt23 set the scene loader's base akce/experience rewards for next mission
            SceneLoader.instance.nextMissionBaseRewardAkce = SceneLoader.instance.chapters [currentChapter].missions [currentMission].rewardAkce;
            SceneLoader.instance.nextMissionBaseRewardExper = SceneLoader.instance.chapters[currentChapter].missions[currentMission].rewardExper; 
        } else {
			Debug.Log ("Sceneloader problem");
		}
	}


	public void PreviousChapterButtonClicked()
	{
		//update shown text on panel
		currentChapter--;		
		// Relies on UpdateChaptersScreen having disabled this arrow at chapter 0. The mission is
		// decided again because the old mission index may not exist in the new chapter.
		DecideCurrentMissionAsLastUnlocked ();
		UpdateChaptersScreen ();
	}

	public void NextChapterButtonClicked()
	{
		//update shown text on panel
		currentChapter++;
		// Relies on the arrow being disabled at the last chapter; the mission is re-decided for
		// the same reason as above.
		DecideCurrentMissionAsLastUnlocked ();
		UpdateChaptersScreen ();		
	}

	public void PreviousMissionButtonClicked()
	{
		//update shown text on panel
		currentMission--;
		// Only the index moves, with no re-decision. The mission arrows' interactable state keeps
		// it inside the chapter's missions.
		UpdateChaptersScreen ();
	}

	public void NextMissionButtonClicked()
	{
		//update shown text on panel
		currentMission++;
		UpdateChaptersScreen ();		
	}

	public void StoryContinueButtonClicked()
	{		
		// Loads the first chapter, by index, whose isCompleted is false and records it as
		// lastEnteredChapter. When every chapter is completed, the last one is loaded instead.
		// Flags [true, false, false] load chapter 1.
		if (SceneLoader.instance) {
			bool foundIncompleteChapter = false;
			for (int i = 0; i < SceneLoader.instance.chapters.Length; i++) {
				Chapter c = SceneLoader.instance.chapters [i];
				if (c.isCompleted == false) {
					Debug.Log ("ENTERING: " + c.sceneFileName);
					GetToLoadingMode(); //okt15 loading wheel
					SceneLoader.instance.lastEnteredChapter = i;
					SceneLoader.instance.LoadScene (c.sceneFileName);
					foundIncompleteChapter = true;
					break;
				}
			}

			if (foundIncompleteChapter == false) {//all chapters are completed.
				GetToLoadingMode(); //okt15 loading wheel
				SceneLoader.instance.lastEnteredChapter = SceneLoader.instance.chapters.Length - 1;
				SceneLoader.instance.LoadScene(SceneLoader.instance.chapters [SceneLoader.instance.chapters.Length - 1].sceneFileName);
			}
		} else {
			Debug.Log ("No Sceneleoader instance");
		}
	}

	public void SaveToCloudButtonClicked()
	{
		Debug.Log ("Save button clicked");
		Debug.Log ("Calling ShowSelectUI");
		// Delegates to TheGame.ShowSelectUI; nothing happens without a TheGame instance.
		if (TheGame.instance != null) {
			TheGame.instance.ShowSelectUI ();
		}
	}

	public void StoryChaptersButtonClicked()
	{
		if (storyMainPanel) {
			storyMainPanel.SetActive (false);
		}
		if (chaptersPanel) {
			chaptersPanel.SetActive (true);
		}
	}

	public void ChaptersBackButtonClicked()
	{	
		if (storyMainPanel) {
			storyMainPanel.SetActive (true);
		}
		if (chaptersPanel) {
			chaptersPanel.SetActive (false);
		}
	}

	public void StoryMainPanelBackButtonClicked()
	{
		if (storyMainPanel) {
			storyMainPanel.SetActive (false);
		}
		if (mainPanel) {
			mainPanel.SetActive (true);
		}
	}

	public void QuickMatchBackButtonClicked()
	{
		// Going back from quick match hides both the quick match panel and the main panel and
		// returns to mode selection.
		if (quickMatchPanel) {
			quickMatchPanel.SetActive (false);
		}
		if (mainPanel) {
			mainPanel.SetActive (false);
		}
		if (modeSelectionPanel) {
			modeSelectionPanel.SetActive (true);
		}
	}

	public void OnlineButtonClicked()
	{
		// The online panel opens when the local user is authenticated, or when running in the
		// macOS editor. Otherwise, an authentication attempt is started through UserButtonClicked.
		if (Social.localUser.authenticated || Application.platform == RuntimePlatform.OSXEditor) {
			if (quickMatchPanel) {
				quickMatchPanel.SetActive (true);
			}
			if (mainPanel) {
				mainPanel.SetActive (false);
			}
			if (modeSelectionPanel) {
				modeSelectionPanel.SetActive (false);
			}			
		} else {
			Debug.Log ("LocalUser not authed");
			UserButtonClicked ();
		}
	}

	public void UpdateUserButtonWithSocialLocalUserName()
	{
		UpdateUserButtonWith (Social.localUser.userName);
	}

	public void UpdateUserButtonWith(string username)
	{  
		if (userButtonText) {userButtonText.text = username;}
	}

	public void UserButtonClicked()
	{
		if (GPGController.instance) {
			GPGController.instance.CallAuthenticateToGPG ();
		}
	}

	public void SignOutButtonClicked()
	{
		if (GPGController.instance) {
            GPGController.instance.CallSignOutFromGPG();
        }
	}

    public void StartButtonClicked()
	{
		// Progression gate. Until Scenes/TutorialScene is completed, the tutorial is loaded. Until
		// Scenes/CiftlikScene is completed, that scene is loaded as chapter 0. After both, the
		// story panel replaces the main panel.
		if (TheGame.instance != null) {
			if (TheGame.instance.IsSceneCompleted ("Scenes/TutorialScene")) {
				if (TheGame.instance.IsSceneCompleted ("Scenes/CiftlikScene")) {
					if (mainPanel) {
						mainPanel.SetActive (false);
					}
					if (storyMainPanel) {
						storyMainPanel.SetActive (true);
					}
				} else {//tutorial is completed. go to surgivelynch
					GetToLoadingMode(); //okt15 loading wheel
					SceneLoader.instance.lastEnteredChapter = 0; //okt23 LYNCH scene, index=0.
					SceneLoader.instance.LoadScene ("Scenes/CiftlikScene"); //go to next which is farm/surgivelynch
				}
			} else {//tutorial isnt completed before? go to it
				GetToLoadingMode(); //okt15 loading wheel
				SceneLoader.instance.LoadScene ("Scenes/TutorialScene");
			}
		} else {
			Debug.Log ("Something wrong, theGame instance null");
		}
	}

	public void CameraAutoRotateToggleValueChanged()
	{
		// Each settings toggle writes its value straight into TheGame and shows a localized
		// description in settingDescText. Nothing is saved until BackFromSettingsButtonClicked.
		if (TheGame.instance != null) {
			if (cameraAutoRotateToggle) {
				TheGame.instance.cameraAutoRotate = cameraAutoRotateToggle.isOn;
			}
		}

		if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady () && settingDescText) {
			settingDescText.text = LocalizationManager.instance.GetLocalizedValue ("autorotate_desc");
		}	
	}

	public void RunWalkToggleToggleValueChanged()
	{
		if (TheGame.instance != null) {
			if (runWalkToggleToggle) {
				TheGame.instance.runWalkToggle = runWalkToggleToggle.isOn;
			}
		}

		if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady () && settingDescText) {
			settingDescText.text = LocalizationManager.instance.GetLocalizedValue ("runwalktoggle_desc");
		}	
	}

	public void AutoAimToggleValueChanged()
	{
		// Unlike the other toggles, this one writes no description text.
		if (TheGame.instance != null) {
			if (autoAimToggle) {
				TheGame.instance.autoAim = autoAimToggle.isOn;
			}
		}		
	}

	public void PCModeFiringToggleValueChanged()
	{
		if (TheGame.instance != null) {
			if (pcModeFiringToggle) {
				TheGame.instance.pcModeFiring = pcModeFiringToggle.isOn;
				StartupManager.pcModeFiring = pcModeFiringToggle.isOn;
			}
		}

		// Shows pcfire_desc or mobilefire_desc depending on the toggle's new state.
		if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady () && settingDescText && pcModeFiringToggle) {
			if (pcModeFiringToggle.isOn) {
				settingDescText.text = LocalizationManager.instance.GetLocalizedValue ("pcfire_desc");
			} else {
				settingDescText.text = LocalizationManager.instance.GetLocalizedValue ("mobilefire_desc");
			}
		}	
	}

	public void ShowFPSToggleValueChanged()
	{
		if (TheGame.instance != null) {
			if (showFPSToggle) {
				TheGame.instance.showFrameRate = showFPSToggle.isOn;
			}
		}

		if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady () && settingDescText) {
			settingDescText.text = LocalizationManager.instance.GetLocalizedValue ("showfps_desc");
		}
	}

	public void ExitButtonClicked()
	{
		// The prompt opens only when both panels are assigned, so the main panel is not hidden
		// without something replacing it.
		if (sureToExitPanel && mainPanel) {
			sureToExitPanel.SetActive (true);
			mainPanel.SetActive (false);
		}
	}

	public void ResetButtonClicked()
	{
		if (settingsPanel) {
			settingsPanel.SetActive (false);
		}
		if (sureToResetPanel) {
			sureToResetPanel.SetActive (true);
		}
	}

	public void ResetCancelButtonClicked()
	{
		if (settingsPanel) {
			settingsPanel.SetActive (true);
		}
		if (sureToResetPanel) {
			sureToResetPanel.SetActive (false);
		}
	}

	public void ResetSureButtonClicked()
	{
		// Resets TheGame, destroys the SceneLoader object and loads the startup scene through
		// SceneManager, since SceneLoader is gone by then. SceneLoader.instance must exist when
		// this runs.
		if (TheGame.instance != null) {
			GetToLoadingMode(); //okt15 loading wheel /get to loading before resetting the game
			TheGame.instance.ResetTheGame ();
			Destroy (SceneLoader.instance.gameObject);
			SceneManager.LoadScene ("Scenes/StartupScene");

		}
	}

	public void SureExitButtonClicked()
	{
		Debug.Log ("Quitting");
		Application.Quit ();
	}

	public void BackFromPurchasesButtonClicked()
	{
		// Leaving the purchases panel hides the buy and try buttons so they do not reappear on the
		// next visit. It then saves TheGame, including purchase flags and currency changed while
		// the panel was open.
		if (purchasesPanel) {
			purchasesPanel.SetActive (false);
		}
		if (mainPanel) {
			mainPanel.SetActive (true);
		}

		if (buyButtonIAP) {
			buyButtonIAP.gameObject.SetActive (false);
		}

		if (autoAimTryButton) {
			autoAimTryButton.gameObject.SetActive (false);
		}

		//okt24 save the game when going back from purchasesPanel
		if (TheGame.instance != null) {
			TheGame.instance.SaveTheGame (false); //okt30 no store
		}
    }

	public void PurchasesButtonClicked()
	{
		if (purchasesPanel) {
			purchasesPanel.SetActive (true);
		}
		if (mainPanel) {
			mainPanel.SetActive (false);
		}
        // Currency displays are shown here even when Start hid them because too few scenes were
        // completed.
        if (akceUI)
        {
            akceUI.SetActive(true);
        }
        if (experUI)
        {
            experUI.SetActive(true);
        }
    }

	/// <summary>
	/// Shows the loading wheel and hides every panel. The scene-loading handlers call it just
	/// before LoadScene so the wheel replaces the menu while the next scene loads.
	/// </summary>
	public void GetToLoadingMode() {
		if(loadingWheel) {loadingWheel.SetActive (true);}
		if(chaptersPanel) {chaptersPanel.SetActive (false);}
		if(purchasesPanel) {purchasesPanel.SetActive (false);}
		if(mainPanel) {mainPanel.SetActive (false);}
		if(storyMainPanel) {storyMainPanel.SetActive (false);}
		if(singleModeSelectionPanel) {singleModeSelectionPanel.SetActive (false);}
		if(matchWaitingPanel) {matchWaitingPanel.SetActive (false);}
		if(modeSelectionPanel) {modeSelectionPanel.SetActive (false);}
		if(quickMatchPanel) {quickMatchPanel.SetActive (false);}
		if(settingsPanel) {settingsPanel.SetActive (false);}
		if(languagePanel) {languagePanel.SetActive (false);}
		if(sureToExitPanel) {sureToExitPanel.SetActive (false);}
		if(sureToResetPanel) {sureToResetPanel.SetActive (false);}
	}

	public void TutorialGoButtonClicked()
	{
		// SceneLoader.instance is used without a check here and in HuntButtonClicked, so a
		// SceneLoader must exist when these run.
		GetToLoadingMode(); //okt15 loading wheel
		SceneLoader.instance.LoadScene ("Scenes/TutorialScene");
	}

	public void HuntButtonClicked()
	{
		GetToLoadingMode(); //okt15 loading wheel
		SceneLoader.instance.LoadScene ("Scenes/TownScene");
	}

	public void StoryButtonClicked()
	{
		if (TheGame.instance != null) {
			// Opens the story panel once Scenes/CiftlikScene is completed; before that, it loads
			// that scene directly.
			if (TheGame.instance.IsSceneCompleted ("Scenes/CiftlikScene")) {
				if (storyMainPanel) {
					storyMainPanel.SetActive (true);
				}
				if (singleModeSelectionPanel) {
					singleModeSelectionPanel.SetActive (false);
				}
			} else {//tutorial is completed. go to surgivelynch
				if (SceneLoader.instance) {
					//okt15 loading wheel
					GetToLoadingMode();
					SceneLoader.instance.LoadScene ("Scenes/CiftlikScene"); //go to next which is farm/surgivelynch
                }
			}	
		} else {
			Debug.Log("TheGame instance is null");
		}
	}

	public void OfflineGoButtonClicked()
	{
		if (modeSelectionPanel) {
			modeSelectionPanel.SetActive (false);			
		}

		if (singleModeSelectionPanel) {
			singleModeSelectionPanel.SetActive (true);
		}
	}

	public void SingleModeSelectionBackButtonClicked()
	{
		if (mainPanel) {
			mainPanel.SetActive (true);			
		}

		if (singleModeSelectionPanel) {
			singleModeSelectionPanel.SetActive (false);
		}
	}

	public void BackFromExitButtonClicked()
	{
		if (sureToExitPanel && mainPanel) {
			sureToExitPanel.SetActive (false);
			mainPanel.SetActive (true);
		}
	}

	public void BackFromModeSelectionButtonClicked()
	{
		if (mainPanel) {
			mainPanel.SetActive (true);
		}
		if (modeSelectionPanel) {
			modeSelectionPanel.SetActive (false);
		}
	}

	public void SettingsButtonClicked()
	{
		if (mainPanel) {
			mainPanel.SetActive (false);
		}
		if (settingsPanel) {
			settingsPanel.SetActive (true);

			//clear desc texts
			if (settingDescText) {
				settingDescText.text = string.Empty;
			}
		}

		// Refreshes the quality buttons so the active quality level is marked each time the
		// settings open.
		UpdateQButtons ();
	}
		

	public void LanguageButtonClicked()
	{
		// Switches between the language panel and the main panel, depending on whether the
		// language panel is currently active.
		if (languagePanel) {
			if (languagePanel.activeSelf) {
				if (mainPanel) {
					mainPanel.SetActive (true);
				}
				if (languagePanel) {
					languagePanel.SetActive (false);
				}
			} else {
				if (mainPanel) {
					mainPanel.SetActive (false);
				}
				if (languagePanel) {
					languagePanel.SetActive (true);
				}
			}
		}
	}

	public void BackFromSettingsButtonClicked()
	{
		if (mainPanel) {
			mainPanel.SetActive (true);
		}
		if (settingsPanel) {
			settingsPanel.SetActive (false);
		}

		//save settings
		if (TheGame.instance != null) {
			TheGame.instance.SaveTheGame (false); //okt30 dont call the store
		} else {
			Debug.Log ("TheGame instance is NULL.");
		}
	}

	public void UpdateQButtons()
	{
		// Button i stands for quality level i. The button matching QualitySettings' current level
		// is made non-interactable with white label text, and the others are interactable with
		// black text. With level 2 active, qualityButtons[2] is disabled.
		for (int i = 0; i < qualityButtons.Length; i++) {        
			if (qualityButtons [i]) {
				if (QualitySettings.GetQualityLevel () == i) {
					qualityButtons [i].interactable = false; 
					Text t = qualityButtons [i].gameObject.GetComponentInChildren<Text> ();
					if (t) {
						t.color = Color.white;
					}
				} else {
					qualityButtons [i].interactable = true;
					Text t = qualityButtons [i].gameObject.GetComponentInChildren<Text> ();
					if (t) {
						t.color = Color.black;
					}
				}
			}
		}
	}

	public void QualityFastestButtonClicked()
	{
		// Looks up the quality level named exactly "Fastest" and applies it. If no level has that
		// name, nothing changes, and the buttons are refreshed either way. The five handlers below
		// follow the same pattern with their own names.
		string[] names = QualitySettings.names;
		for (int i = 0; i < names.Length; i++) {
			if (names [i].Equals ("Fastest")) {
				Debug.Log ("Setting: " + i);
				QualitySettings.SetQualityLevel (i);
			}
		}
		UpdateQButtons ();
	}

	public void QualityFastButtonClicked()
	{
		string[] names = QualitySettings.names;
		for (int i = 0; i < names.Length; i++) {
			if (names [i].Equals ("Fast")) {
				Debug.Log ("Setting: " + i);
				QualitySettings.SetQualityLevel (i);
			}
		}
		UpdateQButtons ();
	}

	public void QualitySimpleButtonClicked()
	{
		string[] names = QualitySettings.names;
		for (int i = 0; i < names.Length; i++) {
			if (names [i].Equals ("Simple")) {
				Debug.Log ("Setting: " + i);
				QualitySettings.SetQualityLevel (i);
			}
		}
		UpdateQButtons ();
	}

	public void QualityGoodButtonClicked()
	{
		string[] names = QualitySettings.names;
		for (int i = 0; i < names.Length; i++) {
			if (names [i].Equals ("Good")) {
				Debug.Log ("Setting: " + i);
				QualitySettings.SetQualityLevel (i);
			}
		}
		UpdateQButtons ();
	}

	public void QualityBeautifulButtonClicked()
	{
		string[] names = QualitySettings.names;
		for (int i = 0; i < names.Length; i++) {
			if (names [i].Equals ("Beautiful")) {
				Debug.Log ("Setting: " + i);
				QualitySettings.SetQualityLevel (i);
			}
		}
		UpdateQButtons ();
	}

	public void QualityFantasticButtonClicked()
	{
		string[] names = QualitySettings.names;
		for (int i = 0; i < names.Length; i++) {
			if (names [i].Equals ("Fantastic")) {
				Debug.Log ("Setting: " + i);
				QualitySettings.SetQualityLevel (i);
			}
		}
		UpdateQButtons ();
	}

	public void MinEnemiesChanged()
	{
		// Shows the slider value truncated to an int and pushes the max slider up when it falls
		// below, keeping min <= max. Moving min to 5 with max at 3 sets max to 5. The truncated
		// value is stored as minEnemiesPref.
		if (minEnemiesSlider && minEnemiesValText) {			
			minEnemiesValText.text = string.Empty + (int)(minEnemiesSlider.value);
			if (maxEnemiesSlider && maxEnemiesSlider.value < minEnemiesSlider.value) {
				maxEnemiesSlider.value = minEnemiesSlider.value;
			}
		}

		if (TheGame.instance != null) {
			if(minEnemiesSlider) {
				TheGame.instance.minEnemiesPref = (int)(minEnemiesSlider.value);
			}
		}
	}

	public void MaxEnemiesChanged()
	{
		// Mirror of MinEnemiesChanged: the min slider is pulled down when it exceeds the new max,
		// and the truncated value becomes maxEnemiesPref.
		if (maxEnemiesSlider && maxEnemiesValText) {			
			maxEnemiesValText.text = string.Empty + (int)(maxEnemiesSlider.value);
			if (minEnemiesSlider && minEnemiesSlider.value > maxEnemiesSlider.value) {
				minEnemiesSlider.value = maxEnemiesSlider.value;
			}
		}

		if (TheGame.instance != null) {
			if (maxEnemiesSlider) {
				TheGame.instance.maxEnemiesPref = (int)(maxEnemiesSlider.value);
			}
		}
	}

	public void GoToOnlineBattleButtonClicked()
	{
		// Matchmaking starts only when authenticated (or in the macOS editor) and a GPGController
		// exists. It passes the truncated min and max enemy slider values. The save below runs in
		// every case.
		if (Social.localUser.authenticated || Application.platform == RuntimePlatform.OSXEditor) {
			if (GPGController.instance) {
				if (matchWaitingPanel) {
					matchWaitingPanel.SetActive (true);
				}

				if (quickMatchPanel) {
					quickMatchPanel.SetActive (false);   
				}
				GPGController.instance.CreateRealTimeQuickGameWithGPG ((int)(minEnemiesSlider.value), (int)(maxEnemiesSlider.value));
			}
		}

        //okt30 save the game right before online matchmaking
        if (TheGame.instance != null)
        {
            TheGame.instance.SaveTheGame(true);
        }
        else
        {
            Debug.Log("TheGame instance is NULL.");
        }
    }

	public void MatchWaitingExitButtonClicked()
	{
		// Returns from the waiting screen to the quick match panel, clears GPGController's
		// showingWaitingRoom flag and leaves the real-time room through PlayGamesPlatform.
		if (mainPanel) {
			mainPanel.SetActive (false);   
		}

		if (matchWaitingPanel) {
			matchWaitingPanel.SetActive (false);
		}

		if (quickMatchPanel) {
			quickMatchPanel.SetActive (true);   
		}

		if (modeSelectionPanel) {
			modeSelectionPanel.SetActive (false);   
		}

		if (GPGController.instance) {
			GPGController.instance.showingWaitingRoom = false;
		}
		GooglePlayGames.PlayGamesPlatform.Instance.RealTime.LeaveRoom ();
	}

	public void MusicVolumeChanged()
	{
		if (TheGame.instance != null) {
			if(musicVolumeSlider) {
				// Converts the slider position back to a 0..1 fraction, so 7 of maxValue 10 gives
				// 0.7. The result is applied to bgMusicSource at once.
				TheGame.instance.musicVolume = musicVolumeSlider.value / musicVolumeSlider.maxValue;
			}

			if (bgMusicSource) {
				bgMusicSource.volume = TheGame.instance.musicVolume;
			}
		}
	}

	public void CameraSpeedChanged()
	{
		if (TheGame.instance != null) {
			if (cameraSpeedSlider) {
				TheGame.instance.cameraSensitivity = cameraSpeedSlider.value;
			}
		}
	}

	public void UpdateAkceText()
	{
		// Formats through TheGame.IntegerToString. Called from Start and after BrowseProducts may
		// have granted currency; UpdateExperText works the same way.
		if (akceText && TheGame.instance != null) {
			akceText.text = TheGame.IntegerToString (TheGame.instance.akce);
		}
	}

	public void UpdateExperText()
	{
		if (experText && TheGame.instance != null) {
			experText.text = TheGame.IntegerToString (TheGame.instance.experience);
		}
	}

	/// <summary>
	/// Applies a product the store reports as owned: its button is shown at full opacity and
	/// TheGame flags are set. The experience and akce products add 250 or 1000 experience, or 12000
	/// or 60000 akce, only while their used flag is false, and then set it. Repeated calls from
	/// BrowseProducts and ProductButtonClicked therefore grant once.
	/// </summary>
	public void ProductHasReceipt(string productID)
	{
		if (TheGame.instance == null) {
			Debug.Log ("ProductHasReceipt Missing Game instance");
			return;
		}

        // While sumbissionDisabled is set, receipts are ignored entirely: no button is shown and
        // no flag or reward changes.
        if (TheGame.instance.sumbissionDisabled == true) {
            return;
        }

        //unlock the product in question if its button exists
        for (int i = 0; i < productButtons.Length; i++) {
			GameObject b = productButtons [i];
			if (b) {
				if(b.name.Equals(productID)) {

					Button btn = b.GetComponent<Button> ();
					if (btn) {
						btn.gameObject.SetActive (true);

						//start of Set Colors
						ColorBlock cb = btn.colors;
						//Normal - the Color tint applied when the Selectable isn't being interacted with.
						cb.normalColor = new Color (1f, 1f, 1f, 1f); //not half
						btn.colors = cb;
						//end of Set Colors
					}
				}
			}
		}

		if (productID.Equals ("zaptiye_iap_full")) {
			TheGame.instance.isFullVersionPurchased = true;
		} else if (productID.Equals ("zaptiye_iap_autoaim")) {
			TheGame.instance.autoAim = true;				
		} else if (productID.Equals ("zaptiye_iap_exper1")) {
			TheGame.instance.exper1purchased = true;
			if (TheGame.instance.exper1used == false) {//give once only
				TheGame.instance.experience += 250;
				TheGame.instance.exper1used = true;
			}
		} else if (productID.Equals ("zaptiye_iap_exper2")) {
			TheGame.instance.exper2purchased = true;
			if (TheGame.instance.exper2used == false) {//give once only
				TheGame.instance.experience += 1000;
				TheGame.instance.exper2used = true;
			}
		} else if (productID.Equals ("zaptiye_iap_akce1")) {
			TheGame.instance.akce1purchased = true;
			if (TheGame.instance.akce1used == false) {//give once only
				TheGame.instance.akce += 12000;
				TheGame.instance.akce1used = true;
			}
		} else if (productID.Equals ("zaptiye_iap_akce2")) {
			TheGame.instance.akce2purchased = true;
			if (TheGame.instance.akce2used == false) {//give once only
				TheGame.instance.akce += 60000;
				TheGame.instance.akce2used = true;
			}
		}
		//gpg cloud store done in browseproducts function for all prods brought
	}

	/// <summary>
	/// Counterpart for products without a receipt. The button is tinted to half opacity and the
	/// purchased flag is cleared. The used flags and already granted amounts stay as they are, and
	/// auto-aim is not touched.
	/// </summary>
	public void ProductMissingReceipt(string productID)
	{
		if (TheGame.instance == null) {
			Debug.Log ("ProductMissingReceipt Missing Game instance");
			return;
		}

        //dim the product's button if it exists
        for (int i = 0; i < productButtons.Length; i++) {
			GameObject b = productButtons [i];
			if (b) {
				if(b.name.Equals(productID)) {
					Button btn = b.GetComponent<Button> ();
					if (btn) {
						//start of Set Colors
						ColorBlock cb = btn.colors;
						//Normal - the Color tint applied when the Selectable isn't being interacted with.
						cb.normalColor = new Color (1f, 1f, 1f, 0.5f);
						btn.colors = cb;
						//end of Set Colors
					}
				}
			}
		}			

		if (productID.Equals ("zaptiye_iap_full")) {
			TheGame.instance.isFullVersionPurchased = false;
		} else if (productID.Equals ("zaptiye_iap_autoaim")) {
			//autoaim setting is left as it is
		} else if (productID.Equals ("zaptiye_iap_exper1")) {
			TheGame.instance.exper1purchased = false;			
		} else if (productID.Equals ("zaptiye_iap_exper2")) {
			TheGame.instance.exper2purchased = false;
		} else if (productID.Equals ("zaptiye_iap_akce1")) {
			TheGame.instance.akce1purchased = false;			
		} else if (productID.Equals ("zaptiye_iap_akce2")) {
			TheGame.instance.akce2purchased = false;
		}
		//store done in browseproducts func for al prods brought
	}

	/// <summary>
	/// Scheduled from Start with a 0.2 second delay. Once a browse finds the controller, later
	/// calls on the same instance return at once. Each product is routed to ProductHasReceipt or
	/// ProductMissingReceipt by hasReceipt. TheGame is then saved and the currency texts refreshed
	/// so any granted amounts appear.
	/// </summary>
	public void BrowseProducts()
	{
		Debug.Log ("MMC BrowseProducts Called..");
        if (isBrowsedProductsOnce) {//okt23
            Debug.Log("BrowseProducts() Already Browsed Products. returning");
            return;
        }

		if (StartupManager.iapManager != null && StartupManager.iapManager.controller != null) {
			Debug.Log ("Products: ");
			foreach (Product p in StartupManager.iapManager.controller.products.all) {
				Debug.Log (p.definition.id + " (receipt:" + p.hasReceipt + ") -" + p.metadata.localizedTitle + ": " + p.metadata.localizedDescription + ". (" + p.metadata.localizedPrice + " " + p.metadata.localizedPriceString + ") actv:" + p.definition.enabled);	
				//we print all of them, including ones which dont have receipt, so we can check its not operating

				if (p.hasReceipt) {
					ProductHasReceipt (p.definition.id);
				} else {
					ProductMissingReceipt (p.definition.id);
				}
			}

			//required coz, for some reason we need to update the store right after the iap products
			if (TheGame.instance != null) {
				TheGame.instance.SaveTheGame (false); //okt30 no store
			}

            if (instance) {
				instance.UpdateAkceText();
				instance.UpdateExperText();
            }
            //okt23
            isBrowsedProductsOnce = true;

		} else {
			Debug.Log ("StartupManager.iapManager.controller IS NULL");
		}
	}

	public void BuyButtonIAPClicked()
	{
		// Hides the buy and try buttons, then starts a store purchase for lastSelectedProductID
		// when the IAP controller is available.
		if (buyButtonIAP) {
			buyButtonIAP.gameObject.SetActive (false);
		}
		if (autoAimTryButton) {
			autoAimTryButton.gameObject.SetActive (false);
		}

		if (StartupManager.iapManager != null && StartupManager.iapManager.controller != null) {
			StartupManager.iapManager.controller.InitiatePurchase(lastSelectedProductID);
		} else {
			Debug.Log ("StartupManager.iapManager.controller IS NULL");
		}
	}

	public void ProductButtonClicked(string productID)
	{
		// Shows the selected product's description and decides which purchase buttons appear. For
		// the auto-aim product, the try button appears only when auto-aim is off and the store
		// controller exists. If auto-aim is already on, the product is treated as owned.
		Debug.Log ("Product button clicked: -" + productID + "-");	
		lastSelectedProductID = productID;

		if (buyButtonIAP) {
			buyButtonIAP.gameObject.SetActive (false);
		}
		bool botTryOn = false;
        if (autoAimTryButton) {
            autoAimTryButton.gameObject.SetActive(false);
		}
        if (productID.Equals("zaptiye_iap_autoaim")) {
			if (TheGame.instance != null && TheGame.instance.autoAim == true) {
				botTryOn = true;//okt24 dito on willing to try 
			} else if (autoAimTryButton && StartupManager.iapManager != null && StartupManager.iapManager.controller != null) {
				autoAimTryButton.gameObject.SetActive (true);
            }
        }
        if (StartupManager.iapManager != null && StartupManager.iapManager.controller != null) {
			Product p = StartupManager.iapManager.controller.products.WithID (productID);
			if (p != null) {
				Debug.Log ("Selected: " + p.metadata.localizedTitle + " ; " + p.metadata.localizedDescription);

				string title = string.Empty;
				char [] openingParenthesis = new char [] { '(' };
				// For example, a title "Full Version (Game)" is cut to "Full Version ", everything
				// before the first '('.
				string [] titlesplit = p.metadata.localizedTitle.Split (openingParenthesis); //real title only, without the package name part
				if (titlesplit.Length > 0) {
					title = titlesplit [0];
				} else {
					title = p.metadata.localizedTitle;
				}	

				string descText = title + "\n\n" + p.metadata.localizedDescription + "\n\n";
				// Arabic text goes through ArabicFixer.Fix before the status line is appended.
				if (StartupManager.gameLanguage == SystemLanguage.Arabic) {
					descText = ArabicFixer.Fix (descText); //arabic , sa
				}
				// If owned, or if auto-aim is already on, the localized purchased text is appended
				// and ProductHasReceipt is applied again; its used flags keep one-time rewards
				// from repeating. Otherwise, the localized price string is appended and the buy
				// button shown.
				if(p.hasReceipt || botTryOn) {
					if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady () == true) {
						descText = descText + LocalizationManager.instance.GetLocalizedValue ("purchased");
					}
					ProductHasReceipt (p.definition.id);
				} else {
					descText = descText + p.metadata.localizedPriceString;
					if (buyButtonIAP) {
						buyButtonIAP.gameObject.SetActive (true);
					}
				}
				if (productDescText) {
					productDescText.text = descText;
				}
			} else {
				Debug.Log ("Selected product is NULL : " + productID);
			}
		} else {
			// Without a store controller, only a localized not-connected message is shown.
			if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady() == true && productDescText) {
				productDescText.text = LocalizationManager.instance.GetLocalizedValue ("not_connect_store");
			}
			Debug.Log ("StartupManager.iapManager.controller IS NULL");
		}
	}

	public void AutoAimTryButtonClicked()
	{
		// Loads the auto-aim try scene; nothing happens when the button reference or SceneLoader
		// is missing.
		if (autoAimTryButton) {
			autoAimTryButton.gameObject.SetActive (false);
			if (SceneLoader.instance) {
				GetToLoadingMode (); //okt15 loading wheel
				SceneLoader.instance.LoadScene ("Scenes/AutoAimTryScene");
			}
		}
	}

	public void RestorePurchases()
	{
		//restoring purchases is only needed on Apple platforms
		if (StartupManager.iapManager != null && StartupManager.iapManager.controller != null) {
		} else {
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}

		//okt24 Platform-specific restore operations are managed by extension interfaces, which are retrieved from the store controller.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer) {

			// begin restoring purchases
			Debug.Log ("RestorePurchases started ...");

			// fetch the Apple store-specific subsystem
			if (StartupManager.iapManager != null && StartupManager.iapManager.extensions != null) {
				var apple = StartupManager.iapManager.extensions.GetExtension<IAppleExtensions> ();
				// the delegate is used after restore on the device is complete.
				apple.RestoreTransactions ((result) => {
					// handle the result
					Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
		} else {
			Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public void EnglishButtonClicked()
	{
		// Every language handler below repeats these steps: store the language on TheGame, mirror
		// it into StartupManager.gameLanguage and save. It then shows the loading wheel and
		// reloads the startup scene, through SceneLoader when it exists and SceneManager
		// otherwise. Nothing happens without a TheGame instance.
		if (TheGame.instance != null) {
			TheGame.instance.preferredLanguage = SystemLanguage.English;
			StartupManager.gameLanguage = TheGame.instance.preferredLanguage;
			TheGame.instance.SaveTheGame (true);//please immediately wont do it un editor

			GetToLoadingMode(); //okt15 loading wheel

			if (SceneLoader.instance) {
				SceneLoader.instance.LoadScene ("Scenes/StartupScene");
			} else {
				SceneManager.LoadScene ("Scenes/StartupScene"); //go back to beginning (skip language selection this time)
			}
		}
	}

	public void TurkishButtonClicked()
	{
		if (TheGame.instance != null) {
			TheGame.instance.preferredLanguage = SystemLanguage.Turkish;
			StartupManager.gameLanguage = TheGame.instance.preferredLanguage; 
			TheGame.instance.SaveTheGame (true);//please immediately wont do it un editor

			GetToLoadingMode(); //okt15 loading wheel

			if (SceneLoader.instance) {
				SceneLoader.instance.LoadScene ("Scenes/StartupScene");
			} else {
				SceneManager.LoadScene ("Scenes/StartupScene"); //go back to beginning (skip language selection this time)
			}
		}
	}

	public void ArabicButtonClicked()
	{
		if (TheGame.instance != null) {
			TheGame.instance.preferredLanguage = SystemLanguage.Arabic;
			StartupManager.gameLanguage = TheGame.instance.preferredLanguage; 
			TheGame.instance.SaveTheGame (true);//please immediately wont do it un editor

			GetToLoadingMode(); //okt15 loading wheel

			if (SceneLoader.instance) {
				SceneLoader.instance.LoadScene ("Scenes/StartupScene");
			} else {
				SceneManager.LoadScene ("Scenes/StartupScene"); //go back to beginning (skip language selection this time)
			}
		}
	}

	public void ChineseButtonClicked()
	{
		if (TheGame.instance != null) {
			TheGame.instance.preferredLanguage = SystemLanguage.Chinese;
			StartupManager.gameLanguage = TheGame.instance.preferredLanguage; 
			TheGame.instance.SaveTheGame (true);//please immediately wont do it un editor
			
			GetToLoadingMode(); //okt15 loading wheel
			
			if (SceneLoader.instance) {
				SceneLoader.instance.LoadScene ("Scenes/StartupScene");
			} else {
				SceneManager.LoadScene ("Scenes/StartupScene"); //go back to beginning (skip language selection this time)
			}
		}
	}

	public void IndoButtonClicked()
	{
		if (TheGame.instance != null) {
			TheGame.instance.preferredLanguage = SystemLanguage.Indonesian;
			StartupManager.gameLanguage = TheGame.instance.preferredLanguage; 
			TheGame.instance.SaveTheGame (true);//please immediately wont do it un editor
			
			GetToLoadingMode(); //okt15 loading wheel
			
			if (SceneLoader.instance) {
				SceneLoader.instance.LoadScene ("Scenes/StartupScene");
			} else {
				SceneManager.LoadScene ("Scenes/StartupScene"); //go back to beginning (skip language selection this time)
			}
		}
	}

	public void JapaneseButtonClicked()
	{
		if (TheGame.instance != null) {
			TheGame.instance.preferredLanguage = SystemLanguage.Japanese;
			StartupManager.gameLanguage = TheGame.instance.preferredLanguage; 
			TheGame.instance.SaveTheGame (true);//please immediately wont do it un editor
			
			GetToLoadingMode(); //okt15 loading wheel
			
			if (SceneLoader.instance) {
				SceneLoader.instance.LoadScene ("Scenes/StartupScene");
			} else {
				SceneManager.LoadScene ("Scenes/StartupScene"); //go back to beginning (skip language selection this time)
			}
		}
	}

	public void KoreanButtonClicked()
	{
		if (TheGame.instance != null) {
			TheGame.instance.preferredLanguage = SystemLanguage.Korean;
			StartupManager.gameLanguage = TheGame.instance.preferredLanguage; 
			TheGame.instance.SaveTheGame (true);//please immediately wont do it un editor
			
			GetToLoadingMode(); //okt15 loading wheel
			
			if (SceneLoader.instance) {
				SceneLoader.instance.LoadScene ("Scenes/StartupScene");
			} else {
				SceneManager.LoadScene ("Scenes/StartupScene"); //go back to beginning (skip language selection this time)
			}
		}
	}
    


    public void PortugueseButtonClicked()
	{
		if (TheGame.instance != null) {
			TheGame.instance.preferredLanguage = SystemLanguage.Portuguese;
			StartupManager.gameLanguage = TheGame.instance.preferredLanguage; 
			TheGame.instance.SaveTheGame (true);//please immediately wont do it un editor
			
			GetToLoadingMode(); //okt15 loading wheel
			
			if (SceneLoader.instance) {
				SceneLoader.instance.LoadScene ("Scenes/StartupScene");
			} else {
				SceneManager.LoadScene ("Scenes/StartupScene"); //go back to beginning (skip language selection this time)
			}
		}
	}

	public void RussianButtonClicked()
	{
		if (TheGame.instance != null) {
			TheGame.instance.preferredLanguage = SystemLanguage.Russian;
			StartupManager.gameLanguage = TheGame.instance.preferredLanguage; 
			TheGame.instance.SaveTheGame (true);//please immediately wont do it un editor
			
			GetToLoadingMode(); //okt15 loading wheel
			
			if (SceneLoader.instance) {
				SceneLoader.instance.LoadScene ("Scenes/StartupScene");
			} else {
				SceneManager.LoadScene ("Scenes/StartupScene"); //go back to beginning (skip language selection this time)
			}
		}
	}

	public void SpanishButtonClicked()
	{
		if (TheGame.instance != null) {
			TheGame.instance.preferredLanguage = SystemLanguage.Spanish;
			StartupManager.gameLanguage = TheGame.instance.preferredLanguage; 
			TheGame.instance.SaveTheGame (true);//please immediately wont do it un editor
			
			GetToLoadingMode(); //okt15 loading wheel
			
			if (SceneLoader.instance) {
				SceneLoader.instance.LoadScene ("Scenes/StartupScene");
			} else {
				SceneManager.LoadScene ("Scenes/StartupScene"); //go back to beginning (skip language selection this time)
			}
		}
	}

    

    public void LanguageBackButtonClicked()
	{
		// Returns from the language panel to the main panel.
		if (mainPanel) {
			mainPanel.gameObject.SetActive (true);
		}
		if (languagePanel) {
			languagePanel.gameObject.SetActive (false);
		}
	}
}
