using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

[System.Serializable]
public class TheGame
{
	public static TheGame instance;

	public const int MISSIONTYPE_NONE = 0;
	public const int MISSIONTYPE_HARAC = 1;
	public const int MISSIONTYPE_HOSTAGE = 2;
	public const int MISSIONTYPE_GANG = 3;
	public const int MISSIONTYPE_PARKOUR = 4;
	public const int MISSIONTYPE_AID = 5;
	public const int MISSIONTYPE_ENDLESSHUNT = 6;

	public const string saveFileName = "thegame.json";

	public int akce;
	public int experience;
	public int intel;
	public int rewardedAkce;

	public int armorLevel;
	public int bulletPouchLevel;
	public int knifePouchLevel;

	public int concentrationSkillLevel;
	public int fastReloadSkillLevel;
	public int horseRidingSkillLevel;
	public int knifeSkillLevel;
	public int quickSightingSkillLevel;
	public int sprintSkillLevel;
	public int zoomSkillLevel;

	public int[] chapterGangsCleared = new int[3];
	public int[] chapterParkoursDone = new int[3];
	public int[] chapterRelicsFound = new int[3];
	public List<string> completedScenes = new List<string> ();
	public List<string> purchasedGuns = new List<string> ();

	public int lastCompletedMissionType = MISSIONTYPE_NONE;
	public int previousCompletedMissionType = MISSIONTYPE_NONE;
	public string lastEnteredSceneFileName = string.Empty;
	public string lastUsedGunItemID = string.Empty;
	public string defaultCloudSaveFileName = "zaptiye_save";

	public SystemLanguage preferredLanguage = SystemLanguage.Unknown;
	public float lastHealthRatio = 1f;
	public float musicVolume = 1f;
	public float cameraSensitivity = 1f;
	public int totalSecondsPlayed;
	public int minEnemiesPref = 3;
	public int maxEnemiesPref = 7;

	public bool autoAim;
	public bool cameraAutoRotate = true;
	public bool pcModeFiring;
	public bool runWalkToggle;
	public bool showFrameRate;
	public bool sumbissionDisabled;

	public bool isFullVersionPurchased;
	public bool exper1purchased;
	public bool exper1used;
	public bool exper2purchased;
	public bool exper2used;
	public bool akce1purchased;
	public bool akce1used;
	public bool akce2purchased;
	public bool akce2used;

	public static string IntegerToString(int number)
	{
		return number.ToString ();
	}

	static string SavePath()
	{
		return Path.Combine (Application.persistentDataPath, saveFileName);
	}

	public bool LoadTheGame()
	{
		string path = SavePath ();
		if (!File.Exists (path)) {
			return false;
		}
		JsonUtility.FromJsonOverwrite (File.ReadAllText (path), this);
		return true;
	}

	public void SaveTheGame(bool willStoreToCloud)
	{
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllText (SavePath (), JsonUtility.ToJson (this));
		StartupManager.savesDoneToDisk++;
		if (willStoreToCloud && Social.localUser.authenticated) {
			SaveToCloud (defaultCloudSaveFileName);
		}
	}

	void SaveToCloud(string fileName)
	{
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution (fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => {
			if (status == SavedRequestStatus.Success) {
				PlayGamesPlatform.Instance.SavedGame.CommitUpdate (game, new SavedGameMetadataUpdate.Builder ().WithUpdatedPlayedTime (System.TimeSpan.FromSeconds (totalSecondsPlayed)).Build (), Encoding.UTF8.GetBytes (JsonUtility.ToJson (this)), (written, savedGame) => {
					if (written == SavedRequestStatus.Success) {
						StartupManager.savesDoneToCloud++;
					}
				});
			}
		});
	}

	public void ResetTheGame()
	{
		File.Delete (SavePath ());
		JsonUtility.FromJsonOverwrite (JsonUtility.ToJson (new TheGame ()), this);
	}

	public void ResetSkills()
	{
		concentrationSkillLevel = 0;
		fastReloadSkillLevel = 0;
		horseRidingSkillLevel = 0;
		knifeSkillLevel = 0;
		quickSightingSkillLevel = 0;
		sprintSkillLevel = 0;
		zoomSkillLevel = 0;
	}

	public bool IsSceneCompleted(string sceneFileName)
	{
		return completedScenes.Contains (sceneFileName);
	}

	public void addToCompletedScenes(string sceneFileName)
	{
		if (!completedScenes.Contains (sceneFileName)) {
			completedScenes.Add (sceneFileName);
		}
	}

	public bool IsGunPurchased(string gunItemID)
	{
		return purchasedGuns.Contains (gunItemID);
	}

	public void addToPurchasedGuns(string gunItemID)
	{
		if (!purchasedGuns.Contains (gunItemID)) {
			purchasedGuns.Add (gunItemID);
		}
	}

	public void ShowSelectUI()
	{
		PlayGamesPlatform.Instance.SavedGame.ShowSelectSavedGameUI ("Save", 1, true, false, (status, game) => {
			if (status == SelectUIStatus.SavedGameSelected) {
				SaveToCloud (game != null ? game.Filename : defaultCloudSaveFileName);
			}
		});
	}

	public void OpenSavedGameForCheckLoad(string fileName)
	{
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution (fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => {
			if (status == SavedRequestStatus.Success) {
				PlayGamesPlatform.Instance.SavedGame.ReadBinaryData (game, (read, data) => {
					if (read != SavedRequestStatus.Success || data.Length == 0) {
						return;
					}
					TheGame cloud = JsonUtility.FromJson<TheGame> (Encoding.UTF8.GetString (data));
					if (cloud.completedScenes.Count > completedScenes.Count || (cloud.completedScenes.Count == completedScenes.Count && cloud.experience > experience)) {
						JsonUtility.FromJsonOverwrite (Encoding.UTF8.GetString (data), this);
						SaveTheGame (false);
						if (MainMenuController.instance) {
							MainMenuController.instance.UpdateAkceText ();
							MainMenuController.instance.UpdateExperText ();
						}
					}
				});
			}
		});
	}
}
