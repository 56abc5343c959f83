// Stand-in for UnityEngine's Screen, QualitySettings, Cursor and RenderSettings (the Unity engine isn't here): values stored.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        static int level = -1;
        static string PrefsPath { get { return System.IO.Path.Combine(Application.persistentDataPath, "quality-level"); } }
        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        internal static void EngineReset() { level = -1; }

        // The player keeps the chosen level across runs, as Unity's player prefs do.
        public static int GetQualityLevel()
        {
            if (level < 0 && !(System.IO.File.Exists(PrefsPath) && int.TryParse(System.IO.File.ReadAllText(PrefsPath), out level))) level = 3;
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = System.Math.Max(0, System.Math.Min(5, index));
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(PrefsPath, level.ToString());
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }
}
