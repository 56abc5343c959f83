/*
 * Drives a gun shop screen in which one entry of gunModels is shown at a time, selected by
 * currentLookedGunIndex. UpdateScreen recomputes price, stat bars, ownership and button visibility
 * from SceneLoader's gunItems and the saved TheGame state, matching a model's GameObject name
 * against an item id. Start creates and loads a TheGame if none exists, opens on the last used
 * gun, then draws the screen. The purchase and equip handlers modify and save TheGame, refresh
 * SceneLoader's current gun and redraw. The next and previous handlers only shift the index and
 * depend on UpdateScreen disabling those buttons at the ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GunShopController : MonoBehaviour {

	public AudioSource gunSelectAudio;
	public AudioSource moneyGivingAudio;

	public Button purchaseButton;
	public Button equipButton;
	public Text gunPriceText;
	public Text akceText;
	public Text gunNameText;
	public GameObject loadingWheel;
	public Button exitButton;
	public GameObject[] gunModels;
	/// <summary>
	/// Shown and hidden in step with gunModels, using the same index.
	/// </summary>
	public GameObject[] gunModelsExclude;

	public int currentLookedGunIndex = 0;
	public Button nextGunButton;
	public Button previousGunButton;

	/// <summary>
	/// Recomputed by UpdateScreen and read by the click handlers, so the handlers act on whatever
	/// the last redraw decided.
	/// </summary>
	private bool isCurrentGunPurchased = false;
	private bool isCurrentGunInUse = false;
	private bool isCurrentGunAvailable = false;

	public Image rangeBar;
	public Image damageBar;
	public Image noiseBar;
	public Text clipSizeText;

	/// <summary>
	/// Stays at 5 when no gun item matches the current model's name.
	/// </summary>
	private int priceOfTheCurrentGun = 5;

	/// <summary>
	/// Stat bars are scaled against these maxima. UpdateScreen resets maxRange and maxDamage to 1
	/// before scanning, while maxNoise is never reset and only grows from 150.
	/// </summary>
	private float maxRange = 150;
	private float maxDamage = 400;
	private float maxNoise = 150;

	public static GunShopController instance = null;

	void Awake () {

		instance = this;

	}
	void OnDestroy () {

		instance = null;

	}


	// Use this for initialization
	void Start () {

		if(TheGame.instance == null) {

			Debug.Log ("Creating new TheGame Instance");
			TheGame.instance = new TheGame ();

			if (TheGame.instance.LoadTheGame ()) {
				Debug.Log ("Loaded The Game");
			} else {
				Debug.Log ("Load Failed");	
			}
		}
		// If several models share the saved name, the last match wins.
		if(TheGame.instance != null && TheGame.instance.lastUsedGunItemID != null && TheGame.instance.lastUsedGunItemID.Length > 0) {
		
			for(int i=0;i<gunModels.Length;i++) {
			
				if(gunModels[i] && gunModels[i].name.Equals(TheGame.instance.lastUsedGunItemID)) {
				
					currentLookedGunIndex = i;
				}
			}
		
		}

		UpdateAkceText ();
		UpdateScreen ();

		if(loadingWheel) {
			loadingWheel.SetActive (false);
		}
	}
	void Update () {
	}

	public void PurchaseButtonClicked() {

		// Requires price <= akce. For example, a price of 5 with 5 akce passes and leaves 0.
		// Buying also makes the gun the one in use.
		if(! isCurrentGunPurchased && TheGame.instance != null && priceOfTheCurrentGun <= TheGame.instance.akce) {
		
			TheGame.instance.addToPurchasedGuns (gunModels [currentLookedGunIndex].name);

			TheGame.instance.akce -= priceOfTheCurrentGun;

			TheGame.instance.lastUsedGunItemID = gunModels [currentLookedGunIndex].name;

			TheGame.instance.SaveTheGame(true);

			if(gunSelectAudio) {
				// The argument to AudioSource.Play is a start delay counted in samples.
				gunSelectAudio.Play (24000);
			}
			if(moneyGivingAudio) {
				moneyGivingAudio.Play ();
			}
		}
		// SceneLoader is refreshed even when nothing was bought.
		if(SceneLoader.instance) {
			SceneLoader.instance.SetCurrentGunItemFromThaGameInfo ();
		}

		UpdateScreen ();
	}
	public void EquipButtonClicked() {

		// Only an owned gun that is not already in use can be equipped.
		if(! isCurrentGunInUse && isCurrentGunPurchased && TheGame.instance != null) {

			TheGame.instance.lastUsedGunItemID = gunModels [currentLookedGunIndex].name;

			TheGame.instance.SaveTheGame(false);

			if(gunSelectAudio) {
				gunSelectAudio.Play ();
			}
		}
		if(SceneLoader.instance) {
			SceneLoader.instance.SetCurrentGunItemFromThaGameInfo ();
		}

		UpdateScreen ();
	}

	public void NextGunButtonClicked() {
		// No bounds check here. The next button's interactable state is the only guard.
		currentLookedGunIndex ++;
		UpdateScreen ();
	}
	public void PreviousGunButtonClicked() {
		currentLookedGunIndex --;
		UpdateScreen ();
	}

	public void UpdateAkceText() {
		
		if (akceText && TheGame.instance != null) {
			akceText.text = TheGame.IntegerToString (TheGame.instance.akce);
		}
	}
	public void PlayFireSoundOfCurrentGun() {
		if(SceneLoader.instance) {
			for(int i=0;i<SceneLoader.instance.gunItems.Length;i++) {
				// Plays the fire sound of every gun item whose id matches the current model.
				if(gunModels[currentLookedGunIndex].name.Equals(SceneLoader.instance.gunItems[i].id) && SceneLoader.instance.gunItems[i].fireSound) {
					AudioSource.PlayClipAtPoint (SceneLoader.instance.gunItems[i].fireSound, Vector3.zero);
				}
			}
		}
	}
	public void UpdateScreen() {

		// Defaults shown when no gun item matches: price 5, clip size -1 and stat values of 1.
		priceOfTheCurrentGun = 5;
		isCurrentGunInUse = false;
		isCurrentGunPurchased = false;
		int selectedGunClipSize = -1;
		float selectedGunRange = 1;
		float selectedGunDamage = 1;
		float selectedGunNoise = 1;

		for(int i=0;i<gunModels.Length;i++) {
			if(gunModels [i]) {
				if(i == currentLookedGunIndex) {
					gunModels [i].SetActive (true);
				} else {
					gunModels [i].SetActive (false);
				}
			}
		}
		for(int i=0;i<gunModelsExclude.Length;i++) {
			if(gunModelsExclude [i]) {
				if(i == currentLookedGunIndex) {
					gunModelsExclude [i].SetActive (true);
				} else {
					gunModelsExclude [i].SetActive (false);
				}
			}
		}
		// The next button is disabled at the last index, and the previous button is disabled at
		// index 0.
		if (currentLookedGunIndex >= gunModels.Length - 1) {
			if (nextGunButton) {
				nextGunButton.interactable = false;
			}
		} else {
		
			if (nextGunButton) {
				nextGunButton.interactable = true;
			}
		}
		if (currentLookedGunIndex <= 0) {
			if (previousGunButton) {
				previousGunButton.interactable = false;
			}
		} else {

			if (previousGunButton) {
				previousGunButton.interactable = true;
			}
		}
		//get the price of the current gun
		if(SceneLoader.instance) {

			// The maxima are taken over all gun items, so each bar compares against the best gun.
			// For example, a range of 75 when the best range is 150 gives an x scale of 0.5.
			maxDamage = 1;
			maxRange = 1;

			for(int i=0;i<SceneLoader.instance.gunItems.Length;i++) {

				if(gunModels[currentLookedGunIndex].name.Equals(SceneLoader.instance.gunItems[i].id)) {

					priceOfTheCurrentGun = SceneLoader.instance.gunItems[i].akceToPurchase;
					selectedGunClipSize = SceneLoader.instance.gunItems[i].clipSize;
					selectedGunRange = SceneLoader.instance.gunItems[i].range;
					selectedGunDamage = SceneLoader.instance.gunItems[i].damage;
					selectedGunNoise = SceneLoader.instance.gunItems [i].soundRange;
				} 
				if(SceneLoader.instance.gunItems[i].soundRange > maxNoise) {
					maxNoise = SceneLoader.instance.gunItems[i].soundRange;
				}
				if(SceneLoader.instance.gunItems[i].range > maxRange) {
					maxRange = SceneLoader.instance.gunItems[i].range;
				}
				if(SceneLoader.instance.gunItems[i].damage > maxDamage) {
					maxDamage  = SceneLoader.instance.gunItems[i].damage;
				}
			}
		}
		if(clipSizeText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady()) {
			clipSizeText.text = LocalizationManager.instance.GetLocalizedValue("bullet_cap") + ": " + TheGame.IntegerToString(selectedGunClipSize);
		}
		if(gunNameText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady()) {
			// The name key is built from the index, for example gun_name_2, not from the item id.
			gunNameText.text = LocalizationManager.instance.GetLocalizedValue("gun_name_" + currentLookedGunIndex);
		}
		if(rangeBar) {

			Vector3 scale = rangeBar.rectTransform.localScale;

			scale.x = selectedGunRange / maxRange;

			rangeBar.rectTransform.localScale = scale;
		}
		if(damageBar) {
			
			Vector3 scale = damageBar.rectTransform.localScale;

			scale.x = selectedGunDamage / maxDamage;

			damageBar.rectTransform.localScale = scale;
		}
		if(noiseBar) {
			
			Vector3 scale = noiseBar.rectTransform.localScale;

			scale.x =  selectedGunNoise / maxNoise;

			noiseBar.rectTransform.localScale = scale;
		}
		if(TheGame.instance != null) {

			if(TheGame.instance.IsGunPurchased (gunModels [currentLookedGunIndex].name)) {
				isCurrentGunPurchased = true;
			}
			// Equals is called on lastUsedGunItemID, so it must not be null here.
			if(TheGame.instance.lastUsedGunItemID.Equals(gunModels [currentLookedGunIndex].name)) {
				isCurrentGunInUse = true;
			}
		}

		isCurrentGunAvailable = false;

		//calculate if the current gun is available for requesting 
		if(StartupManager.isFreeGame) {
			isCurrentGunAvailable = true;
		} else 
		if(currentLookedGunIndex < 3) {
			isCurrentGunAvailable = true;
		} else 

		if(TheGame.instance.IsGunPurchased(gunModels[currentLookedGunIndex - 1].name)) {
			
			isCurrentGunAvailable = true;
		}
		//if the price is less than 1 Akce, then it is free. So assume that it has been purchased
		if(priceOfTheCurrentGun < 1) {
			isCurrentGunPurchased = true;
		}

		if(gunPriceText) {

			if(isCurrentGunPurchased) {

				if(isCurrentGunInUse) {

					if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()) {
						gunPriceText.text = LocalizationManager.instance.GetLocalizedValue ("equipped");
					}
				} else {
				
					if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()) {
						gunPriceText.text = LocalizationManager.instance.GetLocalizedValue ("owned");
					}
				}
			} else {
				if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()) {

					if(! isCurrentGunAvailable) {
						gunPriceText.text = LocalizationManager.instance.GetLocalizedValue ("not_available_yet");
					} else {
						gunPriceText.text = TheGame.IntegerToString (priceOfTheCurrentGun) + " " + LocalizationManager.instance.GetLocalizedValue ("akce_plural");
					}
				}
			}
		}

		if(!isCurrentGunPurchased) {
			if(purchaseButton) {

				// The purchase button is hidden when the gun is unaffordable, even if it is
				// available.
				if(TheGame.instance != null && priceOfTheCurrentGun > TheGame.instance.akce) {
					purchaseButton.gameObject.SetActive (false);
				} else if(isCurrentGunAvailable) {

					purchaseButton.gameObject.SetActive (true);
				} else {
					purchaseButton.gameObject.SetActive (false);
				}
			}
			if(equipButton) {
				equipButton.gameObject.SetActive (false);
			}
		} else 
		if(isCurrentGunInUse) {
			if(purchaseButton) {
				purchaseButton.gameObject.SetActive (false);
			}
			if(equipButton) {
				equipButton.gameObject.SetActive (false);
			}
		} else {
			
			if(purchaseButton) {
				purchaseButton.gameObject.SetActive (false);
			}
			if(equipButton) {
				equipButton.gameObject.SetActive (true); 
			}
		}

		UpdateAkceText ();
	}

	public void GetToLoadingMode() {
		if(loadingWheel) {
			loadingWheel.SetActive (true);
		}
		if(exitButton) {
			exitButton.gameObject.SetActive (false);
		}
	}
	public void ExitButtonClicked() {

		// Shows the loading wheel and hides the exit button before the scene loads. Without a
		// SceneLoader, it falls back to loading the startup scene by path.
		GetToLoadingMode ();

		if(SceneLoader.instance) {

			SceneLoader.instance.LoadScene (SceneLoader.instance.lastSceneWhereEnteredInside);

		} else {

			Debug.Log ("No SceneLoader. Going to startup");
			SceneManager.LoadScene("Scenes/StartupScene");
		}

	}

}
