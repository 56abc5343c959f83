using System;
using System.IO;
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
	static Hittable MyHealth { get { return Me.GetComponent<Hittable> (); } }
	static MultiGunner MyGun { get { return Me.GetComponent<MultiGunner> (); } }

	// From the main menu into a round, with an opponent (a test's participant) when named.
	static Participant Round(string opponentId = null)
	{
		Fresh.Start ();
		Participant p = opponentId == null ? null : Room.AddParticipant (opponentId, "Rival");
		Device.Command ("click OnlineButtonClicked");
		Device.Command ("click GoToOnlineBattleButtonClicked");
		EngineHost.Run (3f);
		return p;
	}

	static void Send(Participant p, string message, float seconds = 0.1f)
	{
		p.SendMessageToAll (true, Encoding.UTF8.GetBytes (message));
		EngineHost.Run (seconds);
	}

	static string[] Got(Participant p)
	{
		string[] got = p.received.Select (b => Encoding.UTF8.GetString (b)).ToArray ();
		p.received.Clear ();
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
	public void TheMenuSignsInSearchesAndTheConnectedRoomStartsTheRound()
	{
		Fresh.Start ();
		((LocalUser)Social.localUser).authenticated = false;
		Device.Command ("click OnlineButtonClicked");
		Assert.True (Social.localUser.authenticated);
		Assert.DoesNotContain ("GoToOnlineBattleButton", Device.Command ("screen"));
		Device.Command ("click OnlineButtonClicked");
		Assert.Contains ("GoToOnlineBattleButton", Device.Command ("screen"));
		Device.Command ("click GoToOnlineBattleButtonClicked");
		Assert.Contains ("MatchWaitingExitButton", Device.Command ("screen"));
		EngineHost.Run (1.5f);
		Assert.Equal ("Scenes/Curcuna", EngineHost.sceneName);
		Assert.True (GPGController.instance.isRoomConnected);
		Assert.Equal ("p_local", Room.GetConnectedParticipants ().Single ().ParticipantId);
	}

	[Fact]
	public void TheMapsWaitingRoomShowsTheLobbyRetriesAFailedRoomWithFewerOpponentsAndStartsTheRound()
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
		Room.FailNextRoom ();
		Device.Command ("click GoToMissionButtonClicked");
		Assert.StartsWith ("Searching for opponents.", notice.text);
		Assert.NotNull (WaitingRoomController.instance);
		EngineHost.Run (0.75f);
		Assert.Equal ("Connecting to the server...", lobby.text);
		EngineHost.Run (1.6f);
		Assert.Equal ("Connected. Looking for players (7) ...", lobby.text);
		EngineHost.Run (0.5f);
		Assert.Equal ("Setting up the room (60%)", lobby.text);
		EngineHost.Run (0.5f);
		Assert.Equal ("Could not join the room. Trying again...", lobby.text);
		Until (() => lobby.text != "Could not join the room. Trying again...", 12);
		Assert.Equal ("Connected. Looking for players (6) ...", lobby.text);
		Assert.Equal (6, SceneLoader.instance.enemiesToSearchForMulti);
		Until (() => EngineHost.sceneName == "Scenes/Curcuna", 2);
		Assert.Equal ("Match found. Starting...", notice.text);
		EngineHost.Run (5f);
		Assert.Null (WaitingRoomController.instance);
	}

	[Fact]
	public void TheRoundSpawnsAtItsPlaceMovesCrouchesSendsStatusAndEndsWithTheScoreAndTheMap()
	{
		Participant rival = Round ("p_a");
		Assert.Equal ("(-20.00, 0.00, 0.00)", Me.transform.position.ToString ());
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
		Assert.Equal (0, Social.scores ["LEADERBOARD_ID_PLACEHOLDER"]);
		Assert.False (GPGController.instance.isRoomConnected);
		Assert.Empty (Room.GetConnectedParticipants ());
		EngineHost.Run (2f);
		Assert.Equal ("Kills: 0", Notice ());
		TextWriter stdout = Console.Out;
		StringWriter shown = new StringWriter ();
		Console.SetOut (shown);
		Device.Command ("click TimeUpLeaderboardButtonClicked");
		Console.SetOut (stdout);
		Assert.Contains ("leaderboard LEADERBOARD_ID_PLACEHOLDER: ", shown.ToString ());
		Device.Command ("click TimeUpExitButtonClicked");
		EngineHost.Run (1f);
		Assert.Equal ("Scenes/CiftlikScene", EngineHost.sceneName);
	}

	[Fact]
	public void AnOpponentsAvatarMovesShootsHurtsAndKillsAndIsShotDownAndLeaves()
	{
		Participant rival = Round ("p_x");
		Send (rival, "S$300$0$-1500$V");
		PlayerAvatar av = Avatar ();
		Assert.Equal ("Yeniçeri", av.name);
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

		Got (rival);
		Device.Command ("tap AvatarTorso");
		EngineHost.Run (0.2f);
		Assert.True (av.health < 100);
		EngineHost.Run (1.5f);
		Device.Command ("tap AvatarTorso");
		EngineHost.Run (0.2f);
		Assert.True (av.isDead);
		Assert.Equal (1, Me.score);
		Assert.Equal ("Yeniçeri down!", Notice ());
		string[] sent = Got (rival).Where (m => !m.StartsWith ("S$")).ToArray ();
		Assert.Equal (4, sent.Length);
		Assert.Matches (@"^T(\$-?\d+){3}$", sent [0]);
		Assert.Matches (@"^H(\$-?\d+){3}\$p_x\$\d+$", sent [1]);

		EngineHost.Run (2f);
		Send (rival, "S$300$0$-1300$V");
		Send (rival, "S$300$0$-1300$V");
		av = Avatar ();
		Send (rival, "H$0$150$0$p_local$4000");
		Assert.Equal (60, MyHealth.hitPoints);
		Send (rival, "D$p_local");
		Assert.Same (Me.gameObject, av.dipcikTargetObject);
		Send (rival, "D$p_local$3000");
		Assert.Equal (30, MyHealth.hitPoints);
		Got (rival);
		Send (rival, "K$p_local");
		Assert.True (Me.isDead);
		Assert.Equal (1, Count ("DropBox(Clone)"));
		Assert.Equal (new[] { "D" }, Got (rival).Where (m => !m.StartsWith ("S$")));
		EngineHost.Run (3f);
		Assert.False (Me.isDead);
		Assert.Equal (100, MyHealth.hitPoints);

		rival.Leave ();
		EngineHost.Run (0.1f);
		Assert.True (av.isDead);
		Assert.Equal ("Rival dropped out of the game", Notice ());
	}

	[Fact]
	public void ReloadPickupsAndAMeleeOnANearAvatar()
	{
		Participant rival = Round ("p_x");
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
		Assert.Equal ("Yeniçeri down!", Notice ());
		Assert.Equal (new[] { "D$p_x", "D$p_x$15000" }, Got (rival).Where (m => !m.StartsWith ("S$")));
		Send (rival, "D");
		Assert.True (Avatar () == null);
		Assert.Equal (23, MyGun.extraBulletCount);
	}

	[Fact]
	public void EachMessageFormIsParsedIntoItsAvatarsAction()
	{
		Participant rival = Round ("p_x"), other = Room.AddParticipant ("p_y", "Other");
		Send (rival, "S$-150$25$-3050$C");
		PlayerAvatar av = Avatar ();
		Assert.Equal (new Vector3 (-1.5f, 0.25f, -30.5f), av.destinationPoint);
		Assert.True (av.isCrouching);
		Send (other, "S$500$0$-3000$V");
		PlayerAvatar av2 = UnityEngine.Object.FindObjectsOfType<PlayerAvatar> ().Single (a => a.playerID == "p_y");
		Assert.Equal ("Akıncı", av2.name);
		Send (rival, "H$1250");
		Assert.Equal (87.5f, av.health);
		Send (rival, "H$0$100$0$p_y$2050");
		Assert.Equal (79.5f, av2.health);
		Send (rival, "D$p_y");
		Assert.Same (av2.gameObject, av.dipcikTargetObject);
		Send (rival, "D$p_y$3000");
		Assert.Equal (49.5f, av2.health);
		Send (rival, "J$0$0$0");
		Assert.True (av.anim.GetBool ("Jump"));
		Send (rival, "AJ");
		Assert.True (av.myBody.velocity.y > 0);
		Send (rival, "C");
		Assert.True (av.anim.GetBool ("Fall"));
		Send (rival, "X");
		Send (other, "K$p_x");
		Assert.True (av.isDead);
		Assert.Empty (EngineHost.errors);
	}

	[Fact]
	public void TheRoomCountsAsLostAfterTenSecondsWithoutAStatus()
	{
		Participant rival = Round ("p_x");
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
