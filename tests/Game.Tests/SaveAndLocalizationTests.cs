using UnityEngine;
using Xunit;

public class SaveAndLocalizationTests
{
	[Fact]
	public void TheGameSavesAndLoadsThroughItsFile()
	{
		Fresh.Setup ();
		Assert.False (new TheGame ().LoadTheGame ());

		TheGame saved = new TheGame ();
		saved.akce = 1234;
		saved.preferredLanguage = SystemLanguage.Turkish;
		saved.chapterGangsCleared [2] = 5;
		saved.addToCompletedScenes ("Scenes/TutorialScene");
		saved.addToPurchasedGuns ("Tufek");
		saved.SaveTheGame (false);

		TheGame loaded = new TheGame ();
		Assert.True (loaded.LoadTheGame ());
		Assert.Equal (1234, loaded.akce);
		Assert.Equal (SystemLanguage.Turkish, loaded.preferredLanguage);
		Assert.Equal (5, loaded.chapterGangsCleared [2]);
		Assert.True (loaded.IsSceneCompleted ("Scenes/TutorialScene"));
		Assert.True (loaded.IsGunPurchased ("Tufek"));

		loaded.ResetTheGame ();
		Assert.Equal (0, loaded.akce);
		Assert.Equal (1f, loaded.lastHealthRatio);
		Assert.False (new TheGame ().LoadTheGame ());
	}

	[Fact]
	public void LocalizationManagerGivesTheGameLanguagesValueOrTheKey()
	{
		Fresh.Setup ();
		LocalizationManager loc = new GameObject ("LocalizationManager").AddComponent<LocalizationManager> ();
		Assert.Same (loc, LocalizationManager.instance);

		StartupManager.gameLanguage = SystemLanguage.English;
		loc.LoadLocalizedText ("localizedText_all.json");
		Assert.True (loc.GetIsReady ());
		Assert.Equal ("Purchased", loc.GetLocalizedValue ("purchased"));

		StartupManager.gameLanguage = SystemLanguage.Turkish;
		loc.LoadLocalizedText ("localizedText_all.json");
		Assert.Equal ("Satın alındı", loc.GetLocalizedValue ("purchased"));
		Assert.Equal ("no_such_key", loc.GetLocalizedValue ("no_such_key"));

		StartupManager.gameLanguage = SystemLanguage.Korean;
		loc.LoadLocalizedText ("localizedText_all.json");
		Assert.Equal ("Purchased", loc.GetLocalizedValue ("purchased"));
	}
}
