using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The scenes that the game loads, each the plainest one that lets its jobs run, wired as its inspector would be.
public static partial class Scenes
{
	static readonly Dictionary<string, Action> builders = new Dictionary<string, Action> {
		{ "Scenes/StartupScene", StartupScene },
		{ "Scenes/MainMenuScene", MainMenuScene },
		{ "Scenes/Curcuna", Curcuna },
	};

	// What each widget calls, as its scene wires it: the handler's name, and the fixed argument it passes, if any.
	public static readonly Dictionary<Selectable, string[]> calls = new Dictionary<Selectable, string[]> ();

	public static bool HasBuilder(string name)
	{
		return name != null && (builders.ContainsKey (name) || levels.ContainsKey (name) || missionScenes.ContainsKey (name));
	}

	public static void Build(string name)
	{
		Action builder;
		Action<string> level;
		if (builders.TryGetValue (name, out builder)) {
			builder ();
		} else if (levels.TryGetValue (name, out level) || missionScenes.TryGetValue (name, out level)) {
			level (name);
		}
	}

	public static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject (name);
		if (parent) {
			go.transform.SetParent (parent, false);
		}
		go.SetActive (active);
		return go;
	}

	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		return Make (name, parent).AddComponent<T> ();
	}

	// An unset public field of a UI, GameObject or component type gets a new object named after the field.
	public static void Wire(Component c, Transform parent)
	{
		foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
			UnityEngine.Object value = f.GetValue (c) as UnityEngine.Object;
			if (value) {
				continue;
			}
			bool prefab = f.Name.IndexOf ("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
			if (f.FieldType == typeof (GameObject)) {
				f.SetValue (c, Make (f.Name, parent, !prefab));
			} else if (f.FieldType == typeof (Transform)) {
				f.SetValue (c, Make (f.Name, parent).transform);
			} else if (typeof (Component).IsAssignableFrom (f.FieldType) && (f.FieldType.Namespace == "UnityEngine.UI" || f.FieldType == typeof (AudioSource))) {
				Component widget = Make (f.Name, parent, !prefab).AddComponent (f.FieldType);
				f.SetValue (c, widget);
				string handler = char.ToUpper (f.Name [0]) + f.Name.Substring (1) + "Clicked";
				if (widget is Button && c.GetType ().GetMethod (handler) != null) {
					OnClick ((Button)widget, c, handler);
				}
			}
		}
	}

	static Chapter Chapter(string key, string scene, params Mission[] missions)
	{
		return new Chapter { nameKey = key + "_name", descriptionKey = key + "_desc", sceneFileName = scene, missions = missions };
	}

	static Mission Mission(string key, string scene, int gangs, int parkours)
	{
		return new Mission { nameKey = key + "_name", descriptionKey = key + "_desc", sceneFile = scene, requiredGangsCleared = gangs, requiredParkoursDone = parkours };
	}

	static GunItem Gun(string id, int akce, float damage, float range, int clipSize)
	{
		return new GunItem { id = id, akceToPurchase = akce, damage = damage, range = range, soundRange = range + 10, clipSize = clipSize };
	}

	static void StartupScene()
	{
		GameObject root = Make ("Startup", null, false);
		StartupManager startup = root.AddComponent<StartupManager> ();
		startup.permisText = Make<Text> ("permisText", root.transform);

		GameObject loaderObject = Make ("SceneLoader", null, false);
		SceneLoader loader = loaderObject.AddComponent<SceneLoader> ();
		loader.chapters = new[] {
			Chapter ("chapter_ciftlik", "Scenes/CiftlikScene", Mission ("mission_ciftlik", "Scenes/CiftlikScene", 0, 0)),
			Chapter ("chapter_rami", "Scenes/RamiMainScene",
				Mission ("mission_rami_find", "Scenes/RamiFindScene", 0, 0),
				Mission ("mission_rami_throw", "Scenes/RamiThrowScene", 1, 0),
				Mission ("mission_rami_dipcik", "Scenes/RamiDipcikScene", 2, 1)),
			Chapter ("chapter_samatya", "Scenes/SamatyaMainScene", Mission ("mission_samatya_find", "Scenes/SamatyaFindScene", 0, 0)),
		};
		loader.gunItems = new[] {
			Gun ("Kubur", 0, 60, 25, 6),
			Gun ("Tufek", 600, 80, 35, 6),
			Gun ("Mavzer", 1800, 100, 45, 5),
			Gun ("Martini", 4000, 120, 55, 8),
		};

		GameObject locObject = Make ("LocalizationManager", null, false);
		locObject.AddComponent<LocalizationManager> ();
		GameObject gpgObject = Make ("GPGController", null, false);
		gpgObject.AddComponent<GPGController> ();

		locObject.SetActive (true);
		loaderObject.SetActive (true);
		gpgObject.SetActive (true);
		root.SetActive (true);
	}

	// A button that calls target's handler (NAMEClicked unless named), with its fixed argument if it has one.
	static Button Button(string name, Transform parent, Component target, string handler = null, string arg = null)
	{
		Button b = Make<Button> (name, parent);
		b.gameObject.AddComponent<Image> ();
		if (target) {
			OnClick (b, target, handler ?? name + "Clicked", arg);
		}
		return b;
	}

	static void OnClick(Button b, Component target, string handler, string arg = null)
	{
		MethodInfo m = target.GetType ().GetMethod (handler);
		b.onClick.AddListener (() => m.Invoke (target, arg == null ? null : new object[] { arg }));
		calls [b] = new[] { handler, arg };
	}

	static void Buttons(Component target, Transform parent, params string[] names)
	{
		foreach (string n in names) {
			Button (n, parent, target);
		}
	}

	static void MainMenuScene()
	{
		GameObject root = Make ("MainMenu", null, false);
		MainMenuController menu = root.AddComponent<MainMenuController> ();
		Transform canvas = Make ("Canvas").transform;

		Transform main = (menu.mainPanel = Make ("mainPanel", canvas)).transform;
		Buttons (menu, main, "StartButton", "OnlineButton", "SettingsButton", "LanguageButton", "PurchasesButton", "UserButton", "SignOutButton", "SaveToCloudButton", "ExitButton");
		menu.akceUI = Make ("akceUI", canvas);
		menu.akceText = Make<Text> ("akceText", menu.akceUI.transform);
		menu.experUI = Make ("experUI", canvas);
		menu.experText = Make<Text> ("experText", menu.experUI.transform);
		menu.saveToCloudButton = main.Find ("SaveToCloudButton").GetComponent<Button> ();
		menu.userButtonText = Make<Text> ("userButtonText", main.Find ("UserButton"));

		Transform modes = (menu.modeSelectionPanel = Make ("modeSelectionPanel", canvas)).transform;
		Buttons (menu, modes, "OfflineGoButton", "BackFromModeSelectionButton");
		Transform single = (menu.singleModeSelectionPanel = Make ("singleModeSelectionPanel", canvas)).transform;
		Buttons (menu, single, "StoryButton", "TutorialGoButton", "HuntButton", "SingleModeSelectionBackButton");
		Transform story = (menu.storyMainPanel = Make ("storyMainPanel", canvas)).transform;
		Buttons (menu, story, "StoryContinueButton", "StoryChaptersButton", "StoryMainPanelBackButton");

		Transform chapters = (menu.chaptersPanel = Make ("chaptersPanel", canvas)).transform;
		menu.chapterNameText = Make<Text> ("chapterNameText", chapters);
		menu.chapterDescText = Make<Text> ("chapterDescText", chapters);
		menu.missionsLabelText = Make<Text> ("missionsLabelText", chapters);
		menu.missionNameText = Make<Text> ("missionNameText", chapters);
		menu.missionDescText = Make<Text> ("missionDescText", chapters);
		menu.previousChapterButton = Button ("PreviousChapterButton", chapters, menu);
		menu.nextChapterButton = Button ("NextChapterButton", chapters, menu);
		menu.enterChapterButton = Button ("EnterChapterButton", chapters, menu);
		menu.previousMissionButton = Button ("PreviousMissionButton", chapters, menu);
		menu.nextMissionButton = Button ("NextMissionButton", chapters, menu);
		menu.enterMissionButton = Button ("EnterMissionButton", chapters, menu);
		Button ("ChaptersBackButton", chapters, menu);

		Transform settings = (menu.settingsPanel = Make ("settingsPanel", canvas)).transform;
		menu.settingDescText = Make<Text> ("settingDescText", settings);
		menu.musicVolumeSlider = Slider ("musicVolumeSlider", settings, 0, 10, menu.MusicVolumeChanged);
		menu.cameraSpeedSlider = Slider ("cameraSpeedSlider", settings, 0.2f, 3, menu.CameraSpeedChanged);
		menu.minEnemiesSlider = Slider ("minEnemiesSlider", settings, 1, 15, menu.MinEnemiesChanged);
		menu.minEnemiesValText = Make<Text> ("minEnemiesValText", settings);
		menu.maxEnemiesSlider = Slider ("maxEnemiesSlider", settings, 1, 15, menu.MaxEnemiesChanged);
		menu.maxEnemiesValText = Make<Text> ("maxEnemiesValText", settings);
		menu.cameraAutoRotateToggle = Toggle ("cameraAutoRotateToggle", settings, menu.CameraAutoRotateToggleValueChanged);
		menu.autoAimToggle = Toggle ("autoAimToggle", settings, menu.AutoAimToggleValueChanged);
		menu.autoAimToggle.gameObject.SetActive (false);
		menu.pcModeFiringToggle = Toggle ("pcModeFiringToggle", settings, menu.PCModeFiringToggleValueChanged);
		menu.showFPSToggle = Toggle ("showFPSToggle", settings, menu.ShowFPSToggleValueChanged);
		menu.runWalkToggleToggle = Toggle ("runWalkToggleToggle", settings, menu.RunWalkToggleToggleValueChanged);
		menu.qualityButtons = new Button[QualitySettings.names.Length];
		for (int i = 0; i < menu.qualityButtons.Length; i++) {
			menu.qualityButtons [i] = Button ("Quality" + QualitySettings.names [i] + "Button", settings, menu);
			Make<Text> ("Label", menu.qualityButtons [i].transform);
		}
		Buttons (menu, settings, "ResetButton", "BackFromSettingsButton");

		Buttons (menu, (menu.sureToResetPanel = Make ("sureToResetPanel", canvas)).transform, "ResetSureButton", "ResetCancelButton");
		Buttons (menu, (menu.sureToExitPanel = Make ("sureToExitPanel", canvas)).transform, "SureExitButton", "BackFromExitButton");
		Buttons (menu, (menu.languagePanel = Make ("languagePanel", canvas)).transform, "EnglishButton", "TurkishButton", "ArabicButton", "ChineseButton", "IndoButton",
			"JapaneseButton", "KoreanButton", "PortugueseButton", "RussianButton", "SpanishButton", "LanguageBackButton");

		Transform purchases = (menu.purchasesPanel = Make ("purchasesPanel", canvas)).transform;
		string[] products = { "zaptiye_iap_full", "zaptiye_iap_autoaim", "zaptiye_iap_exper1", "zaptiye_iap_exper2", "zaptiye_iap_akce1", "zaptiye_iap_akce2" };
		menu.productButtons = new GameObject[products.Length];
		for (int i = 0; i < products.Length; i++) {
			menu.productButtons [i] = Button (products [i], purchases, menu, "ProductButtonClicked", products [i]).gameObject;
		}
		menu.productDescText = Make<Text> ("productDescText", purchases);
		menu.buyButtonIAP = Button ("BuyButtonIAP", purchases, menu, "BuyButtonIAPClicked");
		menu.autoAimTryButton = Button ("AutoAimTryButton", purchases, menu);
		Button ("RestorePurchases", purchases, menu, "RestorePurchases");
		Buttons (menu, purchases, "BackFromPurchasesButton");

		Buttons (menu, (menu.quickMatchPanel = Make ("quickMatchPanel", canvas)).transform, "GoToOnlineBattleButton", "QuickMatchBackButton");
		Buttons (menu, (menu.matchWaitingPanel = Make ("matchWaitingPanel", canvas)).transform, "MatchWaitingExitButton");
		menu.loadingWheel = Make ("loadingWheel", canvas);
		menu.bgMusicSource = Make<AudioSource> ("bgMusicSource", root.transform);
		Wire (menu, canvas);
		root.SetActive (true);
	}

	static Slider Slider(string name, Transform parent, float min, float max, Action changed)
	{
		Slider s = Make<Slider> (name, parent);
		s.minValue = min;
		s.maxValue = max;
		s.onValueChanged.AddListener (v => changed ());
		calls [s] = new[] { changed.Method.Name, null };
		return s;
	}

	static Toggle Toggle(string name, Transform parent, Action changed)
	{
		Toggle t = Make<Toggle> (name, parent);
		t.onValueChanged.AddListener (v => changed ());
		calls [t] = new[] { changed.Method.Name, null };
		return t;
	}
}
