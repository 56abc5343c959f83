/*
 * Connects Google Play Games sign-in and real-time multiplayer to the game's characters, and
 * schedules interstitial ads for the free build. A single persistent instance signs in at Start,
 * opens quick-match rooms, and forwards room and peer events to WaitingRoomController and
 * MultiplayerCharacter. Peer messages arrive as '$'-separated text that is decoded and passed to
 * theCharacter. Ads are shown only for free, non-full-version, non-PC builds, and only after an
 * unscaled-time cooldown that both the Unity Ads and AdColony paths reset. AdColony's cached
 * interstitial is the fallback when Unity Ads is not ready in time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.Monetization;
using System.Text;
using AdColony;


public class GPGController : MonoBehaviour, GooglePlayGames.BasicApi.Multiplayer.RealTimeMultiplayerListener
{
	/// <summary>
	/// Interstitial handed over by AdColony's request callback; ShowAdWhenReady shows it only when
	/// the Unity Ads placement did not become ready.
	/// </summary>
	AdColony.InterstitialAd _ad;
	
	
	/// <summary>
	/// Cleared when an ad loads or a Unity Ads placement is found.
	/// </summary>
	public bool isThereAnAdFailure;
	
	/// <summary>
	/// Singleton reference set in Awake.
	/// </summary>
	public static GPGController instance;

	public bool isUserAuthenticatedByGPG;

	public bool showingWaitingRoom;
	/// <summary>
	/// Holds the last OnRoomConnected result and is reset by OnLeftRoom.
	/// </summary>
	public bool isRoomConnected;


	private string gameIdUnityAds = "YOUR_UNITY_ADS_GAME_ID";
	private bool testModeUnityAds = false;
	public string placementId = "video";

	/// <summary>
	/// These are unscaled times, so slow motion or pausing through Time.timeScale does not delay ad
	/// eligibility.
	/// </summary>
	public float nextSingleInterShowTime;
	public float nextVideoAdShowTime;
	/// <summary>
	/// Replaced in Start with 150 or 250 seconds, depending on scene progress.
	/// </summary>
	float singleInterstitialRateInSeconds = 60;
	float videoAdRateInSeconds = 300;

	public MultiplayerCharacter theCharacter;
	public MainMenuController theMainMenuController;

// Use this for initialization
	void Awake () 
	{
		// A duplicate destroys only this component, not its GameObject, and returns before it can
		// overwrite instance.
		if (instance && instance != this) {
			Debug.Log ("GPGController removes itself"); 
			Destroy (this);
			return;
		}
		instance = this;
		DontDestroyOnLoad (this);
	}

	void Start()
	{
		// Players who have completed that scene get the shorter 150-second interval.
		if (TheGame.instance != null && TheGame.instance.IsSceneCompleted("Scenes/SamatyaFindScene")) {
			singleInterstitialRateInSeconds = 150;
		} else {
			singleInterstitialRateInSeconds = 250;
		}

		// Example: at unscaledTime 5 with a 250-second interval, interstitials become eligible
		// after 255 and video after 305.
		nextSingleInterShowTime = Time.unscaledTime + singleInterstitialRateInSeconds;
		nextVideoAdShowTime = Time.unscaledTime + videoAdRateInSeconds;

		// Sign-in runs before the full-version check, so paying players still authenticate even
		// though they skip ad setup.
		CallAuthenticateToGPG ();
		
		if (TheGame.instance != null && TheGame.instance.isFullVersionPurchased) {
			return;
		}
		
		
		// Unity Ads and AdColony are set up only for the free build.
		if (StartupManager.isFreeGame) {

			Monetization.Initialize (gameIdUnityAds, testModeUnityAds);

			AdColony.AppOptions options = new AdColony.AppOptions ();
			options.GdprRequired = true;
			options.GdprConsentString = "1";

			string[] zonelist = new string[] { "YOUR_ADCOLONY_ZONE_ID" };
			AdColony.Ads.Configure ("YOUR_ADCOLONY_APP_ID", options, zonelist);

			// Caches the delivered interstitial so ShowAdWhenReady can use it as a fallback.
			AdColony.Ads.OnRequestInterstitial += delegate(AdColony.InterstitialAd ad) {
				Debug.Log ("AdColony OnRequestInterstitial CalledBack");
				_ad = ad;
			};
			
			// A failed request is retried straight away for the same zone.
			AdColony.Ads.OnRequestInterstitialFailedWithZone += delegate(string zoneid) {
				Debug.Log ("AdColony OnRequestInterstitialFailedWithZone CalledBack");
				AdColony.Ads.RequestInterstitialAd (zoneid, null);
			};
			// An expiring ad triggers a request for a fresh one in the same zone.
			AdColony.Ads.OnExpiring += delegate(AdColony.InterstitialAd ad) {
				Debug.Log ("AdColony OnExpiring CalledBack");
				AdColony.Ads.RequestInterstitialAd (ad.ZoneId, null);
			};
			AdColony.Ads.OnClosed += delegate(AdColony.InterstitialAd ad) {
				Debug.Log ("AdColony OnClosed CalledBack");
				// Example: closing at unscaledTime 100 with a 150-second interval sets the next
				// interstitial to 250 and pushes video to at least 248. A new ad is then
				// requested.
				nextSingleInterShowTime = Time.unscaledTime + singleInterstitialRateInSeconds;
				if (nextVideoAdShowTime < nextSingleInterShowTime - 2) {
					nextVideoAdShowTime = nextSingleInterShowTime - 2;
				}
				AdColony.Ads.RequestInterstitialAd (ad.ZoneId, null);
			};
			
			Debug.Log ("Calling AdColony RequestInter");
			AdColony.Ads.RequestInterstitialAd ("YOUR_ADCOLONY_ZONE_ID", null);
		}
	}
	
	public void CallAuthenticateToGPG()
	{
		// The callback runs when sign-in finishes, not when this method returns.
		Social.localUser.Authenticate((bool success, string message) => {
			if(success)
			{
				isUserAuthenticatedByGPG = true;

				Debug.Log("WOWW: "+ message);
				//fill up username instead
				MainMenuController mainm = MainMenuController.FindObjectOfType<MainMenuController>();
				// The username button and the cloud-save check run only when a MainMenuController
				// is present in the loaded scene.
				if (mainm) {
					mainm.UpdateUserButtonWith(Social.localUser.userName);
					if (TheGame.instance != null) {
						TheGame.instance.OpenSavedGameForCheckLoad(TheGame.instance.defaultCloudSaveFileName);
					}
				}
			}
			else
			{
				Debug.Log("AUTH FAILS: "+ message);
			}
		});
	}

	public void CallSignOutFromGPG()
	{
		Debug.Log ("Calling SignOut to GPG");
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut ();
		isUserAuthenticatedByGPG = false;
	}

	public void CreateRealTimeQuickGameWithGPG(int minimumEnemies, int maximumEnemies)
	{
		// Both bounds are clamped to 1..7, then the minimum is lowered to the maximum. Example:
		// (0, 10) becomes (1, 7), and (9, 3) becomes (3, 3).
		if (maximumEnemies > 7) {
			maximumEnemies = 7;
		}
		if (maximumEnemies < 1) {
			maximumEnemies = 1;
		}
		if (minimumEnemies > 7) {
			minimumEnemies = 7;
		}
		if (minimumEnemies < 1) {
			minimumEnemies = 1;
		}
		
		if (minimumEnemies > maximumEnemies) {
			minimumEnemies = maximumEnemies;
		}
		

		Debug.Log ("Calling CreateQuickGame to GPG");
		// When the user is not signed in, nothing is requested and no listener callback follows.
		if (Social.localUser.authenticated) {
			GooglePlayGames.PlayGamesPlatform.Instance.RealTime.CreateQuickGame ((uint)minimumEnemies, (uint)maximumEnemies, 0, this);
		}
	}
	
	public void OnRoomSetupProgress(float percent)
	{
		Debug.Log ("OnRoomSetupProgress: %" + percent);
		if (WaitingRoomController.instance) {
			WaitingRoomController.instance.OnRoomSetupProgress (percent);
		}
	}

	public void OnRoomConnected(bool success)
	{
		Debug.Log ("OnRoomConnected: Success:" + success);
		// A waiting room takes precedence. The scene loads directly only when there is no waiting
		// room, the connection succeeded, and theMainMenuController is assigned.
		if (WaitingRoomController.instance) {
			WaitingRoomController.instance.OnRoomConnected(success);
		} else if (success && theMainMenuController) {
			SceneLoader.instance.LoadScene ("Scenes/Curcuna");
		}

		isRoomConnected = success;
	}
	
	public void OnLeftRoom()
	{
		Debug.Log ("OnLeftRoom");

		isRoomConnected = false;
		if (WaitingRoomController.instance) {
			WaitingRoomController.instance.OnLeftRoom(); 
		}
    }


    public void OnPeersConnected(string[] participantIds)
    {
		Debug.Log ("OnPeersConnected. Peers:");
		for (int i = 0; i < participantIds.Length; i++) 
		{
			Debug.Log (participantIds[i]); 
		}
		Debug.Log ("Peers' Participant ids end here.");

    }

    public void OnPeersDisconnected(string[] participantIds)
    {
		Debug.Log ("OnPeersDisconnected. Peers:");
		for (int i = 0; i < participantIds.Length; i++) 
		{
			Debug.Log (participantIds[i]); 

			// Each departing participant is removed from the character's roster one by one.
			if (MultiplayerCharacter.instance) {
				MultiplayerCharacter.instance.PlayerLeft (participantIds[i]);
			}
		}
		Debug.Log ("Peers' Participant ids end here.");
    }

	
	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {

		// Messages are UTF-8 text split on '$'. The part count and the first token together pick
		// the action, and coordinates and damage travel as values multiplied by 100.
		string messageWhole = Encoding.UTF8.GetString (data);
		string[] messageComponents = messageWhole.Split (new char[] {'$'});


		//start message
		if (messageComponents.Length == 5) {
			// Example: "S$150$20$-300$C" moves the sender's avatar to (1.5, 0.2, -3.0) with
			// isMoving true; any last token other than "C" means stationary.
			if(messageComponents[0].Equals("S"))
			{
				float posX = float.Parse(messageComponents[1]);
				float posY = float.Parse(messageComponents[2]);
				float posZ = float.Parse(messageComponents[3]);

				posX /= 100;;
				posY /= 100;
				posZ /= 100;

				bool isMoving = false;
				if(messageComponents[4].Equals("C"))
				{
					isMoving = true;
				}

				if(theCharacter)
				{
					theCharacter.UpdateAvatarStatus(senderId, new Vector3(posX, posY, posZ), isMoving);
				}
			}
		} else if (messageComponents.Length == 6) {
			//hit message
			if(messageComponents[0].Equals("H"))
			{
				// Six parts, "H$x$y$z$targetId$damage": the sender hit targetId at that point.
				// Example: damage "2550" becomes 25.5.
				float posX = float.Parse(messageComponents[1]);
				float posY = float.Parse(messageComponents[2]);
				float posZ = float.Parse(messageComponents[3]);
					
				posX /= 100;;
				posY /= 100;
				posZ /= 100;

				string senderAvatarId = senderId;
				string hittedAvatarId = messageComponents[4];
				float damage = float.Parse(messageComponents[5]);
				damage /= 100;;

				if(theCharacter)
				{
					theCharacter.AvatarHittedSomeone(senderAvatarId, hittedAvatarId, new Vector3(posX, posY, posZ), damage);
				}
			}
		} else if (messageComponents.Length == 3) {
			// Three parts, "D$targetId$damage", reported as a scaled-damage event by the sender
			// against targetId.
			if(messageComponents[0].Equals("D"))
			{
				string killerId = senderId;
				string killedId = messageComponents[1];
				float damage = float.Parse(messageComponents[2]);
				damage /= 100;;

				if(theCharacter)
				{
					theCharacter.AvatarDipcikedSomeone(killerId, killedId, damage);
				}
			}
		} else if (messageComponents.Length == 2) {
			// With two parts, the first token chooses between self-damage ("H"), a targeted "D"
			// and a kill ("K"), and the second part is damage or a target id.
			if(messageComponents[0].Equals("H"))
			{
				string avatarId = senderId;
				float damage = float.Parse(messageComponents[1]);
				damage /= 100;

				if(theCharacter)
				{
					theCharacter.AvatarGotHurt(avatarId, damage);
				}
			} 
			else if(messageComponents[0].Equals("D"))
			{
				string killerId = senderId;
				string killedId = messageComponents[1];

				if(theCharacter)
				{
					theCharacter.AvatarDipcikTargetedSomeone(killerId, killedId);
				}
			}
			else if(messageComponents[0].Equals("K"))
			{
				string killerId = senderId;
				string killedId = messageComponents[1];

				if(theCharacter)
				{
					theCharacter.AvatarKilledSomeone(killerId, killedId);
				}
			}
		} else if (messageComponents.Length == 4) {
			// With four parts, "J", "T" and "F" carry a scaled position. "F" here fires toward a
			// point, while a bare "F" ends a reload.
			if(messageComponents[0].Equals("J"))
			{
				float posX = float.Parse(messageComponents[1]);
				float posY = float.Parse(messageComponents[2]);
				float posZ = float.Parse(messageComponents[3]);
					
				posX /= 100;;
				posY /= 100;
				posZ /= 100;

				if(theCharacter)
				{
					theCharacter.JumpStartTheAvatar(senderId, new Vector3(posX, posY, posZ));
				}
			}//Targeting
			else if (messageComponents[0].Equals("T")) {
				float posX = float.Parse (messageComponents [1]);
				float posY = float.Parse (messageComponents [2]);
				float posZ = float.Parse (messageComponents [3]);
					
				posX /= 100;
				posY /= 100;
				posZ /= 100;
					
				if (theCharacter) {
					theCharacter.TargetPointTheAvatar (senderId, new Vector3 (posX, posY, posZ));
				}
			} else if (messageComponents [0].Equals ("F")) {
				float posX = float.Parse (messageComponents [1]);
				float posY = float.Parse (messageComponents [2]);
				float posZ = float.Parse (messageComponents [3]);
									
				posX /= 100;
				posY /= 100;
				posZ /= 100;
										
				if (theCharacter) {
					theCharacter.FireBulletTheAvatar (senderId, new Vector3 (posX, posY, posZ));
				}
			}
		} else if (messageComponents.Length == 1) {
			// Single-token messages carry no payload and act only on the sender's avatar.
			if(messageComponents[0].Equals ("AJ")){
				if(theCharacter)
				{
					theCharacter.ActuallyJumpTheAvatar(senderId);
				}
			}else if(messageComponents[0].Equals ("R")){
				if(theCharacter)
				{
					theCharacter.ReloadStartTheAvatar(senderId);
				}
			}else if(messageComponents[0].Equals ("F")){
				if(theCharacter)
				{
					theCharacter.ReloadEndTheAvatar(senderId);
				}
			}else if(messageComponents[0].Equals ("D")){
				if(theCharacter)
				{
					theCharacter.KillTheAvatar(senderId);
				}
			}else if(messageComponents[0].Equals ("X")){
				if(theCharacter)
				{
					theCharacter.DryFireTheAvatar(senderId);
				}
			}else if(messageComponents[0].Equals ("C")){
				if(theCharacter)
				{
					theCharacter.CrippleTheAvatar(senderId);
				}
			}


		}
    }



	//AD
	void RequestRewardBasedVideo()
	{
		// Returns early for the paid build or when the full version is owned; otherwise it only
		// logs the request.
		if (!StartupManager.isFreeGame) {
			return;
		}

		if (TheGame.instance != null && TheGame.instance.isFullVersionPurchased) {
			Debug.Log ("Full Version purchased. Won't request reward video");
			return;
		}
		
		Debug.Log("REQUESTING reward video");
	}
	
	
	//INTER
	
	public void RequestSingleInterstitial()
	{
		if (!StartupManager.isFreeGame) {
			return;
		}

		if (TheGame.instance != null && TheGame.instance.isFullVersionPurchased) {
			Debug.Log ("Full Version purchased. Won't request single inter");
			return;
		}

		Debug.Log("REQUESTING single inter");
	}

	
	public void ShowSingleInterstitial()
	{
		if (!StartupManager.isFreeGame) {
			return;
		}

		if (TheGame.instance != null && TheGame.instance.isFullVersionPurchased) {
			Debug.Log ("FUll version. Not showing anything");
			return;
		}

		// PC builds never show interstitials, even in the free version.
		if (StartupManager.isPC) {
			Debug.Log ("PC version. Not showing anything..");
			return;
		}

		// The ad is attempted only after the cooldown has passed; calling earlier does nothing.
		if (Time.unscaledTime > nextSingleInterShowTime) {
			StartCoroutine (ShowAdWhenReady ());
		}
	}

    //	inter
	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		Debug.Log("HandleAdLoaded event received");
		isThereAnAdFailure = false;
		if (TPSGameController.instance) {
			TPSGameController.instance.HandleAdSuccess ();
		}
	}
	public void HandleOnAdOpened(object sender, EventArgs args)
	{
		Debug.Log("HandleAdOpened event received");
	}
	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		Debug.Log("HandleAdClosed event received");

		// Invoke locates the method by name after 2 seconds, so renaming RequestSingleInterstitial
		// silently breaks this.
		Invoke ("RequestSingleInterstitial", 2);
	}
	public void HandleOnAdLeftApplication(object sender, EventArgs args)
	{
		Debug.Log("HandleAdLeavingApplication event received");
	}
    
	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		Debug.Log ("HandleRewardBasedVideoLoaded event received");
	}
	
	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		Debug.Log ("HandleRewardBasedVideoOpened event received");
	}
	
	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
		Debug.Log ("HandleRewardBasedVideoStarted event received");
	}
	
	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		Debug.Log ("HandleRewardBasedVideoClosed event received");
		// Also name-based: the reward-video request is retried 16 seconds after closing.
		Invoke ("RequestRewardBasedVideo", 16);
	}
		
	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
		Debug.Log ("HandleRewardBasedVideoLeftApplication event received");
	}


	IEnumerator ShowAdWhenReady() {
		Debug.Log ("**************SHOW AD WHEN READY CALLED **************");
		int wasted = 0;
		// Polls up to six times, 0.25 seconds apart (about 1.5 seconds). Once wasted reaches 6,
		// the AdColony branch is used.
		while (!Monetization.IsReady(placementId) && wasted < 6) {
			wasted ++;
			Debug.Log ("Failure: " + wasted);
			yield return new WaitForSeconds(0.25f);
		}
		
		if (wasted < 6) {
			ShowAdPlacementContent ad = null;
			ad = Monetization.GetPlacementContent (placementId) as ShowAdPlacementContent;
			
			if (ad != null) {
				isThereAnAdFailure = false;
				if (TPSGameController.instance) {
					TPSGameController.instance.HandleAdSuccess ();
				}
				// Showing a Unity Ads placement restarts the interstitial cooldown and keeps video
				// at least 2 seconds before it, as the AdColony close handler does.
				nextSingleInterShowTime = Time.unscaledTime + singleInterstitialRateInSeconds;
				if (nextVideoAdShowTime < nextSingleInterShowTime - 2) {
					nextVideoAdShowTime = nextSingleInterShowTime - 2;
				}
				ad.Show ();
			}
		} else if (_ad != null) {
			// The fallback does not reset the cooldowns here; AdColony's OnClosed handler does
			// that when the ad closes.
			Debug.Log ("Callling AdColony ShowAd");
			AdColony.Ads.ShowAd (_ad);
		} else {
			Debug.Log ("AdColony ad is null");
		}
	}
}
