using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// A fresh start of Play for each test: the game's statics as a new process has them, a new save folder (where its room clients meet).
public static class Fresh
{
	static readonly List<KeyValuePair<FieldInfo, object>> initialStatics = new List<KeyValuePair<FieldInfo, object>> ();

	static Fresh()
	{
		foreach (Type t in typeof (TheGame).Assembly.GetTypes ()) {
			foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters) {
					initialStatics.Add (new KeyValuePair<FieldInfo, object> (f, f.GetValue (null)));
				}
			}
		}
	}

	public static string NewDataDir()
	{
		string dir = Path.Combine (Path.GetTempPath (), "zaptiye-test-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (dir);
		return dir;
	}

	// Sets up the device as Play does, on dataDir (a new one when null), without starting the game.
	public static string Setup(string dataDir = null)
	{
		foreach (KeyValuePair<FieldInfo, object> s in initialStatics) {
			s.Key.SetValue (null, s.Value);
		}
		dataDir = dataDir ?? NewDataDir ();
		Device.Setup (dataDir);
		GooglePlayGames.RealTimeClient.folder = Path.Combine (dataDir, "rooms");
		return dataDir;
	}

	// Starts Play as a player would: the StartupScene, then the main menu.
	public static string Start(string dataDir = null)
	{
		dataDir = Setup (dataDir);
		Device.Start ();
		return dataDir;
	}

	// A new game: the save as `save` leaves it, then the main menu's start (the tutorial) or another level, with the random draws fixed.
	public static void Level(Action<TheGame> save = null, string scene = null)
	{
		Start ();
		UnityEngine.Random.InitState (7);
		if (save != null) {
			save (TheGame.instance);
		}
		if (scene == null) {
			Device.Command ("click StartButtonClicked");
		} else {
			SceneLoader.instance.LoadScene (scene);
		}
		EngineHost.Run (1);
	}

	// The game as its save file has it.
	public static TheGame Saved()
	{
		TheGame saved = new TheGame ();
		saved.LoadTheGame ();
		return saved;
	}

	public static string Screen()
	{
		return Device.Command ("screen");
	}

	public static void Click(params string[] names)
	{
		foreach (string n in names) {
			Device.Command ("click " + n);
		}
	}

	// What the clicks write: the screen (standard output) and the game's log (standard error).
	public static string Written(params string[] clicks)
	{
		TextWriter stdout = Console.Out, stderr = Console.Error;
		StringWriter written = new StringWriter ();
		Console.SetOut (written);
		Console.SetError (written);
		try {
			Click (clicks);
		} finally {
			Console.SetOut (stdout);
			Console.SetError (stderr);
		}
		return written.ToString ();
	}
}
