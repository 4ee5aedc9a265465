// Stand-in for Unity's Resources (outside code no registry serves): assets are read from the "Resources" folder beside the
// game's assembly. "X.json" is a prefab or a ScriptableObject asset, "X.txt" a TextAsset. Loaded assets are cached and never live.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        private static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Forget() { s_Assets.Clear(); }

        private static Object LoadRaw(string path)
        {
            if (s_Assets.TryGetValue(path, out var asset)) return asset;
            string file = Path.Combine(Folder, path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".json")) asset = Serialization.Read(File.ReadAllText(file + ".json"), name);
            else if (File.Exists(file + ".txt")) asset = new TextAsset(File.ReadAllText(file + ".txt")) { name = name };
            else if (new[] { ".wav", ".ogg", ".mp3" }.Any(ext => File.Exists(file + ext))) asset = new AudioClip(name);
            return s_Assets[path] = asset;
        }

        private static Object As(Object asset, Type type)
        {
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance) { return As(LoadRaw(path), systemTypeInstance); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(Folder, f), null).Replace('\\', '/'))
                .Distinct().Select(p => Load(p, typeof(T)) as T).Where(a => a != null).ToArray();
        }

        /// <summary>An "@Path" reference inside an asset; an AudioClip with no file is a silent placeholder named by the path's end.</summary>
        internal static Object LoadReference(string path, Type type)
        {
            Object asset = Load(path, type);
            if (asset == null && type == typeof(AudioClip))
            {
                asset = new AudioClip(Path.GetFileName(path));
                s_Assets[path] = asset;
            }
            return asset;
        }
    }
}
