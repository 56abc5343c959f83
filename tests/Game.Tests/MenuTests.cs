using System;
using System.IO;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;
using static Fresh;

public class MenuTests
{
	static readonly string[] products = { "zaptiye_iap_full", "zaptiye_iap_autoaim", "zaptiye_iap_exper1", "zaptiye_iap_exper2", "zaptiye_iap_akce1", "zaptiye_iap_akce2" };

	// Clicks a button that loads a scene: returns the scene asked for, then comes back to the menu as a level's exit does.
	static string Enter(string click)
	{
		Click (click);
		string scene = EngineHost.sceneName;
		SceneLoader.instance.LoadScene ("Scenes/MainMenuScene");
		EngineHost.Run (0.5f);
		return scene;
	}

	static void Complete(params string[] scenes)
	{
		foreach (string s in scenes) {
			TheGame.instance.addToCompletedScenes (s);
		}
	}

	[Fact]
	public void StoryGoesToTheTutorialThenTheFarmThenTheStoryPanel()
	{
		string data = Fresh.Start ();
		string[] toSingleMode = { "OnlineButtonClicked", "QuickMatchBackButtonClicked", "OfflineGoButtonClicked" };
		Assert.Equal ("Scenes/TutorialScene", Enter ("StartButtonClicked"));
		Click (toSingleMode);
		Assert.Equal ("Scenes/TutorialScene", Enter ("TutorialGoButtonClicked"));
		Click (toSingleMode);
		Assert.Equal ("Scenes/TownScene", Enter ("HuntButtonClicked"));
		Click (toSingleMode);
		Assert.Equal ("Scenes/CiftlikScene", Enter ("StoryButtonClicked"));
		Complete ("Scenes/TutorialScene");
		Assert.Equal ("Scenes/CiftlikScene", Enter ("StartButtonClicked"));
		Assert.Equal (0, SceneLoader.instance.lastEnteredChapter);

		Complete ("Scenes/CiftlikScene");
		TheGame.instance.SaveTheGame (false);
		Fresh.Start (data);
		Click ("StartButtonClicked");
		Assert.EndsWith ("buttons: StoryContinueButton, StoryChaptersButton, StoryMainPanelBackButton\n", Screen ());
		Click ("StoryMainPanelBackButtonClicked", "OnlineButtonClicked", "QuickMatchBackButtonClicked", "BackFromModeSelectionButtonClicked");
		Assert.Contains ("StartButton", Screen ());
		Click (toSingleMode);
		Assert.Contains ("StoryButton, TutorialGoButton, HuntButton, SingleModeSelectionBackButton", Screen ());
		Click ("SingleModeSelectionBackButtonClicked");
		Click (toSingleMode);
		Click ("StoryButtonClicked");
		Assert.DoesNotContain ("HuntButton", Screen ());
		Assert.Contains ("StoryContinueButton", Screen ());
		Assert.Equal ("Scenes/RamiFindScene", Enter ("StoryContinueButtonClicked"));
		Assert.Equal (1, SceneLoader.instance.lastEnteredChapter);
	}

	[Fact]
	public void ChaptersAndMissionsAreShownLocalizedAndEnteredWhenUnlocked()
	{
		string data = Fresh.Start ();
		Complete ("Scenes/TutorialScene", "Scenes/CiftlikScene");
		TheGame.instance.SaveTheGame (false);
		Fresh.Start (data);
		Click ("StartButtonClicked", "StoryChaptersButtonClicked");
		string s = Screen ();
		Assert.Contains ("chapterNameText: Rami\n", s);
		Assert.Contains ("missionNameText: Find the Informant\n", s);
		Assert.DoesNotContain ("missionDescText", s);
		Assert.Contains ("EnterChapterButton, PreviousMissionButton (disabled), NextMissionButton, EnterMissionButton (disabled)", s);
		Click ("NextChapterButtonClicked");
		Assert.Contains ("NextChapterButton (disabled), EnterChapterButton (disabled)", Screen ());
		Click ("PreviousChapterButtonClicked", "PreviousChapterButtonClicked");
		s = Screen ();
		Assert.Contains ("chapterNameText: The Farm\nchapterDescText: A quiet farm", s);
		Assert.Contains ("PreviousChapterButton (disabled), NextChapterButton, EnterChapterButton, ChaptersBackButton\n", s);
		Assert.Equal ("Scenes/CiftlikScene", Enter ("EnterChapterButtonClicked"));

		Complete ("Scenes/RamiFindScene", "Scenes/RamiThrowScene");
		TheGame.instance.chapterGangsCleared [1] = 1;
		TheGame.instance.SaveTheGame (false);
		Fresh.Start (data);
		Click ("StartButtonClicked", "StoryChaptersButtonClicked");
		s = Screen ();
		Assert.Contains ("chapterNameText: Rami\n", s);
		Assert.Contains ("missionNameText: Knife Throwing Lesson\nmissionDescText: The old sergeant", s);
		Assert.Contains ("EnterChapterButton, PreviousMissionButton, NextMissionButton, EnterMissionButton,", s);
		Click ("NextMissionButtonClicked");
		Assert.Contains ("NextMissionButton (disabled), EnterMissionButton (disabled)", Screen ());
		Click ("PreviousMissionButtonClicked");
		Click ("EnterMissionButtonClicked");
		Assert.Equal ("Scenes/RamiThrowScene", EngineHost.sceneName);
		Assert.Equal (100, TPSGameController.instance.akceToEarnOnCompletion);
		Assert.Equal (4, TPSGameController.instance.experToEarnOnCompletion);
		SceneLoader.instance.LoadScene ("Scenes/MainMenuScene");
		EngineHost.Run (0.5f);
		Click ("StartButtonClicked", "StoryChaptersButtonClicked");
		Assert.Equal ("Scenes/RamiMainScene", Enter ("EnterChapterButtonClicked"));
	}

	[Fact]
	public void PurchasesShowTheProductsAndAnUnpaidPurchaseGrantsNothing()
	{
		UnityPurchasing.ClearOwned ();
		Fresh.Start ();
		Click ("PurchasesButtonClicked", "ProductButtonClicked zaptiye_iap_akce1");
		string s = Screen ();
		Assert.Contains ("akceText: 0\nexperText: 0\n", s);
		Assert.Contains ("BuyButtonIAP, RestorePurchases", s);
		Assert.Equal (0.5f, Device.Find ("zaptiye_iap_akce1").GetComponent<Button> ().colors.normalColor.a);

		Assert.Contains ("OnPurchaseFailed", Written ("BuyButtonIAPClicked"));
		Assert.DoesNotContain ("BuyButtonIAP", Screen ());
		Assert.Equal (0, TheGame.instance.akce);
		Assert.False (TheGame.instance.akce1purchased);

		int saves = StartupManager.savesDoneToDisk;
		Click ("BackFromPurchasesButtonClicked");
		Assert.Equal (saves + 1, StartupManager.savesDoneToDisk);
		Assert.Contains ("StartButton", Screen ());
	}

	[Fact]
	public void UserButtonSignsInAndShowsTheNameAndSignOutSignsOut()
	{
		Fresh.Setup ();
		LocalUser user = (LocalUser)Social.localUser;
		user.canSignIn = false;
		Device.Start ();
		Assert.DoesNotContain ("userButtonText", Screen ());
		Assert.False (GPGController.instance.isUserAuthenticatedByGPG);

		user.canSignIn = true;
		Click ("UserButtonClicked");
		Assert.Contains ("userButtonText: " + user.userName + "\n", Screen ());
		Assert.True (GPGController.instance.isUserAuthenticatedByGPG);
		Click ("SignOutButtonClicked");
		Assert.False (GPGController.instance.isUserAuthenticatedByGPG);
		Click ("OnlineButtonClicked");
		Assert.DoesNotContain ("GoToOnlineBattleButton", Screen ());
		Assert.True (GPGController.instance.isUserAuthenticatedByGPG);
	}

	[Fact]
	public void LeavingTheSearchLeavesTheRoom()
	{
		Fresh.Start ();
		Click ("OnlineButtonClicked", "GoToOnlineBattleButtonClicked", "MatchWaitingExitButtonClicked");
		EngineHost.Run (3f);
		Assert.Equal ("Scenes/MainMenuScene", EngineHost.sceneName);
		Assert.Contains ("GoToOnlineBattleButton", Screen ());
	}

	[Fact]
	public void CloudSaveKeepsTheProgressAndSignInLoadsItWhenItIsAhead()
	{
		string data = Fresh.Start ();
		string cloudFile = Path.Combine (data, "savedgames", TheGame.instance.defaultCloudSaveFileName);
		Complete ("Scenes/TutorialScene");
		TheGame.instance.experience = 40;
		Click ("SaveToCloudButtonClicked");
		Assert.Equal (1, StartupManager.savesDoneToCloud);
		Assert.Equal (40, JsonUtility.FromJson<TheGame> (File.ReadAllText (cloudFile)).experience);

		Click ("SettingsButtonClicked", "ResetButtonClicked", "ResetSureButtonClicked");
		EngineHost.Run (1f);
		Assert.Equal (0, TheGame.instance.experience);
		Click ("UserButtonClicked");
		Assert.Equal (40, TheGame.instance.experience);
		Assert.True (TheGame.instance.IsSceneCompleted ("Scenes/TutorialScene"));
		Fresh.Start (data);
		Assert.Equal (40, TheGame.instance.experience);

		TheGame.instance.experience = 50;
		TheGame.instance.SaveTheGame (false);
		Click ("UserButtonClicked");
		Assert.Equal (50, TheGame.instance.experience);
		TheGame.instance.SaveTheGame (true);
		Assert.Equal (50, JsonUtility.FromJson<TheGame> (File.ReadAllText (cloudFile)).experience);
		Social.SignOut ();
		TheGame.instance.SaveTheGame (true);
		Assert.Equal (1, StartupManager.savesDoneToCloud);
	}

	// A level's exit shows the interstitial, as the game does.
	static void ExitALevel()
	{
		Click ("StartButtonClicked", "PauserButtonClicked", "PauserExitButtonClicked", "ExitSureButtonClicked");
		EngineHost.Run (1f);
	}

	[Fact]
	public void InterstitialsShowInTheFreeGameNoMoreOftenThanTheirInterval()
	{
		try {
			UnityPurchasing.ClearOwned ();
			string data = Fresh.Start ();
			Monetization.shownCount = 0;
			AdColony.Ads.shownCount = 0;
			ExitALevel ();
			EngineHost.Run (250f);
			ExitALevel ();
			ExitALevel ();
			Assert.Equal (1, Monetization.shownCount + AdColony.Ads.shownCount);
			EngineHost.Run (250f);
			ExitALevel ();
			Assert.Equal (2, Monetization.shownCount + AdColony.Ads.shownCount);

			UnityPurchasing.SetOwned ("zaptiye_iap_full");
			Fresh.Start (data);
			EngineHost.Run (250f);
			ExitALevel ();
			Fresh.Setup ();
			Application.platform = RuntimePlatform.IPhonePlayer;
			Device.Start ();
			EngineHost.Run (250f);
			ExitALevel ();
			Assert.Equal (2, Monetization.shownCount + AdColony.Ads.shownCount);
		} finally {
			UnityPurchasing.ClearOwned ();
		}
	}

	[Fact]
	public void AMissionUnlocksAfterThePreviousOneWithEnoughGangsAndParkours()
	{
		Fresh.Start ();
		TheGame g = TheGame.instance;
		MainMenuController menu = MainMenuController.instance;
		Func<int, int, int> decide = (gangs, parkours) => {
			g.chapterGangsCleared [1] = gangs;
			g.chapterParkoursDone [1] = parkours;
			SceneLoader.instance.MarkChaptersAndMissions ();
			menu.DecideCurrentChapterAndMissionAsLastUnlocked ();
			return menu.currentChapter * 10 + menu.currentMission;
		};
		Assert.Equal (0, decide (5, 5));
		Complete ("Scenes/CiftlikScene", "Scenes/RamiFindScene");
		Assert.Equal (10, decide (0, 0));
		Assert.Equal (11, decide (1, 0));
		Complete ("Scenes/RamiThrowScene");
		Assert.Equal (11, decide (1, 1));
		Assert.Equal (11, decide (2, 0));
		Assert.Equal (12, decide (2, 1));
		Complete ("Scenes/RamiDipcikScene");
		Assert.Equal (20, decide (2, 1));
	}

	[Fact]
	public void OwnedPacksAreGrantedOnceAndAMissingReceiptTakesTheFullVersionBack()
	{
		try {
			UnityPurchasing.ClearOwned ();
			foreach (string id in products) {
				UnityPurchasing.SetOwned (id);
			}
			string data = Fresh.Start ();
			TheGame g = TheGame.instance;
			Assert.True (g.isFullVersionPurchased && g.autoAim && g.exper1purchased && g.exper2purchased && g.akce1purchased && g.akce2purchased);
			Assert.Equal (72000, g.akce);
			Assert.Equal (1250, g.experience);
			Click ("PurchasesButtonClicked", "ProductButtonClicked zaptiye_iap_akce2");
			Assert.Contains ("zaptiye_iap_akce2\n\nPurchased\n", Screen ());
			Assert.Equal (1f, Device.Find ("zaptiye_iap_akce2").GetComponent<Button> ().colors.normalColor.a);
			Assert.Equal (72000, g.akce);

			Fresh.Start (data);
			Assert.Equal (72000, TheGame.instance.akce);
			Assert.Equal (1250, TheGame.instance.experience);
			UnityPurchasing.ClearOwned ();
			Fresh.Start (data);
			Assert.False (TheGame.instance.isFullVersionPurchased || TheGame.instance.akce2purchased);
			Assert.True (TheGame.instance.autoAim);
			Assert.Equal (72000, TheGame.instance.akce);
		} finally {
			UnityPurchasing.ClearOwned ();
		}
	}

	[Fact]
	public void SceneLoaderRedirectsRamiAndSamatyaByProgress()
	{
		Fresh.Start ();
		Func<string, string> load = scene => {
			SceneLoader.instance.LoadScene (scene);
			EngineHost.Run (0.1f);
			return EngineHost.sceneName;
		};
		Assert.Equal ("Scenes/RamiFindScene", load ("Scenes/RamiMainScene"));
		Assert.Equal ("Scenes/RamiFindScene", TheGame.instance.lastEnteredSceneFileName);
		Complete ("Scenes/RamiFindScene");
		Assert.Equal ("Scenes/RamiMainScene", load ("Scenes/RamiMainScene"));
		Complete ("Scenes/RamiDipcikScene");
		Assert.Equal ("Scenes/RamiMainScene2", load ("Scenes/RamiMainScene"));
		Assert.Equal ("Scenes/RamiMainScene2", SceneLoader.instance.lastEnteredMainMap);
		Assert.Equal ("Scenes/SamatyaFindScene", load ("Scenes/SamatyaMainScene"));
		Complete ("Scenes/SamatyaFindScene");
		Assert.Equal ("Scenes/SamatyaMainScene", load ("Scenes/SamatyaMainScene"));
		Assert.Equal (2, SceneLoader.instance.countingChapter);
	}

	[Fact]
	public void WithoutAStoreTheProductScreenSaysSo()
	{
		Fresh.Start ();
		StartupManager.iapManager.controller = null;
		Click ("PurchasesButtonClicked", "ProductButtonClicked zaptiye_iap_full");
		string s = Screen ();
		Assert.Contains ("productDescText: Could not connect to the store.\n", s);
		Assert.DoesNotContain ("BuyButtonIAP", s);
	}
}
