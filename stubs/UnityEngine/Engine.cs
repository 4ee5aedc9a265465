// Part of the stand-in for Unity's player loop (outside code no registry serves): the live objects, the messages Unity sends
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, Invoke, deferred Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        private static MethodInfo[] Find(Type type, string name)
        {
            if (!s_Cache.TryGetValue((type, name), out var methods))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(Flags | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1));
                s_Cache[(type, name)] = methods = list.ToArray();
            }
            return methods;
        }

        public static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name).Length > 0; }

        /// <summary>Calls the first method that takes the value (or takes nothing); an exception is logged, as Unity does.</summary>
        public static bool Call(MonoBehaviour mb, string name, object value, bool hasValue)
        {
            foreach (var m in Find(mb.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && !(hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))) continue;
                try { m.Invoke(mb, ps.Length == 1 ? new[] { value } : null); }
                catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
                return true;
            }
            return false;
        }

        public static void Call(MonoBehaviour mb, string name) { Call(mb, name, null, false); }
    }

    internal static class Engine
    {
        internal sealed class SceneEntry { public int buildIndex; public string name; public Action build; }

        private sealed class PendingInvoke { public MonoBehaviour owner; public string method; public float time, repeat; }

        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<SceneEntry> Scenes = new List<SceneEntry>();
        internal static Scene ActiveScene;
        private static SceneEntry s_PendingScene;
        private static bool s_HoldMessages;
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        private static readonly List<(AudioSource source, float time)> s_DelayedPlays = new List<(AudioSource, float)>();

        internal static void Report(Exception e)
        {
            // Besides logging the exception as Unity does, this also records it in
            // EngineHost.Errors.
            EngineHost.Errors.Add(e.ToString());
            Debug.LogException(e);
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
                foreach (var d in Walk(child.gameObject)) yield return d;
        }

        private static List<MonoBehaviour> LiveScripts()
        {
            return Roots.ToList().SelectMany(Walk).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
        }

        /// <summary>Brings each script under the object in line with its object's active state: Awake and OnEnable, or OnDisable.</summary>
        internal static void Sync(GameObject go)
        {
            if (s_HoldMessages || go.m_IsAsset) return;
            foreach (var obj in Walk(go).ToList())
                foreach (var mb in obj.GetComponents<MonoBehaviour>())
                {
                    if (mb.m_Destroyed) continue;
                    bool active = obj.activeInHierarchy;
                    if (active && !mb.m_Awoken) { mb.m_Awoken = true; Messages.Call(mb, "Awake"); }
                    active = obj.activeInHierarchy && !mb.m_Destroyed;
                    if (active && mb.m_Enabled && !mb.m_OnEnableCalled) { mb.m_OnEnableCalled = true; Messages.Call(mb, "OnEnable"); }
                    else if ((!active || !mb.m_Enabled) && mb.m_OnEnableCalled)
                    {
                        mb.m_OnEnableCalled = false;
                        if (!active) StopCoroutines(mb);
                        Messages.Call(mb, "OnDisable");
                    }
                }
        }

        internal static void Broadcast(string message)
        {
            foreach (var mb in LiveScripts())
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, message);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (!ReferenceEquals(obj, null) && !s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        internal static void FlushDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                var obj = s_PendingDestroy[0];
                s_PendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = Walk(go).ToList();
                foreach (var mb in all.SelectMany(g => g.GetComponents<MonoBehaviour>())) DestroyScript(mb);
                foreach (var g in all) { foreach (var c in g.m_Components) c.m_Destroyed = true; g.m_Destroyed = true; }
                var t = go.transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                Roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) DestroyScript(mb);
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        private static void DestroyScript(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            StopCoroutines(mb);
            s_Invokes.RemoveAll(i => i.owner == (object)mb);
            if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Messages.Call(mb, "OnDisable"); }
            if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
            mb.m_Destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.m_Done = true;
                return co;
            }
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.m_WaitingOn = null;
            co.m_ResumeFrame = -1;
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { Finish(co); return; }
            object current = co.m_Routine.Current;
            if (current is Coroutine nested)
            {
                if (nested.m_Done) Step(co);
                else co.m_WaitingOn = nested;
            }
            else co.m_ResumeFrame = Time.frameCount + 1;
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            foreach (var waiter in s_Coroutines.Where(w => w.m_WaitingOn == co).ToList()) Step(waiter);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in s_Coroutines.Where(c => c.m_Owner == (object)owner).ToList()) { co.m_Done = true; s_Coroutines.Remove(co); }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new PendingInvoke { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void AddDelayedPlay(AudioSource source, float delay) { s_DelayedPlays.Add((source, Time.time + delay)); }

        internal static void CancelDelayedPlays(AudioSource source) { s_DelayedPlays.RemoveAll(p => p.source == (object)source); }

        internal static void RequestScene(SceneEntry scene, string asked)
        {
            if (scene == null) Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings.");
            else s_PendingScene = scene;
        }

        private static void LoadPendingScene()
        {
            var scene = s_PendingScene;
            s_PendingScene = null;
            foreach (var root in Roots.Where(r => !r.m_DontDestroy).ToList()) DestroyNow(root);
            ActiveScene = new Scene { name = scene.name, buildIndex = scene.buildIndex };
            s_HoldMessages = true;
            try { scene.build(); }
            finally { s_HoldMessages = false; }
            foreach (var root in Roots.ToList()) Sync(root);
        }

        internal static void RunFrame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            if (s_PendingScene != null) LoadPendingScene();

            foreach (var mb in LiveScripts())
                if (!mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed) { mb.m_Started = true; Messages.Call(mb, "Start"); }
            // Only Start and Update are sent each frame; LateUpdate, FixedUpdate and OnGUI never
            // reach scripts, unlike in Unity.
            foreach (var mb in LiveScripts())
                if (mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed) Messages.Call(mb, "Update");

            foreach (var inv in s_Invokes.Where(i => i.time <= Time.time).ToList())
            {
                if (inv.owner == null || !s_Invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.time += inv.repeat; else s_Invokes.Remove(inv);
                if (!Messages.Call(inv.owner, inv.method, null, false))
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
            foreach (var co in s_Coroutines.ToList())
                if (!co.m_Done && co.m_WaitingOn == null && co.m_ResumeFrame >= 0 && Time.frameCount >= co.m_ResumeFrame)
                    Step(co);
            foreach (var play in s_DelayedPlays.Where(p => p.time <= Time.time).ToList())
            {
                s_DelayedPlays.Remove(play);
                // A delayed play fires as PlayOneShot of the source's clip, whereas Unity's
                // PlayDelayed starts the source itself, as Play does.
                if (play.source != null) play.source.PlayOneShot(play.source.clip);
            }

            FlushDestroys();
            Input.s_Down.Clear();
            Input.s_Up.Clear();
        }

        internal static void Reset()
        {
            s_PendingDestroy.Clear();
            foreach (var root in Roots.ToList()) DestroyNow(root);
            Roots.Clear();
            Scenes.Clear();
            s_PendingScene = null;
            ActiveScene = default(Scene);
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DelayedPlays.Clear();
            Input.s_Down.Clear();
            Input.s_Up.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            PlayerPrefs.Forget();
            Resources.Forget();
        }
    }
}
