using System;
using System.IO;
using AntWar.Example;
using UnityEngine;
using Xunit;

// The engine's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AntWar.Tests
{
    /// <summary>Each test starts from a clean engine, its own PlayerPrefs file and a fixed random seed.</summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string _prefsPath = Path.Combine(Path.GetTempPath(), "antwar-test-" + Guid.NewGuid().ToString("N") + ".json");

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", _prefsPath);
            EngineHost.Reset();
            UnityEngine.Random.InitState(1);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            File.Delete(_prefsPath);
        }

        /// <summary>Boots as the example does: the splash, then the main menu after its delay.</summary>
        protected static void BootToMainMenu()
        {
            Scenes.Register();
            EngineHost.LoadFirstScene();
            EngineHost.RunSeconds(1.5f);
        }

        /// <summary>Boots and presses New Game; the location scene has loaded when this returns.</summary>
        protected static void StartNewGame()
        {
            BootToMainMenu();
            Press("Main Menu/Start Game");
        }

        protected static GameObject Find(string path)
        {
            GameObject go = EngineHost.Find(path);
            Assert.True(go != null, "no object at " + path);
            return go;
        }

        /// <summary>Presses the object as a player's tap does, then runs a frame.</summary>
        protected static void Press(string path)
        {
            GameObject go = Find(path);
            Assert.True(go.activeInHierarchy, path + " is not active");
            EngineHost.Press(go);
            EngineHost.RunFrame();
        }

        protected static string Text(string path)
        {
            return Find(path).GetComponent<UILabel>().text;
        }
    }
}
