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
}
