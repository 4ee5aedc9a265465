// The host driver: NOT part of Unity's API. It plays the part of the Unity player for the example program and the tests:
// registers scene builders, loads the first scene, runs frames, and presses objects the way NGUI's UICamera does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameSeconds = 0.05f;

        /// <summary>Names of the clips played audibly, in order.</summary>
        public static readonly List<string> PlayedSounds = new List<string>();

        /// <summary>Exceptions thrown by the game's scripts (logged and survived, as Unity does).</summary>
        public static readonly List<string> Errors = new List<string>();

        public static bool QuitRequested { get; internal set; }

        public static IList<GameObject> RootObjects { get { return Engine.Roots.AsReadOnly(); } }

        /// <summary>A clean engine: every object gone, no scenes, time at 0, PlayerPrefs and Resources re-read on next use.</summary>
        public static void Reset()
        {
            Engine.Reset();
            PlayedSounds.Clear();
            Errors.Clear();
            QuitRequested = false;
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            Engine.Scenes.Add(new Engine.SceneEntry { buildIndex = buildIndex, name = name, build = build });
        }

        public static void LoadFirstScene()
        {
            SceneManagement.SceneManager.LoadScene(0);
            RunFrame();
        }

        public static void RunFrame() { Engine.RunFrame(); }

        public static void RunSeconds(float seconds)
        {
            for (float t = 0f; t < seconds - 0.001f && !QuitRequested; t += FrameSeconds) RunFrame();
        }

        public static void Press(GameObject go)
        {
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Engine.FlushDestroys();
        }

        public static void PressKey(KeyCode key)
        {
            Input.s_Down.Add(key);
            RunFrame();
            Input.s_Up.Add(key);
            RunFrame();
        }

        public static bool TakesPress(GameObject go)
        {
            return go.GetComponents<MonoBehaviour>().Any(mb => Messages.Has(mb, "OnPress") || Messages.Has(mb, "OnClick"));
        }

        /// <summary>A live object by path from a root, active or not; "Name#2" is the second of same-named siblings.</summary>
        public static GameObject Find(string path)
        {
            IEnumerable<GameObject> level = Engine.Roots.ToList();
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                int hash = part.LastIndexOf('#');
                int nth = hash > 0 && int.TryParse(part.Substring(hash + 1), out int n) ? n : 1;
                string name = hash > 0 && nth != 1 || part.EndsWith("#1") ? part.Substring(0, hash) : part;
                found = level.Where(g => g.name == name).Skip(nth - 1).FirstOrDefault();
                if (found == null) return null;
                level = found.transform.m_Children.Select(t => t.gameObject);
            }
            return found;
        }

        public static string PathOf(GameObject go)
        {
            Transform p = go.transform.parent;
            var siblings = p == null ? Engine.Roots : p.m_Children.Select(t => t.gameObject).ToList();
            int nth = siblings.Where(g => g.name == go.name).ToList().IndexOf(go) + 1;
            string name = nth > 1 ? go.name + "#" + nth : go.name;
            return p == null ? name : PathOf(p.gameObject) + "/" + name;
        }

        /// <summary>Every live object, depth first from the roots in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects() { return Engine.Roots.ToList().SelectMany(Engine.Walk); }
    }
}
