using System;
using System.Collections.Generic;
using UnityEngine;

// The side missions' scenes, the shops, the seclusion and the story scene, and the chapter maps' mission starters.
public static partial class Scenes
{
	static readonly Dictionary<string, Action<string>> missionScenes = new Dictionary<string, Action<string>> {
	};
}
