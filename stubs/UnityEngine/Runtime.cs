// Stand-in for Unity's Time, Debug, Application, Input, KeyCode, RuntimePlatform and AudioSource (outside code no registry
// serves). The host (EngineHost) advances time, sets keys and ends the run on Application.Quit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = EngineHost.FrameSeconds;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXDashboardPlayer = 4, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }

        /// <summary>Sends OnApplicationQuit to every script, saves PlayerPrefs and ends the host's run.</summary>
        public static void Quit()
        {
            if (EngineHost.QuitRequested) return;
            EngineHost.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>There is no browser: the address is printed.</summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
    }

    /// <summary>No sound device: an audible play (not muted, volume above 0) is recorded in EngineHost.PlayedSounds.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;

        public void Play() { Record(clip); }
        public void PlayDelayed(float delay) { Engine.AddDelayedPlay(this, delay); }
        public void PlayOneShot(AudioClip clip) { Record(clip); }
        public void Stop() { Engine.CancelDelayedPlays(this); }

        private void Record(AudioClip played)
        {
            if (played != null && !mute && volume > 0f) EngineHost.PlayedSounds.Add(played.name);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>A load takes effect at the start of the next frame, when the host runs the scene's registered builder.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.ActiveScene; }

        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(Engine.Scenes.Find(s => s.buildIndex == sceneBuildIndex), sceneBuildIndex.ToString()); }

        public static void LoadScene(string sceneName) { Engine.RequestScene(Engine.Scenes.Find(s => s.name == sceneName), sceneName); }
    }
}
