// Stand-in for the engine's tag and layer settings (no engine is served here): reads ProjectSettings/TagManager.asset.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    internal static class TagManager
    {
        static readonly string[] builtInTags = { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
        static List<string> tags, layers;

        public static List<string> Tags { get { Read(); return tags; } }
        public static List<string> Layers { get { Read(); return layers; } }

        internal static bool IsDefinedTag(string tag) => System.Array.IndexOf(builtInTags, tag) >= 0 || Tags.Contains(tag);

        static void Read()
        {
            if (layers != null)
                return;
            tags = new List<string>();
            List<string> read = new List<string>(), list = null;
            foreach (string line in ProjectPaths.ReadLines(Path.Combine("ProjectSettings", "TagManager.asset")))
            {
                string text = line.Trim();
                if (text == "tags:" || text == "layers:")
                    list = text == "tags:" ? tags : read;
                else if (list != null && (text == "-" || text.StartsWith("- ")))
                    list.Add(text.Substring(1).Trim());
                else if (!line.StartsWith("  -"))
                    list = null;
            }
            string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
            layers = new List<string>();
            for (int i = 0; i < 32; i++)
                layers.Add(i < read.Count && read[i] != "" ? read[i] : i < builtIn.Length ? builtIn[i] : "");
        }
    }
}
