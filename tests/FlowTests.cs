/*
 * Drives the game through the GUI prefab's screens by pressing its buttons and setting its
 * sliders, then advances the engine's clock with EngineHost.RunSeconds and RunFrame and checks
 * what the screens show and what the player model holds. Most tests start through
 * StartGameWithEvent, which fixes which of the day's events can fire, so a day's outcome depends
 * only on the state a test sets. The tests cover a quiet day, starvation, winning and retreating
 * from a battle, levelling up, game over, the job sliders, the weather panel and moving the nest.
 * Each test ends by asserting that EngineHost recorded no errors.
 */
using System.Linq;
using AntWar.Market;
using AntWar.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace AntWar.Tests
{
    /// <summary>The game's flow through the GUI prefab's screens, pressed as a player does.</summary>
    public class FlowTests : GameTest
    {
        /// <summary>
        /// Clone appends "(Clone)" to the name of the copied root, so every screen path starts
        /// under the instantiated GUI prefab's root.
        /// </summary>
        private const string Gui = "GUI(Clone)/";

        /// <summary>
        /// Uses activeInHierarchy, so a screen counts as shown only when it and every parent above
        /// it are active.
        /// </summary>
        private static bool Shows(string path)
        {
            return Find(Gui + path).activeInHierarchy;
        }

        private static string[] Lines(string path)
        {
            // Splits the label's text on newlines, so each log entry becomes one element that the
            // tests can count or compare.
            return Text(Gui + path).Split('\n');
        }

        /// <summary>Starts a new game where no event fires, save the one given a chance that outweighs the data's modifiers.</summary>
        private static void StartGameWithEvent(int forcedEvent = -1)
        {
            StartNewGame();
            // The default of -1 matches no index, so every event gets a chance of 0. With
            // StartGameWithEvent(3), event 3 gets 100 and all the others get 0.
            for (int i = 0; i < Game.Model.Events.Count; i++)
                Game.Model.Events[i].chance = i == forcedEvent ? 100f : 0f;
        }

        private static void SimulateDay()
        {
            Press(Gui + "Colony/SimulateDayButton");
        }

        [Fact]
        public void NewGameReachesTheColonyAndAQuietDayRunsItsTicksAndEnds()
        {
            // The new game starts on day 1, with the colony screen shown and the location content
            // hidden.
            StartGameWithEvent();
            Assert.True(Shows("Colony"));
            Assert.False(Shows("SimulateDay"));
            Assert.False(LocationContentContainer.Current.activeSelf);
            Assert.Equal(1, Game.Current.DayNumber);

            SimulateDay();
            Assert.True(Shows("SimulateDay"));
            Assert.False(Shows("Colony"));
            Assert.True(LocationContentContainer.Current.activeSelf);
            Press(Gui + "SimulateDay/ReturnToColonyButton"); // ignored while the day runs
            Assert.True(Shows("SimulateDay"));

            // The checks at 4.5 and 5.5 seconds place the end of a quiet day between them: it is
            // still running with four foraging lines, then it has stopped with five.
            EngineHost.RunSeconds(4.5f);
            string foraging = Localization.Localize("Play.Log.Foraging");
            Assert.Equal(4, Lines("SimulateDay/Log").Count(l => l == foraging));
            Assert.True(Game.EventSimulator.IsSimulatingEvents);

            EngineHost.RunSeconds(1f);
            Assert.False(Game.EventSimulator.IsSimulatingEvents);
            Assert.Equal(5, Lines("SimulateDay/Log").Count(l => l == foraging));
            Assert.Equal(Localization.Localize("Event.Text.NoEventsToday"), Text(Gui + "SimulateDay/EventBox"));
            // The stub AudioSource records a sound's name only when it is audible, so this shows
            // that the sound really played.
            Assert.Contains("maintain_colony", EngineHost.PlayedSounds);

            Press(Gui + "SimulateDay/ReturnToColonyButton");
            Assert.True(Shows("Colony/Jobs"));
            Assert.False(Shows("SimulateDay"));
            Assert.False(LocationContentContainer.Current.activeSelf);
            // Returning to the colony after a finished day moves the day number from 1 to 2.
            Assert.Equal(2, Game.Current.DayNumber);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ColonyStarvesWithoutFood()
        {
            StartGameWithEvent();
            Player player = Player.Current;
            // With no food and no foraging, no food can come in during the day, so each tick falls
            // short of what the colony needs.
            player.Resources.Food = 0;
            player.ForageFactor = 0f;
            int population = player.Resources.Population;
            // The required amount is read before the day starts, because the starvation line in
            // the log is formatted with this number.
            int required = player.RequiredFoodPerTick;

            SimulateDay();
            EngineHost.RunSeconds(5.5f);
            Assert.Contains(string.Format(Localization.Localize("Play.Log.ColonyIsStarving"), required), Lines("SimulateDay/Log"));
            Assert.True(player.Resources.Population < population);
            Assert.Equal(0, player.Resources.Food);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void BattleWonPausesTheDayThenRewardsTheVictory()
        {
            // Event 0 is forced, and its enemy is checked below as "Spider" with id 1. An offence
            // of 50 lets the player win by pressing Attack within the loop's ten tries.
            StartGameWithEvent(0);
            Player player = Player.Current;
            player.Resources.Offence = 50f;
            int gems = MarketManager.Currency.GetBalance("gems");

            SimulateDay();
            // After 1.1 seconds the forced event has opened the battle screen in place of the day
            // screen.
            EngineHost.RunSeconds(1.1f);
            Assert.True(Shows("Battle"));
            Assert.False(Shows("SimulateDay"));
            BattleSimulator battle = Game.BattleSimulator;
            Assert.Equal(string.Format(Localization.Localize("Battle.Enemy"), "Spider", battle.EnemyHitPoints), Text(Gui + "Battle/Enemy"));
            Assert.NotEqual("", Text(Gui + "Battle/Advice"));
            EngineHost.RunSeconds(3f); // the day waits for the battle
            Assert.True(Game.EventSimulator.IsSimulatingEvents);
            // The log is still empty, so no tick has run while the battle screen is up.
            Assert.Equal("", Text(Gui + "SimulateDay/Log"));

            int food = player.Resources.Food;
            // The loop stops as soon as the battle screen closes, and the cap of ten presses keeps
            // a battle that never ends from looping forever. In that case the next assertion fails
            // instead.
            for (int i = 0; i < 10 && Shows("Battle"); i++)
                Press(Gui + "Battle/AttackButton");
            Assert.True(Shows("BattleVictory"));
            Assert.Equal(1, player.BattleVictoryCount);
            Assert.Contains(1, player.BattledEnemyIds);
            Assert.Equal(Game.Model.Enemies.Lookup(1).DefeatMessage, Lines("BattleVictory/Log")[0]);
            // The victory adds 10 food and 1 gem to the player's resources. The gem balance of the
            // currency manager is checked only after the day has ended.
            Assert.Equal(food + 10, player.Resources.Food);
            Assert.Equal(1, player.Resources.Gems);

            Press(Gui + "BattleVictory/ContinueButton");
            Assert.True(Shows("SimulateDay"));
            // The day resumes after Continue and, in 4.5 more seconds, ends with four foraging
            // lines.
            EngineHost.RunSeconds(4.5f);
            Assert.False(Game.EventSimulator.IsSimulatingEvents);
            Assert.Equal(4, Lines("SimulateDay/Log").Count(l => l == Localization.Localize("Play.Log.Foraging")));
            Assert.Equal(gems + 1, MarketManager.Currency.GetBalance("gems"));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void RetreatAtTheLastLevelCostsAnts()
        {
            StartGameWithEvent(0);
            Player player = Player.Current;
            player.Resources.Population = Game.Model.WinningAntCount - 1; // a few hundred ants, in the last level

            SimulateDay();
            EngineHost.RunSeconds(1.1f);
            int population = player.Resources.Population;
            // The penalty is the population times retreatPenalty, rounded. For example, 400 ants
            // with a penalty of 0.05 would lose 20 ants.
            int penalty = Mathf.RoundToInt(population * Game.BattleSimulator.retreatPenalty);
            // A penalty of at least one ant is needed, or the population check below could not
            // tell a retreat that costs ants from one that costs nothing.
            Assert.True(penalty >= 1);
            Press(Gui + "Battle/RetreatButton");
            Assert.True(Shows("BattleRetreat"));
            Assert.Equal(1, player.BattleRetreatCount);
            Assert.Equal(population - penalty, player.Resources.Population);
            Assert.Equal(new[] {
                string.Format(Localization.Localize("Battle.RetreatFromEnemy"), "Spider"),
                string.Format(Localization.Localize(penalty == 1 ? "Battle.RetreatPenalty" : "Battle.RetreatPenalty:plural"), penalty) }, Lines("BattleRetreat/Log"));
            Assert.False(Game.BattleSimulator.IsSimulatingBattle);

            Press(Gui + "BattleRetreat/ContinueButton");
            Assert.True(Shows("SimulateDay"));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void LevelUpShowsTheMessageAndAppliesEachLevelsModifiers()
        {
            StartGameWithEvent();
            Player player = Player.Current;
            player.Resources.Population = Game.Model.Levels.Lookup(2).MaximumPopulation; // past levels 1 and 2 at once
            float hatch = player.HatchFactor, forage = player.ForageFactor, offence = player.Resources.Offence;

            SimulateDay();
            EngineHost.RunSeconds(5.5f);
            Assert.True(Shows("LevelUp"));
            Assert.Equal(3, player.Level.LevelNumber);
            Assert.Equal("3", Text(Gui + "LevelUp/Level"));
            LevelRecord level2 = Game.Model.Levels.Lookup(2);
            // The expected text is level 2's level-up message, a blank line, then the messages of
            // its first two modifiers joined by three spaces.
            Assert.Equal(level2.LevelUpMessage + "\n\n" + level2.levelUpModifiers[0].message + "   " + level2.levelUpModifiers[1].message,
                Text(Gui + "LevelUp/Message"));
            // Each float is compared to 5 decimal places, so rounding in the added modifiers does
            // not fail the check.
            Assert.Equal(hatch + 0.001f, player.HatchFactor, 5);
            Assert.Equal(forage + 0.02f, player.ForageFactor, 5);
            Assert.Equal(offence + 1f, player.Resources.Offence, 5);

            Press(Gui + "LevelUp/OkButton");
            Assert.True(Shows("SimulateDay"));
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>At level 2 in the garden, with no hatching, digging or foraging, the day's forced apple event kills every ant and ends the game.</summary>
        private static Player StartGameThatEndsInTheGarden()
        {
            StartGameWithEvent(3);
            // A percentage modifier of -1 on population is what wipes out every ant when the
            // forced event fires.
            Game.Model.Events[3].resourceModifiers.population = new Modifier { type = ModifierType.Percentage, value = -1f };
            Player player = Player.Current;
            player.Level = Game.Model.Levels.Lookup(2);
            player.HatchFactor = player.DigFactor = player.ForageFactor = 0f;
            Game.Current.LoadLocationScene("garden");
            // A scene load takes effect at the start of the next frame, so one frame must run
            // before the garden is the active scene.
            EngineHost.RunFrame();
            return player;
        }

        [Fact]
        public void GameOverDropsALevelResetsTheColonyAndTellsThePlayer()
        {
            Player player = StartGameThatEndsInTheGarden();
            SimulateDay();
            EngineHost.RunSeconds(1.5f);
            Assert.False(Game.EventSimulator.IsSimulatingEvents); // the day ends at once
            Assert.Equal(1, player.Level.LevelNumber);
            // The game over drops the player from level 2 to level 1 and loads the yard.
            Assert.Equal("yard", SceneManager.GetActiveScene().name);
            // Ranges are used because the reset colony's population and nest size are rolled and
            // not fixed.
            Assert.InRange(player.Resources.Population, 18, 22);
            Assert.InRange(player.Resources.NestSize, 35, 45);
            Assert.InRange(player.Resources.Food, 35 - player.RequiredFoodPerTick, 45 - player.RequiredFoodPerTick); // the rolled nest size, less a tick's food
            Assert.True(Shows("Popup"));
            Assert.Equal(Localization.Localize("GameOver.Title"), Text(Gui + "Popup/Title"));
            Assert.Equal(Localization.Localize("GameOver.Message") + "\n\n" + string.Format(Localization.Localize("GameOver.LevelDownNotice"), 1, 2),
                Text(Gui + "Popup/Message"));

            Press(Gui + "Popup/OkButton");
            Assert.False(Shows("Popup"));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheYardLoadedByAGameOverOnAClearDayShowsNoSkyEffects()
        {
            StartGameThatEndsInTheGarden();
            foreach (WeatherRecord month in Game.Model.Weather)
                month.PartlyCloudyChance = month.PrecipitationChance = month.CloudyChance = 0f;
            Game.EventSimulator.StepToNextDay();
            SimulateDay();
            EngineHost.RunSeconds(1.5f);
            Assert.Equal("yard", SceneManager.GetActiveScene().name);
            Assert.Equal(SkyType.ClearSkies, Game.WeatherSimulator.SkyType);
            Assert.Null(EngineHost.Find("Location Content/Weather Effects")); // taken under the day screen
            // Every weather effect under the day screen stays inactive on a clear day.
            Assert.All(Find(Gui + "SimulateDay/Weather Effects").transform.Cast<Transform>(), effect => Assert.False(effect.gameObject.activeSelf));
            Assert.False(Find("Location Content/Dark Sky").activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void JobSlidersSetTheAllocationAndShowTheCounts()
        {
            StartNewGame();
            Player player = Player.Current;
            Press(Gui + "Colony/Tabs/Jobs");
            Find(Gui + "Colony/Jobs/Soldiers").GetComponent<UISlider>().value = 0f;
            EngineHost.RunFrame();
            Assert.Equal(0f, player.SoldierJobAllocation);
            Assert.Equal(0.75f, player.AllocatedJobPercentage, 5); // the others keep their share
            Assert.Equal(string.Format(Localization.Localize("Jobs.Soldiers"), 0, 0), Text(Gui + "Colony/Jobs/Soldiers"));

            Find(Gui + "Colony/Jobs/Scouts").GetComponent<UISlider>().value = 0.7f;
            EngineHost.RunFrame();
            Assert.Equal(0.7f, player.ScoutJobAllocation, 5);
            Assert.Equal(0.15f, player.NurseJobAllocation, 5);
            Assert.Equal(0.15f, player.WorkerJobAllocation, 5);
            Assert.Equal(1f, player.AllocatedJobPercentage, 5);
            Assert.Equal(0.15f, Find(Gui + "Colony/Jobs/Nurses").GetComponent<UISlider>().value, 5);
            Assert.Equal(string.Format(Localization.Localize("Jobs.Scouts"), player.ScoutAntCount, 70), Text(Gui + "Colony/Jobs/Scouts"));
            Assert.Equal(string.Format(Localization.Localize("Jobs.Workers"), player.WorkerAntCount, 15), Text(Gui + "Colony/Jobs/Workers"));
            Assert.Equal(player.Resources.Population, player.ScoutAntCount + player.NurseAntCount + player.WorkerAntCount);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void WeatherPanelShowsTheForecastBeforeTheDayAndItsWeatherDuringIt()
        {
            StartGameWithEvent();
            Game.TemperatureFormat = TemperatureFormat.Celsius; // a static that outlives the engine's reset
            WeatherSimulator weather = Game.WeatherSimulator;
            // At most 50 steps are taken, so the loop always ends. The assertion that follows
            // fails if no such day turned up.
            for (int i = 0; i < 50 && weather.SkyType == weather.PredictedSkyType; i++)
                Game.EventSimulator.StepToNextDay(); // a day whose forecast differs, so the two tell apart
            Assert.NotEqual(weather.SkyType, weather.PredictedSkyType);
            EngineHost.RunFrame();
            string celsius = Localization.Localize("Weather.Celsius"), fahrenheit = Localization.Localize("Weather.Fahrenheit");
            // The forecast is shown in Celsius, converted from the Fahrenheit value and rounded.
            // For example, 77°F gives (77 - 32) × 5 / 9 = 25.
            Assert.Equal(string.Format(Localization.Localize("Weather.Forecast"), string.Format(celsius, Mathf.RoundToInt((weather.PredictedTemperature - 32f) * 5f / 9f)),
                Localization.Localize("Sky." + weather.PredictedSkyType)), Text(Gui + "HUD/Weather/Forecast"));
            Assert.Equal(weather.LookupIcon(weather.PredictedSkyType), Find(Gui + "HUD/Weather/ForecastIcon").GetComponent<UISprite>().spriteName);
            Assert.False(Shows("HUD/Weather/Today") || Shows("HUD/Weather/TodayIcon"));

            SimulateDay();
            Assert.False(Shows("HUD/Weather/Forecast") || Shows("HUD/Weather/ForecastIcon"));
            Assert.Equal(weather.LookupIcon(weather.SkyType), Find(Gui + "HUD/Weather/TodayIcon").GetComponent<UISprite>().spriteName);
            // Pressing the format button switches from Celsius to Fahrenheit, so today's line
            // shows the raw temperature, rounded.
            Press(Gui + "HUD/Weather/TemperatureFormatButton");
            Assert.Equal(string.Format(Localization.Localize("Weather.Today"), string.Format(fahrenheit, Mathf.RoundToInt(weather.Temperature)),
                Localization.Localize("Sky." + weather.SkyType)), Text(Gui + "HUD/Weather/Today"));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void AnOvercastDayShowsTheDarkSkyAndAClearOneHidesIt()
        {
            StartGameWithEvent();
            // Sets every month's cloudy chance to the given value, with the other sky chances at
            // zero, rolls the next day and runs that whole day.
            System.Action<float> nextDayCloudy = cloudy =>
            {
                foreach (WeatherRecord month in Game.Model.Weather)
                {
                    month.PartlyCloudyChance = month.PrecipitationChance = 0f;
                    month.CloudyChance = cloudy;
                }
                Game.EventSimulator.StepToNextDay();
                SimulateDay();
                EngineHost.RunSeconds(5.5f);
            };
            nextDayCloudy(1f);
            GameObject darkSky = Find("Location Content/Dark Sky"), darkClouds = Find(Gui + "SimulateDay/Weather Effects/darkClouds");
            Assert.True(darkSky.activeInHierarchy && darkClouds.activeInHierarchy);
            // Returning to the colony between the two days lets the next day start from the colony
            // screen.
            Press(Gui + "SimulateDay/ReturnToColonyButton");

            nextDayCloudy(0f);
            Assert.Equal(SkyType.ClearSkies, Game.WeatherSimulator.SkyType);
            // The same two objects found on the overcast day are checked again, so they are hidden
            // and not replaced.
            Assert.False(darkSky.activeInHierarchy || darkClouds.activeInHierarchy);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void MovingTheNestChecksEachReasonThenPaysAndLoadsTheLocation()
        {
            StartNewGame();
            Press(Gui + "Colony/Tabs/Nest");
            Player player = Player.Current;
            IVirtualCurrencyManager currency = MarketManager.Currency;
            System.Action<string, string> refused = (location, reason) =>
            {
                Press(Gui + "Colony/Nest/MoveNest/" + location);
                Assert.True(Shows("Popup"));
                Assert.Equal(Localization.Localize("MoveNest." + reason), Text(Gui + "Popup/Message"));
                Press(Gui + "Popup/OkButton");
            };
            refused("yard", "AlreadyThere");
            refused("forest", "NotConnected");
            refused("garden", "InsufficientPlayerLevel");
            player.Level = Game.Model.Levels.Lookup(2);
            // The debit leaves exactly 4 gems, and the garden is still refused as unaffordable, so
            // a move there costs more than 4.
            currency.DebitBalance("gems", currency.GetBalance("gems") - 4);
            refused("garden", "CantAffordTo");

            // Crediting 3 raises the balance to 7, and the move leaves 2, so moving to the garden
            // costs 5 gems.
            currency.CreditBalance("gems", 3);
            Press(Gui + "Colony/Nest/MoveNest/garden");
            Assert.Equal(2, currency.GetBalance("gems"));
            Assert.Equal("garden", SceneManager.GetActiveScene().name);
            Assert.Equal("garden", Game.Current.Location.Name);
            Assert.False(Shows("Popup"));

            MarketManager.Purchases.RecordPurchase("iap.passport", 1);
            player.Level = Game.Model.Levels.Lookup(3);
            Press(Gui + "Colony/Nest/MoveNest/forest");
            // With the passport purchase recorded and the player at level 3, the move to the
            // forest leaves the balance at 2.
            Assert.Equal(2, currency.GetBalance("gems"));
            Assert.Equal("forest", SceneManager.GetActiveScene().name);
            Assert.Empty(EngineHost.Errors);
        }
    }
}
