// Stand-in for the engine's Application (no engine is served here): settings from ProjectSettings.asset.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
        Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34, Unknown = 42
    }

    public static class Application
    {
        static string company, product, bundleVersion, dataPath;

        public static string companyName { get { ReadSettings(); return company; } }
        public static string productName { get { ReadSettings(); return product; } }
        public static string version { get { ReadSettings(); return bundleVersion; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The user's config folder / company / product, created on read. The setter is stand-in-only:
        /// the host (tests) points it at another folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                // On Windows the folder is under the roaming ApplicationData folder, and on Linux
                // under the user's config folder. Unity uses LocalLow on Windows and a unity3d
                // folder under the config folder on Linux.
                string path = dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), companyName, productName);
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataPath = value; }
        }

        /// <summary>
        /// This always gives a player value, unlike Unity, which reports WindowsEditor, OSXEditor
        /// or LinuxEditor when run in the editor.
        /// </summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer :
            OperatingSystem.IsAndroid() ? RuntimePlatform.Android :
            OperatingSystem.IsIOS() ? RuntimePlatform.IPhonePlayer : RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only these languages are told apart here. Others that Unity names, such as
                // Arabic or Swedish, come out as Unknown.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "zh": return SystemLanguage.Chinese;
                    case "nl": return SystemLanguage.Dutch;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "pl": return SystemLanguage.Polish;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "en": case "iv": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        static void ReadSettings()
        {
            if (bundleVersion != null)
                return;
            company = product = "";
            string ver = "";
            foreach (string line in ProjectPaths.ReadLines(Path.Combine("ProjectSettings", "ProjectSettings.asset")))
            {
                if (line.StartsWith("  companyName:"))
                    company = line.Substring(14).Trim();
                else if (line.StartsWith("  productName:"))
                    product = line.Substring(14).Trim();
                else if (line.StartsWith("  bundleVersion:"))
                    ver = line.Substring(16).Trim();
            }
            bundleVersion = ver;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
