/*
 * Drives the game from boot through the main menu by pressing buttons and keys as a player does.
 * It checks scenes, saving and resuming, audio and the website button. Several tests save with
 * Application.Quit, wipe the engine with EngineHost.Reset, boot again and press Resume. Whatever
 * survives therefore comes from the per-test prefs file that GameTest sets up. Most tests end by
 * asserting that the engine logged no errors.
 */
using System;
using System.IO;
using AntWar.Market;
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
            // With a fresh prefs file there is no saved game, so the menu offers no Resume button.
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
            // Nothing has been saved yet at this point.
            Assert.False(Game.CanResumePersisted);
            Player.Current.Resources.Population = 27;
            Player.Current.Resources.Food = 13;
            Player.Current.RecordUpgrade("weather_station", 1);
            // Quitting writes the save, and the changed population, food and upgrade must come
            // back after the reset.
            Application.Quit();

            EngineHost.Reset();
            BootToMainMenu();
            // With a save present, the menu shows Resume in place of Start Game.
            Assert.Null(EngineHost.Find("Main Menu/Start Game"));
            Press("Main Menu/Resume Game");
            Assert.Equal(27, Player.Current.Resources.Population);
            Assert.Equal(13, Player.Current.Resources.Food);
            Assert.True(Player.Current.HasUpgrade("weather_station"));
            Assert.True(Find("GUI(Clone)/Colony").activeInHierarchy);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>Quits the running game as Application.Quit does, then boots again and presses Resume.</summary>
        private static Player QuitAndResume()
        {
            Application.Quit();
            EngineHost.Reset();
            BootToMainMenu();
            Press("Main Menu/Resume Game");
            return Player.Current;
        }

        [Fact]
        public void NewGameShowsTheGemsThatCanBeSpent()
        {
            StartNewGame();
            // One more frame lets the HUD show the current gem balance before it is read.
            EngineHost.RunFrame();
            Assert.Equal(MarketManager.Currency.GetBalance("gems").ToString(), Text("GUI(Clone)/HUD/Gems"));
            Assert.Equal(Game.Model.InitialGems, MarketManager.Currency.GetBalance("gems"));
        }

        [Fact]
        public void ResumeKeepsEachJobsAntsAndTheOffence()
        {
            StartNewGame();
            Player player = Player.Current;
            // 29 is not a multiple of four, so the job counts include rounded remainders that must
            // come back unchanged.
            player.Resources.Population = 29;
            Press("GUI(Clone)/Colony/Tabs/Jobs");
            // The slider value is set directly rather than dragged. The counts and offence are
            // read after it has changed the shares.
            Find("GUI(Clone)/Colony/Jobs/Soldiers").GetComponent<UISlider>().value = 0.5f;
            int[] counts = { player.ScoutAntCount, player.NurseAntCount, player.WorkerAntCount, player.SoldierAntCount };
            int offence = player.TotalColonyOffence;

            player = QuitAndResume();
            Assert.Equal(counts, new[] { player.ScoutAntCount, player.NurseAntCount, player.WorkerAntCount, player.SoldierAntCount });
            Assert.Equal(offence, player.TotalColonyOffence);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void GameSavedAtALevelsMaximumResumesAtTheNextLevelWithoutLevellingAgain()
        {
            StartNewGame();
            Player player = Player.Current;
            // A population at level 1's maximum makes CheckLevelUp move the player to level 2. The
            // hatch factor recorded after that must not change again.
            player.Resources.Population = Game.Model.Levels.Lookup(1).MaximumPopulation;
            player.CheckLevelUp(); // as the end of a day does
            Assert.Equal(2, player.Level.LevelNumber);
            float hatch = player.HatchFactor;

            player = QuitAndResume();
            Assert.Equal(2, player.Level.LevelNumber);
            // All event chances are zeroed, so random events play no part in the simulated day.
            foreach (var e in Game.Model.Events) e.chance = 0f;
            Press("GUI(Clone)/Colony/SimulateDayButton");
            // Waits long enough for the day's simulation to finish before the level-up panel is
            // checked.
            EngineHost.RunSeconds(5.5f);
            Assert.False(Find("GUI(Clone)/LevelUp").activeInHierarchy);
            Assert.Equal(2, player.Level.LevelNumber);
            // An unchanged hatch factor shows that the level-up effects were not applied a second
            // time after resuming.
            Assert.Equal(hatch, player.HatchFactor);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ReturnStartsTheDaySpaceReturnsToTheColonyAndEscapeQuitsTheGameToBeResumed()
        {
            StartNewGame();
            // Return starts a day, and after seven seconds its events are done. Space then goes
            // back to the colony, and the day number has moved on to 2.
            EngineHost.PressKey(KeyCode.Return);
            EngineHost.RunSeconds(7f);
            Assert.False(Game.EventSimulator.IsSimulatingEvents);
            EngineHost.PressKey(KeyCode.Space);
            Assert.True(Find("GUI(Clone)/Colony").activeInHierarchy);
            Assert.False(Game.EventSimulator.IsSimulatingEvents);
            Assert.Equal(2, Game.Current.DayNumber);

            EngineHost.PressKey(KeyCode.Return);
            Assert.True(Find("GUI(Clone)/SimulateDay").activeInHierarchy);
            Assert.True(Game.EventSimulator.IsSimulatingEvents);
            int population = Player.Current.Resources.Population;

            // Escape in the middle of a day requests a quit. The resumed game keeps the population
            // read before it and opens on the colony, not on the day.
            EngineHost.PressKey(KeyCode.Escape);
            Assert.True(EngineHost.QuitRequested);
            Assert.Equal(population, QuitAndResume().Resources.Population);
            Assert.True(Find("GUI(Clone)/Colony").activeInHierarchy);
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
            // Opening a URL is checked through the line it prints, so console output is captured,
            // and the original writer is restored in finally.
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
