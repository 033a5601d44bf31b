// Stand-in helper (no engine is served here): finds the project folder the engine would run from.
using System;
using System.IO;

namespace UnityEngine
{
    internal static class ProjectPaths
    {
        static string root;

        public static string Root => root ??= Find(AppContext.BaseDirectory) ?? Find(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory();
        public static string Resources => Path.Combine(Root, "Assets", "Resources");

        public static string[] ReadLines(string relativePath)
        {
            string path = Path.Combine(Root, relativePath);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        static string Find(string start)
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                if (File.Exists(Path.Combine(d.FullName, "ProjectSettings", "ProjectSettings.asset")))
                    return d.FullName;
            }
            return null;
        }
    }
}
