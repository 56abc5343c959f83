using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

public class JoustTests
{
	static RealTimeClient Room { get { return PlayGamesPlatform.Instance.RealTime; } }
	static MultiplayerCharacter Me { get { return MultiplayerCharacter.instance; } }
	static string MyId { get { return Room.GetSelf ().ParticipantId; } }
	static Hittable MyHealth { get { return Me.GetComponent<Hittable> (); } }
	static MultiGunner MyGun { get { return Me.GetComponent<MultiGunner> (); } }

	// Another Play's room client, met through the rooms folder: a quick game for one to seven opponents; what it receives is kept.
	class Rival : RealTimeMultiplayerListener
	{
		public readonly RealTimeClient client = new RealTimeClient ();
		public readonly List<string> got = new List<string> ();
		public string Id { get { return client.GetSelf ().ParticipantId; } }
		public Rival () { client.CreateQuickGame (1, 7, 0, this); }
		public void OnRoomSetupProgress(float percent) { }
		public void OnRoomConnected(bool success) { }
		public void OnLeftRoom() { }
		public void OnPeersConnected(string[] participantIds) { }
		public void OnPeersDisconnected(string[] participantIds) { }
		public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) { got.Add (Encoding.UTF8.GetString (data)); }
	}

	// The main menu's settings: one opponent is enough.
	static void OneOpponentEnough()
	{
		Device.Command ("click SettingsButtonClicked");
		Device.Command ("click minEnemiesSlider 1");
		Device.Command ("click BackFromSettingsButtonClicked");
	}

	// From the main menu into a round against a rival.
	static Rival Round()
	{
		Fresh.Start ();
		OneOpponentEnough ();
		Rival r = new Rival ();
		Device.Command ("click OnlineButtonClicked");
		Device.Command ("click GoToOnlineBattleButtonClicked");
		EngineHost.Run (2f);
		return r;
	}

	static void Send(Rival p, string message, float seconds = 0.1f)
	{
		p.client.SendMessageToAll (true, Encoding.UTF8.GetBytes (message));
		EngineHost.Run (seconds);
	}

	static string[] Got(Rival p)
	{
		string[] got = p.got.ToArray ();
		p.got.Clear ();
		return got;
	}

	static PlayerAvatar Avatar()
	{
		return UnityEngine.Object.FindObjectsOfType<PlayerAvatar> ().FirstOrDefault (a => !a.isDead);
	}

	static int Count(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Transform> ().Count (t => t.name == name);
	}

	static void Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done (); i++) {
			EngineHost.Frame ();
		}
	}

	static string Notice()
	{
		return Me.notificationText.text;
	}

	[Fact]
	public void TheMenuSignsInSearchesAndTheRoomStartsTheRoundOnceAnotherClientJoins()
	{
		Fresh.Start ();
		((LocalUser)Social.localUser).authenticated = false;
		Device.Command ("click OnlineButtonClicked");
		Assert.True (Social.localUser.authenticated);
		Assert.DoesNotContain ("GoToOnlineBattleButton", Device.Command ("screen"));
		OneOpponentEnough ();
		Device.Command ("click OnlineButtonClicked");
		Assert.Contains ("GoToOnlineBattleButton", Device.Command ("screen"));
		Device.Command ("click GoToOnlineBattleButtonClicked");
		Assert.Contains ("MatchWaitingExitButton", Device.Command ("screen"));
		EngineHost.Run (5f);
		Assert.Equal ("Scenes/MainMenuScene", EngineHost.sceneName);
		Rival rival = new Rival ();
		EngineHost.Run (0.5f);
		Assert.Equal ("Scenes/Curcuna", EngineHost.sceneName);
		Assert.True (GPGController.instance.isRoomConnected);
	}

	[Fact]
	public void TheMapsWaitingRoomShowsTheLobbyAndSearchesAgainWithFewerOpponentsUntilItMeetsARival()
	{
		string data = Fresh.Start ();
		TheGame.instance.addToCompletedScenes ("Scenes/TutorialScene");
		TheGame.instance.SaveTheGame (false);
		Fresh.Start (data);
		Device.Command ("click StartButtonClicked");
		EngineHost.Run (1f);
		Text lobby = TPSGameController.thePlayer.subtitleText, notice = TPSGameController.thePlayer.notificationText;
		TPSGameController.thePlayer.transform.position = Scenes.OnlineStarterPlace;
		EngineHost.Run (0.5f);
		Device.Command ("click GoToMissionButtonClicked");
		Assert.StartsWith ("Searching for opponents.", notice.text);
		Assert.NotNull (WaitingRoomController.instance);
		EngineHost.Run (0.75f);
		Assert.Equal ("Connecting to the server...", lobby.text);
		EngineHost.Run (1.6f);
		Assert.Equal ("Connected. Looking for players (7) ...", lobby.text);
		new Rival ();
		Until (() => lobby.text != "Connected. Looking for players (7) ...", 61);
		Assert.Equal ("You left the room.", lobby.text);
		EngineHost.Run (1.1f);
		Assert.Equal ("Connected. Looking for players (6) ...", lobby.text);
		Until (() => EngineHost.sceneName == "Scenes/Curcuna", 310);
		Assert.Equal (1, SceneLoader.instance.enemiesToSearchForMulti);
		Assert.Equal ("Match found. Starting...", notice.text);
		EngineHost.Run (5f);
		Assert.Null (WaitingRoomController.instance);
	}

	[Fact]
	public void TheRoundSpawnsAtItsPlaceMovesCrouchesSendsStatusAndEndsWithTheScoreAndTheMap()
	{
		Rival rival = Round ();
		Assert.Contains (Me.transform.position.ToString (), UnityEngine.Object.FindObjectsOfType<PlayerSpawnPoint> ().Select (p => p.transform.position.ToString ()));
		Got (rival);
		Device.Command ("axis Vertical 1");
		EngineHost.Run (1f);
		string[] status = Got (rival);
		Assert.InRange (status.Length, 4, 6);
		Assert.All (status, s => Assert.Matches (@"^S(\$-?\d+){3}\$V$", s));
		Assert.True (Me.transform.position.x > -16);
		Device.Command ("click CrouchButtonClicked");
		Assert.EndsWith ("$C", Got (rival).Last ());
		Device.Command ("axis Vertical 0");
		Assert.Equal ("4:56", Me.timeRemainingText.text);

		EngineHost.Run (298f);
		Assert.Contains ("TimeUpExitButton, TimeUpLeaderboardButton", Device.Command ("screen"));
		Assert.Equal ("Time is up!", Notice ());
		Assert.False (GPGController.instance.isRoomConnected);
		Assert.Empty (Room.GetConnectedParticipants ());
		EngineHost.Run (2f);
		Assert.Equal ("Kills: 0", Notice ());
		Assert.Contains ("leaderboard LEADERBOARD_ID_PLACEHOLDER: ", Fresh.Written ("TimeUpLeaderboardButtonClicked"));
		Device.Command ("click TimeUpExitButtonClicked");
		EngineHost.Run (1f);
		Assert.Equal ("Scenes/CiftlikScene", EngineHost.sceneName);
	}

	[Fact]
	public void AnOpponentsAvatarMovesShootsHurtsAndKillsAndIsShotDownAndLeaves()
	{
		Rival rival = Round ();
		Send (rival, "S$300$0$-1500$V");
		PlayerAvatar av = Avatar ();
		Assert.Equal (rival.Id, av.playerID);
		Send (rival, "S$300$0$-1300$V", 1f);
		Assert.True (Vector3.Distance (new Vector3 (3, 0, -13), av.transform.position) < 0.15f);
		Send (rival, "R");
		Assert.True (av.isReloading && av.anim.GetBool ("isReloading"));
		Send (rival, "F");
		Assert.False (av.isReloading);
		Send (rival, "T$0$100$-2000");
		Assert.True (av.isTargetingAPoint && av.anim.GetBool ("isShooting"));
		int marks = Count ("BulletMark(Clone)");
		Send (rival, "F$0$100$-2000", 0.3f);
		Assert.False (av.isTargetingAPoint);
		Assert.Equal (marks + 1, Count ("BulletMark(Clone)"));

		Device.Command ("click CrouchButtonClicked");
		Got (rival);
		Device.Command ("tap AvatarTorso");
		EngineHost.Run (0.2f);
		Assert.True (av.health < 100);
		EngineHost.Run (1.5f);
		Device.Command ("tap AvatarTorso");
		EngineHost.Run (0.2f);
		Assert.True (av.isDead);
		Assert.Equal (1, Me.score);
		Assert.Equal (av.name + " down!", Notice ());
		string[] sent = Got (rival).Where (m => !m.StartsWith ("S$")).ToArray ();
		Assert.Equal (4, sent.Length);
		Assert.Matches (@"^T(\$-?\d+){3}$", sent [0]);
		Assert.Matches (@"^H(\$-?\d+){3}\$" + rival.Id + @"\$\d+$", sent [1]);

		EngineHost.Run (2f);
		Send (rival, "S$300$0$-1300$V");
		Send (rival, "S$300$0$-1300$V");
		av = Avatar ();
		Device.Command ("tap AvatarTorso");
		EngineHost.Run (0.2f);
		Assert.True (av.health < 100);
		Send (rival, "H$0$150$0$" + MyId + "$4000");
		Assert.Equal (60, MyHealth.hitPoints);
		Send (rival, "D$" + MyId);
		Assert.Same (Me.gameObject, av.dipcikTargetObject);
		Send (rival, "D$" + MyId + "$3000");
		Assert.Equal (30, MyHealth.hitPoints);
		Got (rival);
		Send (rival, "K$" + MyId);
		Assert.True (Me.isDead);
		Assert.Equal (1, Count ("DropBox(Clone)"));
		Assert.Equal (new[] { "D" }, Got (rival).Where (m => !m.StartsWith ("S$")));
		EngineHost.Run (3f);
		Assert.False (Me.isDead);
		Assert.Equal (100, MyHealth.hitPoints);

		rival.client.LeaveRoom ();
		EngineHost.Run (0.1f);
		Assert.True (av.isDead);
		Assert.Equal (Social.localUser.userName + " dropped out of the game", Notice ());
		EngineHost.Run (1f);
		Assert.True (av);
		Device.Command ("drag 1920 0");
		EngineHost.Run (1f);
		Assert.False (av);
	}

	[Fact]
	public void ReloadPickupsAndAMeleeOnANearAvatar()
	{
		Rival rival = Round ();
		Device.Command ("tap Ground");
		EngineHost.Run (0.2f);
		Assert.Equal (5, MyGun.bulletsInClip);
		Device.Command ("click ReloadButtonClicked");
		EngineHost.Run (0.5f);
		Assert.Equal (6, MyGun.bulletsInClip);
		Assert.Equal (11, MyGun.extraBulletCount);
		Assert.Equal (new[] { "T", "F", "R", "F" }, Got (rival).Where (m => !m.StartsWith ("S$")).Select (m => m.Substring (0, 1)));

		Device.Command ("axis Vertical 1");
		EngineHost.Run (1.5f);
		Device.Command ("axis Vertical 0");
		EngineHost.Run (0.5f);
		Assert.Equal (17, MyGun.extraBulletCount);
		Assert.Equal ("17", MyGun.extraBulletIndicator.GetComponent<Text> ().text);

		Vector3 near = (Me.transform.position + Me.transform.forward * 0.8f) * 100;
		Send (rival, "S$" + (int)near.x + "$0$" + (int)near.z + "$V");
		Got (rival);
		Device.Command ("click DipcikButtonClicked");
		EngineHost.Run (0.3f);
		Assert.Equal (1, Me.score);
		Assert.Equal (Avatar ().name + " down!", Notice ());
		Assert.Equal (new[] { "D$" + rival.Id, "D$" + rival.Id + "$15000" }, Got (rival).Where (m => !m.StartsWith ("S$")));
		Send (rival, "D");
		Assert.True (Avatar () == null);
		Assert.Equal (23, MyGun.extraBulletCount);
	}

	[Fact]
	public void EachMessageFormIsParsedIntoItsAvatarsAction()
	{
		Rival rival = Round (), other = new Rival ();
		Send (rival, "S$-150$25$-3050$C");
		PlayerAvatar av = Avatar ();
		Assert.Equal (new Vector3 (-1.5f, 0.25f, -30.5f), av.destinationPoint);
		Assert.True (av.isCrouching);
		Send (other, "S$500$0$-3000$V", 0.3f);
		PlayerAvatar av2 = UnityEngine.Object.FindObjectsOfType<PlayerAvatar> ().Single (a => a.playerID == other.Id);
		Assert.NotEqual (av.name, av2.name);
		Send (rival, "H$1250");
		Assert.Equal (87.5f, av.health);
		Send (rival, "H$0$100$0$" + other.Id + "$2050");
		Assert.Equal (79.5f, av2.health);
		UnityEngine.Object.Destroy (av.gunBarrelTip);
		Send (rival, "H$0$100$0$" + MyId + "$2000");
		Assert.Equal (80, MyHealth.hitPoints);
		Send (rival, "D$" + other.Id);
		Assert.Same (av2.gameObject, av.dipcikTargetObject);
		Send (rival, "D$" + other.Id + "$3000");
		Assert.Equal (49.5f, av2.health);
		Send (rival, "J$0$0$0");
		Assert.True (av.anim.GetBool ("Jump"));
		Send (rival, "AJ");
		Assert.True (av.myBody.velocity.y > 0);
		Send (rival, "C");
		Assert.True (av.anim.GetBool ("Fall"));
		Assert.False (av.anim.GetBool ("Jump") || av.anim.GetBool ("isJumping"));
		Send (rival, "X");
		Send (other, "K$" + rival.Id);
		Assert.True (av.isDead);
		Assert.Empty (EngineHost.errors);
	}

	[Fact]
	public void TheRoomCountsAsLostAfterTenSecondsWithoutAStatus()
	{
		Rival rival = Round ();
		for (int i = 0; i < 60; i++) {
			Send (rival, "S$0$0$0$V", 0.2f);
		}
		EngineHost.Run (9.5f);
		Assert.False (Me.notificationText.enabled);
		EngineHost.Run (1.5f);
		Assert.True (Me.notificationText.enabled);
		Assert.Equal ("Connection to the room was lost.", Notice ());
	}
}
