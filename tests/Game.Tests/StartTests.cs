using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartUpLoadsTheSaveAndLocalizationThenTheMainMenu()
	{
		string data = Fresh.Start ();
		Assert.Equal ("Scenes/MainMenuScene", EngineHost.sceneName);
		Assert.True (StartupManager.isFirstOpening);
		Assert.NotNull (StartupManager.iapManager);
		Device.Command ("click SettingsButtonClicked");
		Device.Command ("click showFPSToggle");
		Assert.Contains ("settingDescText: Shows the frame rate", Device.Command ("screen"));

		TheGame.instance.preferredLanguage = SystemLanguage.Turkish;
		TheGame.instance.SaveTheGame (false);
		Fresh.Start (data);
		Assert.False (StartupManager.isFirstOpening);
		Device.Command ("click SettingsButtonClicked");
		Device.Command ("click showFPSToggle");
		Assert.Contains ("settingDescText: Ekranda kare hızını", Device.Command ("screen"));

		// A StartupScene without its localization manager still goes on to the menu.
		Fresh.Setup (data);
		EngineHost.LoadScene ("Scenes/StartupScene");
		Object.Destroy (LocalizationManager.instance.gameObject);
		LocalizationManager.instance = null;
		EngineHost.Run (1);
		Assert.Equal ("Scenes/MainMenuScene", EngineHost.sceneName);
	}

	[Fact]
	public void AFirstOpeningIsInTheMachinesLanguage()
	{
		CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo ("tr-TR");
		try {
			Fresh.Start ();
			Device.Command ("click SettingsButtonClicked");
			Device.Command ("click showFPSToggle");
			Assert.Contains ("settingDescText: Ekranda kare hızını", Device.Command ("screen"));
		} finally {
			CultureInfo.DefaultThreadCurrentUICulture = null;
		}
	}

	[Fact]
	public void ALanguageButtonSavesTheChoiceAndReloadsTheMenuInIt()
	{
		string data = Fresh.Start ();
		Device.Command ("click LanguageButtonClicked");
		Device.Command ("click TurkishButtonClicked");
		EngineHost.Run (1f);
		Assert.Equal ("Scenes/MainMenuScene", EngineHost.sceneName);
		Device.Command ("click SettingsButtonClicked");
		Device.Command ("click cameraAutoRotateToggle");
		Assert.Contains ("settingDescText: Hareket ederken", Device.Command ("screen"));

		Device.Command ("click BackFromSettingsButtonClicked");
		Device.Command ("click LanguageButtonClicked");
		Device.Command ("click KoreanButtonClicked");
		EngineHost.Run (1f);
		Fresh.Start (data);
		Assert.Equal (SystemLanguage.Korean, StartupManager.gameLanguage);
		Device.Command ("click SettingsButtonClicked");
		Device.Command ("click cameraAutoRotateToggle");
		Assert.Contains ("settingDescText: The camera", Device.Command ("screen"));
	}

	[Fact]
	public void SettingsAreSavedAndShownAgainOnTheNextStart()
	{
		string data = Fresh.Start ();
		foreach (string c in new[] { "SettingsButtonClicked", "musicVolumeSlider 4", "cameraSpeedSlider 2", "cameraAutoRotateToggle", "runWalkToggleToggle",
			"pcModeFiringToggle", "showFPSToggle", "minEnemiesSlider 9", "maxEnemiesSlider 5", "QualityFastButtonClicked", "BackFromSettingsButtonClicked" }) {
			Device.Command ("click " + c);
		}
		Fresh.Start (data);
		Device.Command ("click SettingsButtonClicked");
		string screen = Device.Command ("screen");
		Assert.Contains ("musicVolumeSlider (4), cameraSpeedSlider (2), minEnemiesSlider (5), maxEnemiesSlider (5), cameraAutoRotateToggle (off), pcModeFiringToggle (on), showFPSToggle (on), runWalkToggleToggle (on)", screen);
		Assert.Contains ("QualityFastButton (disabled)", screen);
		Assert.Equal (0.4f, TheGame.instance.musicVolume);
		Assert.True (StartupManager.pcModeFiring);
	}

	[Fact]
	public void ResetStartsANewGameAndCancelKeepsTheSave()
	{
		string data = Fresh.Start ();
		TheGame.instance.akce = 500;
		TheGame.instance.SaveTheGame (false);
		Device.Command ("click SettingsButtonClicked");
		Device.Command ("click ResetButtonClicked");
		Device.Command ("click ResetCancelButtonClicked");
		Assert.True (File.Exists (Path.Combine (data, TheGame.saveFileName)));
		Assert.Equal (500, TheGame.instance.akce);

		Device.Command ("click ResetButtonClicked");
		Device.Command ("click ResetSureButtonClicked");
		EngineHost.Run (1f);
		Assert.Equal ("Scenes/MainMenuScene", EngineHost.sceneName);
		Assert.Equal (0, TheGame.instance.akce);
		Assert.True (SceneLoader.instance);
		Fresh.Start (data);
		Assert.Equal (0, TheGame.instance.akce);
	}

	[Fact]
	public void ExitEndsPlayOnlyWhenSure()
	{
		Fresh.Start ();
		Device.Command ("click ExitButtonClicked");
		Assert.Contains ("SureExitButton, BackFromExitButton", Device.Command ("screen"));
		Device.Command ("click BackFromExitButtonClicked");
		Assert.False (Device.HasQuit);
		Assert.Contains ("StartButton", Device.Command ("screen"));
		Device.Command ("click ExitButtonClicked");
		Device.Command ("click SureExitButtonClicked");
		Assert.True (Device.HasQuit);
	}

	[Fact]
	public void OnlyAWidgetOnTheScreenCanBePressed()
	{
		Fresh.Start ();
		Assert.StartsWith ("nothing to press", Device.Command ("click ProductHasReceipt zaptiye_iap_full"));
		Assert.StartsWith ("nothing to press", Device.Command ("click zaptiye_iap_full"));
		Assert.False (TheGame.instance.isFullVersionPurchased);
		Device.Command ("click PurchasesButton");
		Device.Command ("click zaptiye_iap_full");
		Assert.Contains ("productDescText: zaptiye_iap_full", Device.Command ("screen"));
	}
}
