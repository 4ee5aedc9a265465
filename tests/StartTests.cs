using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace AntWar.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void BootsToMainMenuAndStartsNewGame()
        {
            BootToMainMenu();
            Assert.True(Find("Main Menu/Start Game").activeInHierarchy);
            Assert.Null(EngineHost.Find("Main Menu/Resume Game"));

            Press("Main Menu/Start Game");
            Assert.True(Find("GUI(Clone)/Colony").activeInHierarchy);
            Assert.Equal("yard", Game.Current.Location.Name);
            Assert.Equal("yard", SceneManager.GetActiveScene().name);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void QuitSavesTheGameAndResumeRestoresIt()
        {
            StartNewGame();
            Assert.False(Game.CanResumePersisted);
            Player.Current.Resources.Population = 27;
            Player.Current.Resources.Food = 13;
            Player.Current.RecordUpgrade("weather_station", 1);
            Application.Quit();

            EngineHost.Reset();
            BootToMainMenu();
            Assert.Null(EngineHost.Find("Main Menu/Start Game"));
            Press("Main Menu/Resume Game");
            Assert.Equal(27, Player.Current.Resources.Population);
            Assert.Equal(13, Player.Current.Resources.Food);
            Assert.True(Player.Current.HasUpgrade("weather_station"));
            Assert.True(Find("GUI(Clone)/Colony").activeInHierarchy);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void EscapeOnMainMenuQuits()
        {
            BootToMainMenu();
            EngineHost.PressKey(KeyCode.Escape);
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void AudioButtonTogglesMuteAndCaption()
        {
            BootToMainMenu();
            Press("Main Menu/Audio");
            Assert.True(AnarchyAudioUtility.GlobalMute);
            Assert.Equal("Sound: Off", Text("Main Menu/Audio/Caption"));
            Press("Main Menu/Audio");
            Assert.False(AnarchyAudioUtility.GlobalMute);
            Assert.Equal("Sound: On", Text("Main Menu/Audio/Caption"));
        }

        [Fact]
        public void WebsiteButtonOpensTheAddress()
        {
            BootToMainMenu();
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Press("Main Menu/Website");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("OpenURL: https://example.com/antwar", output.ToString());
            Assert.Empty(EngineHost.Errors);
        }
    }
}
