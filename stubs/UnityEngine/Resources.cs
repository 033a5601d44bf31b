// Stand-in for the engine's Resources (no engine is served here): assets read from
// Assets/Resources by path without extension, one instance per asset as in the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        private static readonly Dictionary<Type, string[]> extensions = new Dictionary<Type, string[]>
        {
            { typeof(TextAsset), new[] { ".json", ".txt", ".bytes", ".csv", ".xml" } },
            { typeof(Sprite), new[] { ".png", ".jpg" } },
            { typeof(Texture2D), new[] { ".png", ".jpg" } },
            { typeof(AudioClip), new[] { ".wav", ".ogg", ".mp3" } },
        };

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (loaded.TryGetValue(key, out Object asset) && asset != null)
            {
                return asset;
            }
            // Only the listed types and extensions are looked up, so any other type, such as a
            // prefab loaded as GameObject, gives null here, unlike Unity.
            string file = extensions.TryGetValue(type, out string[] known) ? known.Select(e => Path.Combine(ProjectPaths.Resources, path + e)).FirstOrDefault(File.Exists) : null;
            if (file == null)
            {
                return null;
            }
            if (type == typeof(TextAsset))
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            else if (type == typeof(AudioClip))
            {
                // The sound file is found but never read, so the clip holds no audio, unlike one
                // that Unity loads.
                asset = new AudioClip();
            }
            else
            {
                var texture = Texture2D.FromPng(File.ReadAllBytes(file));
                asset = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
            }
            asset.name = Path.GetFileName(path);
            loaded[key] = asset;
            return asset;
        }

        /// <summary>
        /// Inactive objects and loaded assets too.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindAll(typeof(T), true).Concat(loaded.Values.Where(a => a != null)).OfType<T>().ToArray();

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var entry in loaded.Where(e => ReferenceEquals(e.Value, assetToUnload)).ToList())
            {
                loaded.Remove(entry.Key);
            }
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }

        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }
}
