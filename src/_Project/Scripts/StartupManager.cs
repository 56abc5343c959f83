/*
 * Runs once at startup as a coroutine. It sets static flags and prices, loads or creates the saved
 * game, picks the game language, waits for localization to be ready and then opens the main menu.
 * The static fields persist across scene loads and are read by other scripts, such as isFreeGame
 * for pricing and isPC for skill navigation. Their values are only settled after this Start has
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class StartupManager : MonoBehaviour
{
	public static SystemLanguage gameLanguage = SystemLanguage.English;
	public Text permisText;
	public static bool isFreeGame = true;
	public static int pcAmmoMultiplier = 2;
	public static int adFailureMessagesShown = 0;
	public static float nextEzanTime = 300;
	public static int savesDoneToDisk = 0;
	public static int savesDoneToCloud = 0;
	public static bool willSpawnBackRotated =false;
	public static bool isNamazVar = false;
	public static bool pcModeFiring = false;
	public static bool isFirstOpening=false;
	public static bool noPC = true;
	public static bool isPC = false;
	public static bool isEditor = false;
	public static bool isTester = false;
	public static bool isCheater = false;
	public static bool willDeactivateAnimators = true;
	public static bool isIntellingActive = false;
	public static MyIAPManager iapManager;
	public static float protectionPerArmorLevel = 0.5f;
	public static int armorBaseCost = 480;
	public static float armorCostIncreasePowerBase=3.0f;
	public static int bulletIncreasePerPouchLevel = 6;
	public static int bulletPouchBaseCost = 400;
	public static float bulletPouchCostIncreasePowerBase=4.0f;
	public static int knifeIncreasePerPouchLevel = 3;
	public static int knifePouchBaseCost = 300;
	public static float knifePouchCostIncreasePowerBase=4.0f;
	public static bool willRmvEnesAllTm = false;

	/// <summary>
	/// Baseline physics step that other scripts scale by Time.timeScale.
	/// </summary>
	public static float defaultFixedDeltaTime = 0.02f;

	IEnumerator Start () 
	{
		if (Application.platform == UnityEngine.RuntimePlatform.WindowsEditor || Application.platform == UnityEngine.RuntimePlatform.OSXEditor|| Application.platform == UnityEngine.RuntimePlatform.LinuxEditor) 
		{
			isEditor = true;
		}

   		// Desktop and Windows Store players count as PC, which also makes the game non-free. In
   		// the editor, noPC keeps mobile behaviour, so the editor is not treated as PC.
   		if (Application.platform == UnityEngine.RuntimePlatform.WindowsEditor || Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer || Application.platform == UnityEngine.RuntimePlatform.OSXEditor || Application.platform == UnityEngine.RuntimePlatform.OSXPlayer || Application.platform == UnityEngine.RuntimePlatform.LinuxEditor || Application.platform == UnityEngine.RuntimePlatform.LinuxPlayer || Application.platform == UnityEngine.RuntimePlatform.WSAPlayerARM || Application.platform == UnityEngine.RuntimePlatform.WSAPlayerX64 || Application.platform == UnityEngine.RuntimePlatform.WSAPlayerX86) {
			
			if (noPC && isEditor) {
				//Do not invoke
			} else {
				isPC = true;
				isFreeGame = false;
			}
		}

		if (Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) {
			isFreeGame = false;
		}

		// Non-free builds get lower armor and pouch prices and slower cost growth.
		if(!isFreeGame)
		{
			armorBaseCost = 200;
			armorCostIncreasePowerBase=2.7f;
			bulletPouchBaseCost = 300;
			bulletPouchCostIncreasePowerBase=3.0f;
			knifePouchBaseCost = 250;
			knifePouchCostIncreasePowerBase=3.0f;
		}


		if (TheGame.instance == null) {
			Debug.Log ("Creating new TheGame Instance");
			TheGame.instance = new TheGame();

			if (TheGame.instance.LoadTheGame ()) 
			{

				// A saved language choice takes priority. Otherwise the system language is used; a
				// failed load also uses the system language and marks this as the first opening.
				if (TheGame.instance.preferredLanguage != SystemLanguage.Unknown) {
					gameLanguage = TheGame.instance.preferredLanguage;
					Debug.Log ("There is a preferred language. Set.");
				} else {
					Debug.Log ("Setting game lang to System Lang");
					gameLanguage = Application.systemLanguage;
				}
				
				Debug.Log ("Loaded The Game");

			} else {
				Debug.Log ("Load Failed");
				Debug.Log ("Setting game lang to System Lang");
				gameLanguage = Application.systemLanguage;
				isFirstOpening = true;
			}
		} 
		else 
		{
			Debug.Log ("Already have a game instance");
		}

		// Set after loading, so on PC these two levels replace whatever the save held.
		if (isPC) {
			TheGame.instance.horseRidingSkillLevel = 2;
			TheGame.instance.sprintSkillLevel = 1;
		}

		if (LocalizationManager.instance) 
		{
			LocalizationManager.instance.LoadLocalizedText ("localizedText_all.json");
		} 
		else 
		{
			Debug.Log ("LocalizationManager instance is NULL on the StartupManager.");
		}

		// Waits one frame at a time until localization is ready; if there is no
		// LocalizationManager, the loop is skipped.
		while (LocalizationManager.instance && !LocalizationManager.instance.GetIsReady ()) {
			Debug.Log ("Loc Manager Not Ready!");
			yield return null;
		}


		if (permisText && LocalizationManager.instance) {
			permisText.text = LocalizationManager.instance.GetLocalizedValue ("permissions_warning");
		}
		Application.targetFrameRate = 60;

		// Loading through SceneLoader keeps its chapter state and the last entered scene up to
		// date; the fallback loads synchronously.
		if (SceneLoader.instance) {
			// Loading Next Scene
			SceneLoader.instance.LoadScene ("Scenes/MainMenuScene");
		} else {
			Debug.Log ("Sceneloader instance not exist");
			SceneManager.LoadScene ("Scenes/MainMenuScene");
		}

		// Reached after the main menu load has been requested. The IAP manager is created only if
		// none exists and is then kept in a static field across scenes.
		if (iapManager == null) {
			iapManager = new MyIAPManager();
		} else {
			Debug.Log ("There is a MyIAPManager. Not creating a new one.");
		}

	}
}
