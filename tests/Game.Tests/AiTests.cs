using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Fresh;

public class AiTests
{
	static ThirPersonCharacter Player { get { return TPSGameController.thePlayer; } }
	static Hittable Health { get { return Player.GetComponent<Hittable> (); } }

	static T Npc<T>(string name) where T : Component
	{
		return Device.Find (name).GetComponent<T> ();
	}

	static Vector3 At(string name)
	{
		return Device.Find (name).transform.position;
	}

	static float Apart(string a, string b)
	{
		return Vector3.Distance (At (a), At (b));
	}

	static void Put(Vector3 p, float seconds)
	{
		Player.transform.position = p;
		EngineHost.Run (seconds);
	}

	[Fact]
	public void AShotAlertsTheEnemiesTheyComeSeeThePlayerAndShootHim()
	{
		Level ();
		Enemy far = Npc<Enemy> ("Enemy2");
		float before = Apart ("Enemy2", "Player");
		Assert.False (far.isAlerted);
		Device.Command ("tap Enemy1");
		EngineHost.Run (8);
		Assert.True (far.isAlerted);
		Assert.True (Apart ("Enemy2", "Player") < before - 10);
		Assert.True (Health.hitPoints < 80);
	}

	[Fact]
	public void AnEnemyWakesWithinReachOfThePlayerAndSleepsBeyondIt()
	{
		Level ();
		Enemy e = Npc<Enemy> ("Enemy4");
		Assert.False (e.enabled || e.myAgent.enabled || e.meGunner.enabled || e.meHittable.enabled);
		Put (new Vector3 (-70, 0, -79), 1.1f);
		Assert.True (e.enabled && e.myAgent.enabled && e.meGunner.enabled && e.meHittable.enabled);
		Put (new Vector3 (-70, 0, -81), 1.1f);
		Assert.False (e.enabled || e.myAgent.enabled || e.meGunner.enabled);
	}

	[Fact]
	public void AnEnemySeesAheadWithinItsRangeNotBehindNorThroughWallsAndHalfAsFarACrouchingPlayer()
	{
		Level ();
		Enemy far = Npc<Enemy> ("Enemy2"), near = Npc<Enemy> ("Enemy1");
		Func<Enemy, float, float, bool> sees = (e, x, z) => {
			Player.transform.position = new Vector3 (x, 0, z);
			return e.DoIHaveAVisualOnPlayer ();
		};
		Assert.True (sees (far, 12, 67));
		Assert.False (sees (far, 12, 77));
		Assert.False (sees (far, 12, 22));
		Assert.True (sees (near, 5, 15));
		Assert.False (sees (near, -5, 15));
		Device.Command ("click CrouchButtonClicked");
		Assert.True (sees (far, 12, 47));
		Assert.False (sees (far, 12, 57));
	}

	[Fact]
	public void AnEnemyThatLosesThePlayerGoesToWhereItLastSawHim()
	{
		Level ();
		Put (new Vector3 (5, 0, 20), 2);
		Assert.True (Npc<Enemy> ("Enemy1").iHaveSeenThePlayerOnce);
		Put (new Vector3 (-3, 0, 6), 5);
		Assert.True (Vector3.Distance (At ("Enemy1"), new Vector3 (5, 0, 20)) < 1);
	}

	[Fact]
	public void ARunnerFleesFromGunfireAndSurrendersWhenItsLeaderFalls()
	{
		Level ();
		Enemy runner = Npc<Enemy> ("Enemy5");
		for (int i = 0; i < 3; i++) {
			Device.Command ("tap Enemy1");
			EngineHost.Run (2);
		}
		Assert.True (Npc<Hittable> ("Enemy1").isDead && runner.isSurrendered);
		Vector3 stop = At ("Enemy5");
		Assert.True (stop.magnitude > 35);
		EngineHost.Run (3);
		Assert.Equal (stop, At ("Enemy5"));
		Assert.Null (runner.GetComponent<NavMeshAgent> ());
	}

	[Fact]
	public void ADeadEnemyFallsAsARagdollAndLeavesAHealthBoxThatHeals()
	{
		Level ();
		Hittable e = Npc<Hittable> ("Enemy1");
		e.ReceiveDamage (1000);
		EngineHost.Run (1);
		Assert.True (e.upperVisiblePoint.transform.position.y < 0.3f);
		Assert.False (e.GetComponent<NavMeshAgent> () || e.GetComponent<Gunner> () || e.GetComponent<Collider> ());
		GameObject box = Device.Find ("HealthBox(Clone)");
		Health.hitPoints = 50;
		Put (box.transform.position + Vector3.down * 1.8f, 0.2f);
		Assert.Equal (75, Health.hitPoints, 1);
		Assert.Null (Device.Find ("HealthBox(Clone)"));
	}

	[Fact]
	public void NewEnemiesComeAtFarSpawnPointsAndInTheEndlessHuntGrowWithTheScore()
	{
		Level (null, "Scenes/TownScene");
		Func<Enemy[]> produced = () => UnityEngine.Object.FindObjectsOfType<Enemy> ().Where (x => x.name == "ProducedEnemy(Clone)").ToArray ();
		EngineHost.Run (3);
		Enemy first = produced () [0];
		Player.score = 20;
		EngineHost.Run (3);
		Enemy later = produced ().Last ();
		Assert.All (produced (), x => Assert.True (x.transform.position.magnitude > 70 && UnityEngine.Object.FindObjectsOfType<EnemySpawnPoint> ().Any (p => p.transform.position == x.transform.position)));
		Assert.Equal (new[] { 10f, 20, 100, 40 }, new[] { first.meGunner.gunDamage, first.meGunner.gunRange, first.meHittable.hitPoints, first.visualRange });
		Assert.Equal (new[] { 15f, 30, 120, 50 }, new[] { later.meGunner.gunDamage, later.meGunner.gunRange, later.meHittable.hitPoints, later.visualRange });
		Assert.Equal (0.01f, later.meGunner.missPerMeter, 4);
	}

	[Fact]
	public void TheAllyClosesOnTheEnemyItSeesShootsItHealsAndFollowsThePlayer()
	{
		Level ();
		Ally ally = Npc<Ally> ("Ally");
		Hittable enemy = Npc<Hittable> ("Enemy4");
		Put (new Vector3 (-45, 0, -50), 3);
		Assert.Equal (enemy.GetComponent<Enemy> (), ally.enemyToAttack);
		Assert.True (Apart ("Ally", "Enemy4") < 20);
		float lowest = 100;
		for (int i = 0; i < 12; i++) {
			EngineHost.Run (1);
			lowest = Mathf.Min (lowest, ally.meHittable.hitPoints);
		}
		Assert.True (enemy.isDead && lowest < 90 && ally.meHittable.hitPoints >= 90);
		EngineHost.Run (6);
		Assert.True (Apart ("Ally", "Player") < 6);
	}

	[Fact]
	public void CiviliansWalkSitAndTurnToThePlayerAndTakeFrightAtAShot()
	{
		Level ();
		Civilian walker = Npc<Civilian> ("Civilian1"), sitter = Npc<Civilian> ("Civilian2"), watcher = Npc<Civilian> ("Civilian3");
		EngineHost.Run (2);
		Assert.True (walker.anim.GetBool ("isWalking") && sitter.anim.GetBool ("isSitting") && At ("Civilian2") == sitter.startingPosition);
		Assert.InRange (Vector3.Angle (watcher.transform.forward, Vector3.Scale (At ("Player") - At ("Civilian3"), new Vector3 (1, 0, 1))), 0, 1);
		float before = Apart ("Civilian1", "Player");
		Device.Command ("tap Enemy1");
		EngineHost.Run (2);
		Assert.True (walker.anim.GetBool ("isRunning") && Apart ("Civilian1", "Player") > before + 3);
		Assert.True (sitter.anim.GetBool ("isAfraid") && watcher.anim.GetBool ("isAfraid") && sitter.hasFearFor > 0);
	}

	[Fact]
	public void AFreeHorseWalksItsRouteToAndFroWithItsCartInTow()
	{
		Level ();
		Transform horse = Device.Find ("FreeHorse").transform, cart = Device.Find ("Cart").transform;
		EngineHost.Run (5);
		Assert.True (horse.position.z > -15);
		EngineHost.Run (6);
		Assert.True (horse.position.z < -15);
		Assert.InRange (Vector3.Distance (cart.position, At ("CartAnchor")), 2, 3);
		Assert.NotEqual (Quaternion.identity, Device.Find ("LeftWheel").transform.localRotation);
	}

	[Fact]
	public void WalkingIntoTheAmbushWakesTheGhostThatSendsItsMenAndIsGone()
	{
		Level ();
		Put (new Vector3 (0, 0, -40), 0.5f);
		Device.Command ("axis Vertical -1");
		EngineHost.Run (1.5f);
		Device.Command ("axis Vertical 0");
		EngineHost.Run (8);
		Enemy[] men = UnityEngine.Object.FindObjectsOfType<Enemy> ().Where (x => x.name == "GhostEnemy(Clone)").ToArray ();
		Assert.Equal (2, men.Length);
		Assert.All (men, x => Assert.True (x.transform.position.z > -88));
		Assert.Null (Device.Find ("Ghost"));
	}

	[Fact]
	public void PickupsGiveBulletsKnivesAndHealthUpToTheirLimitsAndStayWhenNotNeeded()
	{
		Level ();
		Put (At ("HealPickup") + Vector3.down * 0.5f, 0.2f);
		Assert.NotNull (Device.Find ("HealPickup"));
		Player.knifeCount = 5;
		Health.hitPoints = 50;
		foreach (string name in new[] { "AmmoPickup", "KnifePickup", "HealPickup" }) {
			Put (At (name) + Vector3.down * 0.5f, 0.2f);
			Assert.Null (Device.Find (name));
		}
		Assert.Equal (new[] { 18, 6, 75 }, new[] { Player.meGunner.extraBulletCount, Player.knifeCount, (int)Health.hitPoints });
	}

	[Fact]
	public void TheMovingPlatformCarriesThePlayerAndHeStepsOffWithItsSpeedThenStops()
	{
		Level ();
		float from = At ("Deck").z;
		Put (At ("Deck") + Vector3.up * 0.1f, 2);
		Assert.Equal (Device.Find ("PlatformTrigger"), Player.meMover.platformedObject);
		Assert.InRange (Vector3.Scale (At ("Player") - At ("MovingPlatform"), new Vector3 (1, 0, 1)).magnitude, 0, 0.5f);
		Assert.True (At ("Player").z > from + 8);
		Put (At ("Player") + Vector3.right * 5, 0.1f);
		Assert.Null (Player.meMover.platformedObject);
		Assert.True (Player.GetComponent<Rigidbody> ().velocity.magnitude > 3);
		EngineHost.Run (2);
		Vector3 off = At ("Player");
		EngineHost.Run (1);
		Assert.Equal (off, At ("Player"));
	}
}
