using System;
using System.Collections.Generic;
using UnityEngine;

// The levels: the chapter maps, the main missions and the side missions' scenes.
public static partial class Scenes
{
	static readonly Dictionary<string, Action<string>> levels = new Dictionary<string, Action<string>> {
	};
}
