using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// What the engine and the device do around the game: set-up, the frame loop, and the player's touches as typed commands.
public static class Device
{
	public const float SettleSeconds = 0.25f;

	public static bool HasQuit { get { return EngineHost.quitRequested; } }

	public static void Setup(string dataDir)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		EngineHost.Reset ();
		Application.platform = RuntimePlatform.Android;
		if (dataDir != null) {
			Application.persistentDataPath = Path.GetFullPath (dataDir);
		}
		Application.streamingAssetsPath = Path.Combine (AppContext.BaseDirectory, "StreamingAssets");
		EngineHost.sceneBuilder = Scenes.Build;
	}

	public static void Start()
	{
		EngineHost.LoadScene ("Scenes/StartupScene");
		EngineHost.Run (1f);
	}

	public static string Command(string line)
	{
		string[] parts = line.Trim ().Split (new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) {
			return string.Empty;
		}
		string arg = parts.Length > 1 ? parts [1] : null;
		string rest = parts.Length > 2 ? parts [2] : null;
		switch (parts [0]) {
		case "screen":
			return Screen ();
		case "click":
			return arg == null ? "click what?\n" : Click (arg, rest);
		case "wait":
			EngineHost.Run (float.Parse (arg ?? "1", CultureInfo.InvariantCulture));
			return string.Empty;
		case "press":
			KeyCode key;
			if (Enum.TryParse (arg, out key)) {
				Input.PressKey (key);
			} else {
				Input.PressButton (arg);
			}
			EngineHost.Run (SettleSeconds);
			return string.Empty;
		case "axis":
			Input.SetAxis (arg, float.Parse (rest ?? "0", CultureInfo.InvariantCulture));
			return string.Empty;
		case "tap":
			return Tap (arg);
		case "drag":
			Fingers (new[] { Centre }, new Vector2 (float.Parse (arg ?? "0", CultureInfo.InvariantCulture), float.Parse (rest ?? "0", CultureInfo.InvariantCulture)));
			return string.Empty;
		case "pinch":
			float spread = float.Parse (arg ?? "0", CultureInfo.InvariantCulture) / 2;
			Fingers (new[] { Centre - new Vector2 (200, 0), Centre + new Vector2 (200, 0) }, new Vector2 (-spread, 0), new Vector2 (spread, 0));
			return string.Empty;
		case "where":
			GameObject go = Find (arg);
			return go ? arg + ": " + go.transform.position + "\n" : "no " + arg + " here\n";
		case "quit":
			EngineHost.Quit ();
			return string.Empty;
		}
		return "unknown command: " + parts [0] + "\n";
	}

	static string Screen()
	{
		StringBuilder sb = new StringBuilder ();
		sb.Append ("scene ").Append (EngineHost.sceneName).Append ('\n');
		if (!Scenes.HasBuilder (EngineHost.sceneName)) {
			sb.Append ("(this scene has no builder yet: it loads empty)\n");
		}
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text> ()) {
			if (t.enabled && !string.IsNullOrEmpty (t.text)) {
				sb.Append (t.name).Append (": ").Append (t.text).Append ('\n');
			}
		}
		foreach (Hittable h in UnityEngine.Object.FindObjectsOfType<Hittable> ()) {
			if (h.healthBarImage && h.healthBarImage.activeInHierarchy && h.healthBarImage.GetComponent<Image> ()) {
				sb.Append (h.healthBarImage.name).Append (": ").Append (h.healthBarImage.transform.localScale.x.ToString ("0.##", CultureInfo.InvariantCulture)).Append ('\n');
			}
		}
		StringBuilder buttons = new StringBuilder ();
		foreach (Selectable b in UnityEngine.Object.FindObjectsOfType<Selectable> ()) {
			if (b.enabled) {
				buttons.Append (buttons.Length > 0 ? ", " : "buttons: ").Append (b.name).Append (b.interactable ? "" : " (disabled)");
				if (b is Toggle) {
					buttons.Append (((Toggle)b).isOn ? " (on)" : " (off)");
				} else if (b is Slider) {
					buttons.Append (" (").Append (((Slider)b).value.ToString (CultureInfo.InvariantCulture)).Append (')');
				}
			}
		}
		if (buttons.Length > 0) {
			sb.Append (buttons).Append ('\n');
		}
		return sb.ToString ();
	}

	// Presses a widget on the screen, active and interactable, by its name or by the handler that its scene wires to it.
	static string Click(string name, string arg)
	{
		foreach (Selectable w in UnityEngine.Object.FindObjectsOfType<Selectable> ()) {
			string[] call;
			Scenes.calls.TryGetValue (w, out call);
			bool byHandler = call != null && call [0] == name && (call [1] == null || call [1] == arg);
			if (!w.isActiveAndEnabled || !w.interactable || (w.name != name && !byHandler)) {
				continue;
			}
			try {
				if (w is Toggle) {
					((Toggle)w).isOn = !((Toggle)w).isOn;
				} else if (w is Slider) {
					((Slider)w).value = float.Parse (arg ?? "0", CultureInfo.InvariantCulture);
				} else if (w is InputField) {
					((InputField)w).text = arg ?? "";
					((InputField)w).onEndEdit.Invoke (((InputField)w).text);
				} else {
					((Button)w).onClick.Invoke ();
				}
			} catch (Exception e) {
				Debug.LogError (e.InnerException ?? e);
			}
			if (w is Button && !HasQuit) {
				Touch (w.transform.position); // the finger that pressed the button lifts there: the game's touch code sees it too
			}
			EngineHost.Run (SettleSeconds);
			return string.Empty;
		}
		return "nothing to press here: " + name + "\n";
	}

	static string Tap(string name)
	{
		GameObject go = Find (name);
		Camera cam = Camera.main ?? (Camera.allCameras.Length > 0 ? Camera.allCameras [0] : null);
		if (!go || !cam) {
			return "no " + name + " here\n";
		}
		Touch (cam.WorldToScreenPoint (go.transform.position));
		EngineHost.Run (SettleSeconds);
		return string.Empty;
	}

	// A short touch at p: down for a frame, lifted the next.
	static void Touch(Vector3 p)
	{
		Input.SetTouches (new Touch { fingerId = 0, position = p, phase = TouchPhase.Began });
		EngineHost.Frame ();
		Input.SetTouches (new Touch { fingerId = 0, position = p, phase = TouchPhase.Ended });
		EngineHost.Frame ();
		Input.SetTouches ();
	}

	static Vector2 Centre { get { return new Vector2 (UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2); } }

	// Fingers down at `from`, each moved by its `move` over ten frames, then lifted.
	static void Fingers(Vector2[] from, params Vector2[] move)
	{
		for (int f = 0; f <= 11; f++) {
			Touch[] t = new Touch[from.Length];
			for (int i = 0; i < t.Length; i++) {
				t [i] = new Touch { fingerId = i, position = from [i] + move [i] * (Mathf.Min (f, 10) / 10f), deltaPosition = f > 0 && f < 11 ? move [i] * 0.1f : new Vector2 (),
					phase = f == 0 ? TouchPhase.Began : f == 11 ? TouchPhase.Ended : TouchPhase.Moved };
			}
			Input.SetTouches (t);
			EngineHost.Frame ();
		}
		Input.SetTouches ();
		EngineHost.Run (SettleSeconds);
	}

	// The newest object of that name.
	public static GameObject Find(string name)
	{
		GameObject found = null;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform> ()) {
			if (t.name == name) {
				found = t.gameObject;
			}
		}
		return found;
	}
}
