// Stand-in for UnityEngine's Application (the Unity engine isn't here): platform and paths, settable by the host; the language, the machine's.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor,
        WebGLPlayer, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Chinese, Czech, Danish, Dutch, English, Finnish, French, German, Greek, Hebrew,
        Indonesian, Italian, Japanese, Korean, Norwegian, Polish, Portuguese, Romanian, Russian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Zaptiye");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static SystemLanguage systemLanguage { get { return Language(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName); } }
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() { EngineHost.Quit(); }

        static SystemLanguage Language(string code)
        {
            switch (code)
            {
                case "tr": return SystemLanguage.Turkish;
                case "ar": return SystemLanguage.Arabic;
                case "zh": return SystemLanguage.Chinese;
                case "id": return SystemLanguage.Indonesian;
                case "ja": return SystemLanguage.Japanese;
                case "ko": return SystemLanguage.Korean;
                case "pt": return SystemLanguage.Portuguese;
                case "ru": return SystemLanguage.Russian;
                case "es": return SystemLanguage.Spanish;
                default: return SystemLanguage.English;
            }
        }
    }
}
