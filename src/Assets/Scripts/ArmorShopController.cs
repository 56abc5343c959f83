/*
 * Runs a shop screen for buying armor, bullet pouch and knife pouch upgrades with the persistent
 * currency held in TheGame.instance.akce. Category 0 is armor, 1 is bullet pouches and 2 is knife
 * pouches, and each category keeps its own browsing index. Every navigation handler changes an
 * index and then calls UpdateScreen. UpdateScreen shows the matching model, writes the localized
 * texts, enables or disables buttons and recomputes priceOfTheCurrentGun. PurchaseButtonClicked
 * relies on that price, so UpdateScreen must have run for the current selection before a purchase.
 * A purchase raises the owned level, subtracts the price, saves the game and redraws the screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ArmorShopController : MonoBehaviour
{
    /// <summary>
    /// Static handle to the live shop. Awake sets it and OnDestroy clears it, so it is null
    /// whenever no shop exists.
    /// </summary>
    public static ArmorShopController instance = null;
    public AudioSource moneyGivingAudio;
    public Button purchaseButton;
    public Text gunPriceText;
    public Text akceText;
    public Text armorNameText;
    public GameObject loadingWheel;
    public Button exitButton;

    public GameObject manikin;

    public GameObject[] gunModels;
    public GameObject bulletRoot;
    public GameObject[] bulletPouchModels;
    public GameObject knifeRoot;
    public GameObject[] knifePouchModels;

    public int currentLookedGunIndex;
    /// <summary>
    /// Price of the item currently on display, whatever the category. UpdateScreen recomputes it on
    /// every call and PurchaseButtonClicked charges it, so the two must agree on the current
    /// selection. The initializer value only applies until UpdateScreen first runs in Start.
    /// </summary>
    private int priceOfTheCurrentGun = 5;

    /// <summary>
    /// 0 means armor, 1 bullet pouches and 2 knife pouches. The category buttons keep it within
    /// 0..2.
    /// </summary>
    public int currentLookedCatIndex;
    public int currentLookedBulletPouchIndex;
    public int currentLookedKnifePouchIndex;

    public Button nextGunButton;
    public Button previousGunButton;
    public Button previousCatButton;
    public Button nextCatButton;
    public Text catNameText;
    public Text clipSizeText;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        // Entering the shop without an existing game state builds a new one and loads saved data
        // into it. A failed load is only logged and the shop still opens with whatever the new
        // instance holds.
        if (TheGame.instance == null)
        {
            Debug.Log("Creating new TheGame Instance");

            TheGame.instance = new TheGame();
            if (TheGame.instance.LoadTheGame())
            {
                Debug.Log("Loaded The Game");
            }
            else
            {
                Debug.Log("Load Failed");
            }

        }

        // The balance and the screen are drawn before the loading wheel is hidden, so the first
        // visible frame already shows the correct item.
        UpdateAkceText();
        UpdateScreen();

        if (loadingWheel)
        {
            loadingWheel.SetActive(false);
        }
    }


    /// <summary>
    /// Owned levels are 1-based while indices are 0-based, so the item at index i is level i+1. A
    /// purchase needs a higher level than the one owned and enough akce. The rule that only the
    /// next level can be bought outside a free game is not checked here; UpdateScreen enforces it
    /// by hiding the purchase button.
    /// </summary>
    public void PurchaseButtonClicked()
    {
        if (currentLookedCatIndex == 0)//armor
        {
            // Example: with armorLevel 1, index 1 (level 2) passes because 1 < 2, while index 0
            // (level 1) is rejected because 1 < 1 is false.
            if (TheGame.instance != null && TheGame.instance.armorLevel < currentLookedGunIndex + 1)
            {
                if (priceOfTheCurrentGun <= TheGame.instance.akce)
                {
                    TheGame.instance.armorLevel = currentLookedGunIndex + 1;
                    TheGame.instance.akce -= priceOfTheCurrentGun;
                    // The game is saved right after the level and balance change, so the purchase
                    // persists even if the scene is left at once.
                    TheGame.instance.SaveTheGame(true);

                    if (moneyGivingAudio)
                    {
                        moneyGivingAudio.Play();
                    }

                    // Redrawing hides the purchase button for the now-owned level, marks it
                    // "equipped" and refreshes the balance text.
                    UpdateScreen();
                }
            }
        }
        else if (currentLookedCatIndex == 1)//bul pouch
        {
            if (TheGame.instance != null && TheGame.instance.bulletPouchLevel < currentLookedBulletPouchIndex + 1)
            {
                if (priceOfTheCurrentGun <= TheGame.instance.akce)
                {
                    TheGame.instance.bulletPouchLevel = currentLookedBulletPouchIndex + 1;
                    TheGame.instance.akce -= priceOfTheCurrentGun;
                    TheGame.instance.SaveTheGame(true);

                    if (moneyGivingAudio)
                    {
                        moneyGivingAudio.Play();
                    }

                    UpdateScreen();
                }
            }
        }
        else if (currentLookedCatIndex == 2)//knife pouch
        {
            if (TheGame.instance != null && TheGame.instance.knifePouchLevel < currentLookedKnifePouchIndex + 1)
            {
                if (priceOfTheCurrentGun <= TheGame.instance.akce)
                {
                    TheGame.instance.knifePouchLevel = currentLookedKnifePouchIndex + 1;
                    TheGame.instance.akce -= priceOfTheCurrentGun;
                    TheGame.instance.SaveTheGame(true);

                    if (moneyGivingAudio)
                    {
                        moneyGivingAudio.Play();
                    }

                    UpdateScreen();
                }
            }
        }

    }

    /// <summary>
    /// The index is not clamped here. It stays within the model array only because UpdateScreen
    /// turns off the next and previous buttons at the ends of the array.
    /// </summary>
    public void NextGunButtonClicked()
    {
        if (currentLookedCatIndex == 0)//armor
        {
            currentLookedGunIndex++;
            UpdateScreen();
        }
        else if (currentLookedCatIndex == 1)//bul pouch
        {
            currentLookedBulletPouchIndex++;
            UpdateScreen();
        }
        else if (currentLookedCatIndex == 2)//knife pouch
        {
            currentLookedKnifePouchIndex++;
            UpdateScreen();
        }
    }

    public void PreviousGunButtonClicked()
    {
        if (currentLookedCatIndex == 0)//armor
        {
            currentLookedGunIndex--;
            UpdateScreen();
        }
        else if (currentLookedCatIndex == 1)//bul pouch
        {
            currentLookedBulletPouchIndex--;
            UpdateScreen();
        }
        else if (currentLookedCatIndex == 2)//knife pouch
        {
            currentLookedKnifePouchIndex--;
            UpdateScreen();
        }
    }

    public void UpdateAkceText()
    {
        if (akceText && TheGame.instance != null)
        {
            akceText.text = TheGame.IntegerToString(TheGame.instance.akce);
        }
    }

    /// <summary>
    /// Searches SceneLoader's gun item list for an entry whose id equals the GameObject name of the
    /// current model in gunModels, and plays that entry's fire sound at the world origin. The loop
    /// does not stop at the first match, so every matching entry with a sound plays.
    /// </summary>
    public void PlayFireSoundOfCurrentGun()
    {
        if (SceneLoader.instance)
        {
            for (int i = 0; i < SceneLoader.instance.gunItems.Length; i++)
            {
                if (gunModels[currentLookedGunIndex].name.Equals(SceneLoader.instance.gunItems[i].id))
                {
                    if (SceneLoader.instance.gunItems[i].fireSound)
                    {
                        AudioSource.PlayClipAtPoint(SceneLoader.instance.gunItems[i].fireSound, Vector3.zero);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Redraws the whole shop for the current category. Three independent blocks test for
    /// categories 0, 1 and 2. The block for the active category draws it, and the else branch of
    /// each other block hides that category's root object. The category name and the balance text
    /// are refreshed at the end.
    /// </summary>
    public void UpdateScreen()
    {
        // Only the armor category turns off the previous-category button, because 0 is the lowest
        // category.
        if (currentLookedCatIndex == 0)//armor
        {
            if (previousCatButton)
            {
                previousCatButton.interactable = false;
            }

            if (manikin)
            {
                manikin.SetActive(true);
            }

            priceOfTheCurrentGun = 5;
            // The price grows geometrically with the index and is truncated to int. For example,
            // with a base cost of 10 and a power base of 1.5, index 2 gives (int)(10 * 2.25) = 22.
            priceOfTheCurrentGun = (int)(StartupManager.armorBaseCost * Mathf.Pow(StartupManager.armorCostIncreasePowerBase, currentLookedGunIndex));

            // Protection is cumulative per level. For example, with 0.05 per level, index 2 (level
            // 3) gives (int)(3 * 0.05 * 100) = 15%.
            int protectionInPercent = (int)((currentLookedGunIndex + 1) * StartupManager.protectionPerArmorLevel * 100);

            if (gunPriceText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                // With armorLevel 2, index 0 (level 1) shows "not_needed". Index 1 first gets a
                // price, which the "equipped" block further down replaces. Index 2 shows its
                // price. Index 3 shows "not_available_yet" because 2 < 3. So outside a free game
                // only the next level up is offered.
                if (TheGame.instance != null && TheGame.instance.armorLevel > currentLookedGunIndex + 1)
                {
                    gunPriceText.text = LocalizationManager.instance.GetLocalizedValue("not_needed");
                }
                else if (!StartupManager.isFreeGame && TheGame.instance != null && TheGame.instance.armorLevel < currentLookedGunIndex)
                {
                    gunPriceText.text = LocalizationManager.instance.GetLocalizedValue("not_available_yet");
                }
                else
                {
                    gunPriceText.text = TheGame.IntegerToString(priceOfTheCurrentGun) + " " + LocalizationManager.instance.GetLocalizedValue("akce_plural");
                }
            }

            if (clipSizeText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                clipSizeText.text = LocalizationManager.instance.GetLocalizedValue("protection_prefix") + " " + "+" + TheGame.IntegerToString(protectionInPercent) + "% " + LocalizationManager.instance.GetLocalizedValue("protection_provided");
            }

            if (armorNameText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                // The localization key uses the 0-based index, so the first armor reads
                // "armor_name_0".
                armorNameText.text = LocalizationManager.instance.GetLocalizedValue("armor_name_" + currentLookedGunIndex);
            }

            // Only the model at the current index stays active. Null entries in the array are
            // skipped.
            for (int i = 0; i < gunModels.Length; i++)
            {
                if (gunModels[i])
                {
                    if (i == currentLookedGunIndex)
                    {
                        gunModels[i].SetActive(true);
                    }
                    else
                    {
                        gunModels[i].SetActive(false);
                    }
                }
            }

            // For an empty array the bound is -1, so the next button is disabled for any index of
            // 0 or more.
            if (currentLookedGunIndex >= gunModels.Length - 1)
            {
                if (nextGunButton)
                {
                    nextGunButton.interactable = false;
                }
            }
            else
            {
                if (nextGunButton)
                {
                    nextGunButton.interactable = true;
                }
            }

            if (currentLookedGunIndex <= 0)
            {
                if (previousGunButton)
                {
                    previousGunButton.interactable = false;
                }
            }
            else
            {
                if (previousGunButton)
                {
                    previousGunButton.interactable = true;
                }
            }

            // The button starts visible and each failing rule hides it: the level is already
            // owned, the price exceeds the balance, or (outside a free game) the level is more
            // than one step above the owned level. If TheGame.instance is null, none of these
            // rules apply and the button stays visible.
            if (purchaseButton)
            {
                purchaseButton.gameObject.SetActive(true);

                if (TheGame.instance != null)
                {
                    if (TheGame.instance.armorLevel >= currentLookedGunIndex + 1)
                    {
                        purchaseButton.gameObject.SetActive(false);
                    }

                    if (priceOfTheCurrentGun > TheGame.instance.akce)
                    {
                        purchaseButton.gameObject.SetActive(false);
                    }

                    if (!StartupManager.isFreeGame && TheGame.instance.armorLevel < currentLookedGunIndex)
                    {
                        purchaseButton.gameObject.SetActive(false);
                    }

                }
            }

            // This runs after the price text is set and overrides it for the level the player
            // currently owns.
            if (gunPriceText && TheGame.instance != null && TheGame.instance.armorLevel == currentLookedGunIndex + 1 && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                gunPriceText.text = LocalizationManager.instance.GetLocalizedValue("equipped");
            }
        }
        else
        {
            // Leaving armor hides the mannequin and re-enables the previous-category button, since
            // categories 1 and 2 have a category below them.
            if (manikin)
            {
                manikin.SetActive(false);
            }
            
            if (previousCatButton)
            {
                previousCatButton.interactable = true;
            }
        }

        if (currentLookedCatIndex == 1)//bullet
        {
            if (bulletRoot)
            {
                bulletRoot.SetActive(true);
            }

            priceOfTheCurrentGun = 5;
            priceOfTheCurrentGun = (int)(StartupManager.bulletPouchBaseCost * Mathf.Pow(StartupManager.bulletPouchCostIncreasePowerBase, currentLookedBulletPouchIndex));

            // Extra bullets granted up to and including this pouch level. For example, index 1
            // with 6 per level gives 12.
            int bulletInc = (currentLookedBulletPouchIndex + 1) * StartupManager.bulletIncreasePerPouchLevel;

            if (gunPriceText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                if (TheGame.instance != null && TheGame.instance.bulletPouchLevel > currentLookedBulletPouchIndex + 1)
                {
                    gunPriceText.text = LocalizationManager.instance.GetLocalizedValue("not_needed");
                }
                else if (!StartupManager.isFreeGame && TheGame.instance != null && TheGame.instance.bulletPouchLevel < currentLookedBulletPouchIndex)
                {
                    gunPriceText.text = LocalizationManager.instance.GetLocalizedValue("not_available_yet");
                }
                else
                {
                    gunPriceText.text = TheGame.IntegerToString(priceOfTheCurrentGun) + " " + LocalizationManager.instance.GetLocalizedValue("akce_plural");
                }
            }

            if (clipSizeText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                // Capacity is 12 plus the pouch bonus, multiplied on PC. For example, a bonus of
                // 12 gives 24, and a PC multiplier of 2 makes it 48.
                int totalMags = 12 + bulletInc;

                if (StartupManager.isPC)
                {
                    totalMags *= StartupManager.pcAmmoMultiplier;
                }

                // Turkish puts the count and noun before the "allows you to carry" phrase. Other
                // languages put that phrase first.
                if (StartupManager.gameLanguage == SystemLanguage.Turkish)
                {
                    clipSizeText.text = TheGame.IntegerToString(totalMags) + " " + LocalizationManager.instance.GetLocalizedValue("bullet_plural") + " " + LocalizationManager.instance.GetLocalizedValue("allows_you_carry") + ".";
                }
                else
                {
                    clipSizeText.text = LocalizationManager.instance.GetLocalizedValue("allows_you_carry") + " " + TheGame.IntegerToString(totalMags) + " " + LocalizationManager.instance.GetLocalizedValue("bullet_plural") + ".";
                }
            }

            if (armorNameText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                armorNameText.text = LocalizationManager.instance.GetLocalizedValue("bulletpouch_name_" + currentLookedBulletPouchIndex);
            }

            for (int i = 0; i < bulletPouchModels.Length; i++)
            {
                if (bulletPouchModels[i])
                {
                    if (i == currentLookedBulletPouchIndex)
                    {
                        bulletPouchModels[i].SetActive(true);
                    }
                    else
                    {
                        bulletPouchModels[i].SetActive(false);
                    }
                }
            }

            if (currentLookedBulletPouchIndex >= bulletPouchModels.Length - 1)
            {
                if (nextGunButton)
                {
                    nextGunButton.interactable = false;
                }
            }
            else
            {
                if (nextGunButton)
                {
                    nextGunButton.interactable = true;
                }
            }

            if (currentLookedBulletPouchIndex <= 0)
            {
                if (previousGunButton)
                {
                    previousGunButton.interactable = false;
                }
            }
            else
            {
                if (previousGunButton)
                {
                    previousGunButton.interactable = true;
                }
            }

            if (purchaseButton)
            {
                purchaseButton.gameObject.SetActive(true);

                if (TheGame.instance != null)
                {
                    if (TheGame.instance.bulletPouchLevel >= currentLookedBulletPouchIndex + 1)
                    {
                        purchaseButton.gameObject.SetActive(false);
                    }

                    if (priceOfTheCurrentGun > TheGame.instance.akce)
                    {
                        purchaseButton.gameObject.SetActive(false);
                    }

                    if (!StartupManager.isFreeGame && TheGame.instance.bulletPouchLevel < currentLookedBulletPouchIndex)
                    {
                        purchaseButton.gameObject.SetActive(false);
                    }

                }
            }

            if (gunPriceText && TheGame.instance != null && TheGame.instance.bulletPouchLevel == currentLookedBulletPouchIndex + 1 && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                gunPriceText.text = LocalizationManager.instance.GetLocalizedValue("equipped");
            }

        }
        else
        {
            // Hides the bullet pouch models whenever another category is active.
            if (bulletRoot)
            {
                bulletRoot.SetActive(false);
            }
        }

        // Knife pouches are the last category, so the next-category button is turned off.
        if (currentLookedCatIndex == 2)//knife
        {
            if (nextCatButton)
            {
                nextCatButton.interactable = false;
            }

            if (knifeRoot)
            {
                knifeRoot.SetActive(true);
            }

            priceOfTheCurrentGun = 5;
            priceOfTheCurrentGun = (int)(StartupManager.knifePouchBaseCost * Mathf.Pow(StartupManager.knifePouchCostIncreasePowerBase, currentLookedKnifePouchIndex));

            // The variable name is shared with the bullet block, but here it holds the extra
            // knives for this pouch level.
            int bulletInc = (currentLookedKnifePouchIndex + 1) * StartupManager.knifeIncreasePerPouchLevel;

            if (gunPriceText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                if (TheGame.instance != null && TheGame.instance.knifePouchLevel > currentLookedKnifePouchIndex + 1)
                {
                    gunPriceText.text = LocalizationManager.instance.GetLocalizedValue("not_needed");
                }
                else if (!StartupManager.isFreeGame && TheGame.instance != null && TheGame.instance.knifePouchLevel < currentLookedKnifePouchIndex)
                {
                    gunPriceText.text = LocalizationManager.instance.GetLocalizedValue("not_available_yet");
                }
                else
                {
                    gunPriceText.text = TheGame.IntegerToString(priceOfTheCurrentGun) + " " + LocalizationManager.instance.GetLocalizedValue("akce_plural");
                }
            }

            if (clipSizeText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                if (StartupManager.gameLanguage == SystemLanguage.Turkish)
                {
                    // Capacity is 3 knives plus the bonus. For example, index 0 with 2 per level
                    // reads 3 + 2 = 5.
                    clipSizeText.text = TheGame.IntegerToString((3 + bulletInc)) + " " + LocalizationManager.instance.GetLocalizedValue("knife_plural") + " " + LocalizationManager.instance.GetLocalizedValue("allows_you_carry") + ".";
                }
                else
                {
                    clipSizeText.text = LocalizationManager.instance.GetLocalizedValue("allows_you_carry") + " " + TheGame.IntegerToString((3 + bulletInc)) + " " + LocalizationManager.instance.GetLocalizedValue("knife_plural") + ".";
                }
            }

            if (armorNameText && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                armorNameText.text = LocalizationManager.instance.GetLocalizedValue("knifepouch_name_" + currentLookedKnifePouchIndex);
            }

            for (int i = 0; i < knifePouchModels.Length; i++)
            {
                if (knifePouchModels[i])
                {
                    if (i == currentLookedKnifePouchIndex)
                    {
                        knifePouchModels[i].SetActive(true);
                    }
                    else
                    {
                        knifePouchModels[i].SetActive(false);
                    }
                }
            }

            if (currentLookedKnifePouchIndex >= knifePouchModels.Length - 1)
            {
                if (nextGunButton)
                {
                    nextGunButton.interactable = false;
                }
            }
            else
            {
                if (nextGunButton)
                {
                    nextGunButton.interactable = true;
                }
            }

            if (currentLookedKnifePouchIndex <= 0)
            {
                if (previousGunButton)
                {
                    previousGunButton.interactable = false;
                }
            }
            else
            {
                if (previousGunButton)
                {
                    previousGunButton.interactable = true;
                }
            }

            if (purchaseButton)
            {
                purchaseButton.gameObject.SetActive(true);

                if (TheGame.instance != null)
                {
                    if (TheGame.instance.knifePouchLevel >= currentLookedKnifePouchIndex + 1)
                    {
                        purchaseButton.gameObject.SetActive(false);
                    }

                    if (priceOfTheCurrentGun > TheGame.instance.akce)
                    {
                        purchaseButton.gameObject.SetActive(false);
                    }

                    if (!StartupManager.isFreeGame && TheGame.instance.knifePouchLevel < currentLookedKnifePouchIndex)
                    {
                        purchaseButton.gameObject.SetActive(false);
                    }

                }
            }

            if (gunPriceText && TheGame.instance != null && TheGame.instance.knifePouchLevel == currentLookedKnifePouchIndex + 1 && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                gunPriceText.text = LocalizationManager.instance.GetLocalizedValue("equipped");
            }

        }
        else
        {
            // Any category below 2 has a next category, so the button is re-enabled and the knife
            // models are hidden.
            if (nextCatButton)
            {
                nextCatButton.interactable = true;
            }

            if (knifeRoot)
            {
                knifeRoot.SetActive(false);
            }
        }

        // The category title is written only once localization is ready. Until then the label
        // keeps its previous text.
        if (LocalizationManager.instance && LocalizationManager.instance.GetIsReady() && catNameText)
        {
            if (currentLookedCatIndex == 0)
            {
                catNameText.text = LocalizationManager.instance.GetLocalizedValue("cat_armors");
            }
            else if (currentLookedCatIndex == 1)
            {
                catNameText.text = LocalizationManager.instance.GetLocalizedValue("cat_bullet_pouches");
            }
            else if (currentLookedCatIndex == 2)
            {
                catNameText.text = LocalizationManager.instance.GetLocalizedValue("cat_knife_pouches");
            }
        }

        // The balance text is refreshed after every redraw, so a purchase's deduction appears at
        // once.
        UpdateAkceText();
    }


    /// <summary>
    /// Shows the loading wheel and hides the exit button so the exit cannot be pressed again while
    /// a scene is loading.
    /// </summary>
    public void GetToLoadingMode()
    {
        if (loadingWheel)
        {
            loadingWheel.SetActive(true);
        }

        if (exitButton)
        {
            exitButton.gameObject.SetActive(false);
        }
    }

    public void ExitButtonClicked()
    {
        GetToLoadingMode();
        if (SceneLoader.instance)
        {
            // Returns to the scene stored as lastSceneWhereEnteredInside. Without a SceneLoader,
            // the fallback loads the startup scene by path.
            SceneLoader.instance.LoadScene(SceneLoader.instance.lastSceneWhereEnteredInside);
        }
        else
        {
            Debug.Log("No SceneLoader. Going to startup");
            SceneManager.LoadScene("Scenes/StartupScene");
        }
    }

    /// <summary>
    /// Both category handlers clamp to 0..2 and always redraw, even when the index did not change.
    /// </summary>
    public void PreviousCatButtonClicked()
    {
        if (currentLookedCatIndex > 0)
        {
            currentLookedCatIndex--;
        }

        UpdateScreen();
    }

    public void NextCatButtonClicked()
    {
        if (currentLookedCatIndex < 2)
        {
            currentLookedCatIndex++;
        }

        UpdateScreen();
    }
}
