/*
 * Runs the skill-learning screen, showing one skill from the skills array at a time. The skill's
 * level is read from TheGame, and its cost is baseCost times costIncreasePowerBase raised to that
 * level. UpdateTheScreen fills the texts and button states and caches the shown skill's id, level
 * and cost. LearnButtonClicked spends experience using that cache, saves the game and redraws. The
 * next and previous buttons move the index and redraw, and the exit button returns through
 * SceneLoader to the scene last entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeclusionSceneController : MonoBehaviour {

	public static SeclusionSceneController instance = null;

	public Skill [] skills;
	public GameObject loadingWheel;

	public Button nextSkillButton;
	public Button previousSkillButton;
	public Button exitButton;
	public Button learnButton;
	public Text experText;
	public Text skillNameText;
	public Text skillDescText;
	public Text skillStatusText;
	public Text skillRequiresText;
	public Text learnButtonText;
	public Image skillAvatarImage;
	public int currentSkillIndex;
	public AudioSource learnAudioSource;

	/// <summary>
	/// Before the first UpdateTheScreen the cache holds cost 999 and an empty id.
	/// LearnButtonClicked treats that as an unknown skill, so any cost it deducts is refunded.
	/// </summary>
	private int lastLookedSkillCost = 999;
	private int lastLookedSkillLevel = 99;
	private string lastLookedSkillID = string.Empty;

	void Awake () 
	{
		instance = this;

		// Lets the screen work even when opened without passing through startup, by creating and
		// loading the saved game itself.
		if (TheGame.instance == null) 
		{
			Debug.Log ("Creating new TheGame Instance");
			TheGame.instance = new TheGame ();

			if (TheGame.instance.LoadTheGame ()) {
				Debug.Log ("Loaded The Game");
			} else {
				Debug.Log ("Load Failed");

			}
		}
	}

	void OnDestroy() {
		instance = null;
	}

	void Start () 
	{
		if (loadingWheel) {
			loadingWheel.gameObject.SetActive (false);
		}

		if(!StartupManager.isFreeGame)
		{// Lower skill costs for full version
			for(int i = 0; i< skills.Length; i++)
			{
				// The full version halves the base cost with integer division, so 25 becomes 12.
				// It also pulls the growth base halfway toward 1.2, so the default 2.0 becomes
				// 1.6.
				skills[i].baseCost /= 2;
				skills[i].costIncreasePowerBase =( skills[i].costIncreasePowerBase + 1.2f)/2;
			}

		}


		UpdateTheScreen ();


		if (!LocalizationManager.instance) {
			Debug.Log ("Creating new Locaman instance");
			// The constructed object is used only for its type; the component actually used is the
			// one added to the new LocMan object. UpdateTheScreen runs again after 0.1 s so the
			// texts get filled once localization is ready.
			LocalizationManager addedComp = new LocalizationManager ();
			GameObject locCompHolderObject = new GameObject ("LocMan");
			locCompHolderObject.AddComponent (addedComp.GetType ());
			LocalizationManager.instance.LoadLocalizedText ("localizedText_en.json");
			Invoke ("UpdateTheScreen", 0.1f);
		}

		if (StartupManager.isTester) {
			Debug.Log ("Yes is tester! ");
			// For testers, the number of RideableHorse objects is written into the description
			// text after two seconds.
			Invoke ("Report", 2f);
		}

	}

	void Update () 
	{		

	}

	void Report()
	{
		Debug.Log ("Report comes... ");
		RideableHorse[] horses = FindObjectsOfType<RideableHorse> ();
		if (skillDescText) {
			skillDescText.text = "Horses: " + horses.Length;
		}
	}

	public void GetToLoadingMode()
	{
		if (loadingWheel)
		{
			loadingWheel.SetActive (true);	
		}
		if (exitButton) {
			exitButton.gameObject.SetActive (false);
		}

	}

	public void UpdateTheScreen()
	{
		if (currentSkillIndex < skills.Length) 
		{
			string idOfSkill = skills[currentSkillIndex].skillNameKey;
			if (skills [currentSkillIndex].iconSprite) {
				skillAvatarImage.sprite = skills [currentSkillIndex].iconSprite;
			}

			int currentLevel = 0;

			// Without TheGame every level reads as 0. An id not listed here reads as 99, which
			// hides the learn button for any skill whose maxLevel is 99 or less.
			if (TheGame.instance != null) {

				if (idOfSkill.Equals ("concentration")) {
					currentLevel = TheGame.instance.concentrationSkillLevel;
				} else if (idOfSkill.Equals ("quick_sighting")) {
					currentLevel = TheGame.instance.quickSightingSkillLevel;
				} else if (idOfSkill.Equals ("knife_skill")) {
					currentLevel = TheGame.instance.knifeSkillLevel;
				} else if (idOfSkill.Equals ("fast_reload")) {
					currentLevel = TheGame.instance.fastReloadSkillLevel;
				} else if (idOfSkill.Equals ("horse_riding")) {
					currentLevel = TheGame.instance.horseRidingSkillLevel;
				} else if (idOfSkill.Equals ("sprint")) {
					currentLevel = TheGame.instance.sprintSkillLevel;
				} else if (idOfSkill.Equals ("zoom_skill")) {
					currentLevel = TheGame.instance.zoomSkillLevel;
				} else {
					currentLevel =99;
				}
			}

			// Example: baseCost 10, base 2.0 and level 3 give 10 * 8 = 80. The cast truncates, so
			// baseCost 5, base 1.6 and level 2 give 12.8, stored as 12.
			int skillCost = (int)(((float) skills [currentSkillIndex].baseCost) * Mathf.Pow ( skills [currentSkillIndex].costIncreasePowerBase, (float) currentLevel));

			lastLookedSkillCost = skillCost;
			lastLookedSkillLevel = currentLevel;
			lastLookedSkillID = idOfSkill;

			if (learnButton && TheGame.instance != null) {
				// A cost of zero disables the button even when there is enough experience.
				if (skillCost > 0 && skillCost <= TheGame.instance.experience) {
					learnButton.interactable = true;
				} else {
					learnButton.interactable = false;
				}

				if (currentLevel >= skills [currentSkillIndex].maxLevel) {
					learnButton.gameObject.SetActive (false);
				} else {
					learnButton.gameObject.SetActive (true);
				}
			}



			if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady()) //Yes localization is ready
			{
				if (skillNameText) {
					skillNameText.text = LocalizationManager.instance.GetLocalizedValue (idOfSkill);
				}
				if (skillDescText) {
					skillDescText.text = LocalizationManager.instance.GetLocalizedValue (idOfSkill + "_desc");

					// At horse riding level 1, the description gets an extra paragraph from the
					// level-2 key.
					if (idOfSkill.Equals ("horse_riding") && currentLevel == 1) {
						skillDescText.text += "\n\n" + LocalizationManager.instance.GetLocalizedValue (idOfSkill + "_desc_lvl2");
					}

					if(StartupManager.isPC && idOfSkill.Equals ("concentration")) {
						skillDescText.text += "\n\n" + LocalizationManager.instance.GetLocalizedValue ("default_key_t");
					}
				}

				if (skillStatusText && learnButtonText) {
					if (currentLevel >= skills [currentSkillIndex].maxLevel) {
						skillStatusText.text = LocalizationManager.instance.GetLocalizedValue ("learned");
					} else if (currentLevel == 0) {
						skillStatusText.text = LocalizationManager.instance.GetLocalizedValue ("not_learned");
						learnButtonText.text = LocalizationManager.instance.GetLocalizedValue ("learn");
					} else {
						skillStatusText.text = LocalizationManager.instance.GetLocalizedValue ("level") + ": " + TheGame.IntegerToString (currentLevel);
						learnButtonText.text = LocalizationManager.instance.GetLocalizedValue ("improve");
					}
				}

				if (skillRequiresText) 
				{
					string requiresString = string.Empty;
					if (currentLevel >= skills [currentSkillIndex].maxLevel) {
					} 
					else 
					{

						// Turkish puts the number before the experience label with no colon. Other
						// languages use a label, a colon, the number and then the word for
						// experience.
						if (StartupManager.gameLanguage == SystemLanguage.Turkish)
						{// do Turkish solution

							if (currentLevel > 0) {
								requiresString += LocalizationManager.instance.GetLocalizedValue ("next_level")+" ";
							}
							requiresString += TheGame.IntegerToString (skillCost) + " " + LocalizationManager.instance.GetLocalizedValue ("requires_experience");
						}
						else // do English solution
						{// e.g "next level requires: 10,000 experience" vs "requires: 25 experience" 
							if (currentLevel > 0) {
								requiresString += LocalizationManager.instance.GetLocalizedValue ("next_level_requires");
							} else {

								requiresString += LocalizationManager.instance.GetLocalizedValue ("requires");
							}
							requiresString += ": " + TheGame.IntegerToString (skillCost) + " " + LocalizationManager.instance.GetLocalizedValue ("experience");
						}


					}
					skillRequiresText.text = requiresString;
				}

			} 
			else 
			{
				Debug.Log ("Locaman Problem");
				if (!LocalizationManager.instance) {
					Debug.Log ("instance is not here");
				} else if (!LocalizationManager.instance.GetIsReady ()) {
					Debug.Log ("instance is not ready");
				}
			}
		}

		if (previousSkillButton) {
			// These disabled states are what keep the index inside the array; the previous and
			// next handlers do no bounds checks of their own.
			if (currentSkillIndex < 1) {
				previousSkillButton.interactable = false;
			} else {
				previousSkillButton.interactable = true;
			}
		}

		if (nextSkillButton) {
			if (currentSkillIndex >= skills.Length - 1) {
				nextSkillButton.interactable = false;
			} else {
				nextSkillButton.interactable = true;
			}
		}

		UpdateExperText ();
	}

	public void UpdateExperText()
	{
		if(experText && TheGame.instance != null){
			experText.text = TheGame.IntegerToString (TheGame.instance.experience);
		}
	}

	public void ExitButtonClicked()
	{
		GetToLoadingMode ();

		if (SceneLoader.instance) {
			SceneLoader.instance.LoadScene(SceneLoader.instance.lastSceneWhereEnteredInside);
		} else {
			Debug.Log ("No SceneLoader. Going to startup");
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Scenes/StartupScene");
		}
	}

	public void LearnButtonClicked()
	{
		// Uses the cost and id cached by the last UpdateTheScreen, so that call must have been
		// made for the skill currently shown.
		if (TheGame.instance != null && TheGame.instance.experience >= lastLookedSkillCost) 
		{
			TheGame.instance.experience -= lastLookedSkillCost;

			if (lastLookedSkillID.Equals ("concentration")) 
			{
				TheGame.instance.concentrationSkillLevel++;
			} else if (lastLookedSkillID.Equals ("quick_sighting")) 
			{
				TheGame.instance.quickSightingSkillLevel++;
			} else if (lastLookedSkillID.Equals ("knife_skill")) 
			{
				TheGame.instance.knifeSkillLevel++;
			} else if (lastLookedSkillID.Equals ("horse_riding")) 
			{
				TheGame.instance.horseRidingSkillLevel++;
			} else if (lastLookedSkillID.Equals ("sprint")) 
			{
				TheGame.instance.sprintSkillLevel++;
			}else if (lastLookedSkillID.Equals ("fast_reload")) 
			{
				TheGame.instance.fastReloadSkillLevel++;
			}else if (lastLookedSkillID.Equals ("zoom_skill")) 
			{
				TheGame.instance.zoomSkillLevel++;
			} 
			else // Not bought anything
			{
				// An unknown id refunds the cost, but the sound still plays and the game is still
				// saved.
				TheGame.instance.experience += lastLookedSkillCost;
			}

			if (learnAudioSource) {
				learnAudioSource.Play ();
			}

			TheGame.instance.SaveTheGame (true);
			UpdateTheScreen ();
		}
	}

	public void PreviousSkillButtonClicked()
	{
		currentSkillIndex--;


		if (StartupManager.isPC) {
			// On PC the skills at indexes 3 and 5 are skipped, so moving back from 4 lands on 2
			// and moving back from 6 lands on 4.
			if (currentSkillIndex == 3 || currentSkillIndex == 5) {
				currentSkillIndex--;
			}
		}

		UpdateTheScreen ();
	}

	public void NextSkillButtonClicked()
	{
		currentSkillIndex++;

		if (StartupManager.isPC) {
			// Moving forward from 2 lands on 4, and moving forward from 4 lands on 6.
			if (currentSkillIndex == 3 || currentSkillIndex == 5) {
				currentSkillIndex++;
			}
		}

		UpdateTheScreen ();
	}
}



/// <summary>
/// Cost settings for one skill, set in the Inspector. skillNameKey serves both as the localization
/// key and as the id matched to TheGame's skill level fields.
/// </summary>
[System.Serializable]
public class Skill
{
	public Sprite iconSprite;
	public string skillNameKey = "skll_nm_ky";
	public int baseCost = 10;
	public float costIncreasePowerBase = 2.0f;
	public int maxLevel = 6; // Starts from 0
}
