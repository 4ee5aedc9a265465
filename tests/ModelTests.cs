/*
 * Checks the colony model after a new game: the starting population and level, how job shares
 * split ants, when forecasts match the weather, how a location scales an event's chance, and what
 * lookups return for unknown keys. Each test but the last boots through StartNewGame, then reads
 * or edits Player.Current and Game.Model directly. The shared helper checks that the four job
 * counts add up to the population.
 */
using System;
using System.Linq;
using AntWar.Model;
using UnityEngine;
using Xunit;

namespace AntWar.Tests
{
    public class ModelTests : GameTest
    {
        /// <summary>
        /// The per-job counts are derived from the population, so this checks that rounding neither
        /// loses nor adds ants.
        /// </summary>
        private static void AssertCountsSumToPopulation(Player p)
        {
            Assert.Equal(p.Resources.Population, p.ScoutAntCount + p.NurseAntCount + p.WorkerAntCount + p.SoldierAntCount);
        }

        [Fact]
        public void NewGameColonyComesFromTheModel()
        {
            StartNewGame();
            AntSystemModel model = Game.Model;
            Player p = Player.Current;
            // The starting population may differ from the model's value by its delta either way,
            // so only the range is fixed.
            Assert.InRange(p.Resources.Population, model.InitialPopulation - model.InitialPopulationDelta, model.InitialPopulation + model.InitialPopulationDelta);
            // A new colony starts with its food filling the nest.
            Assert.Equal(p.Resources.NestSize, p.Resources.Food);
            Assert.Same(model.Levels.LookupByPopulation(p.Resources.Population), p.Level);
            AssertCountsSumToPopulation(p);
            p.Resources.Population = 23; // not a multiple of four: the floored-away ants go to the largest job
            AssertCountsSumToPopulation(p);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void JobReallocationKeepsTheTotalAtOne()
        {
            StartNewGame();
            Player p = Player.Current;
            // Setting one share takes the rest from the other jobs. With 0.7 given to scouts,
            // nothing is left unallocated, and nurses and soldiers are expected to end up with
            // equal shares.
            p.ScoutJobAllocation = 0.7f;
            Assert.Equal(0.7f, p.ScoutJobAllocation);
            Assert.Equal(0f, p.UnallocatedJobPercentage);
            Assert.Equal(p.NurseJobAllocation, p.SoldierJobAllocation);
            AssertCountsSumToPopulation(p);

            p.WorkerJobAllocation = 1.2f; // clamped to all of it: the other jobs get nothing
            Assert.Equal(1f, p.WorkerJobAllocation);
            Assert.Equal(0f, p.ScoutJobAllocation + p.NurseJobAllocation + p.SoldierJobAllocation);
            Assert.Equal(p.Resources.Population, p.WorkerAntCount);
        }

        [Fact]
        public void ForecastIsExactOnlyWithTheUpgrades()
        {
            StartNewGame();
            // The model's January record is edited in place, so the changes hold for every sample
            // taken in this test.
            WeatherRecord january = Game.Model.Weather.Lookup(1);
            january.PartlyCloudyChance = 0f;
            january.CloudyChance = 1f; // always overcast: only the rain draw and the temperature decide the sky
            Func<Func<WeatherSimulator, bool>, bool> everyDay = check =>
            {
                // Each check runs 200 samples over the first 28 days of the month, and it fails if
                // even one sampled day breaks it.
                for (int i = 0; i < 200; i++)
                {
                    Game.WeatherSimulator.SampleWeather(new DateTime(2024, 1, 1 + i % 28));
                    if (!check(Game.WeatherSimulator)) return false;
                }
                return true;
            };
            // An exact forecast means the prediction equals the actual temperature, and that
            // temperature lies within the month's range widened by its extremes.
            Func<WeatherSimulator, bool> exactTemperature = w => w.PredictedTemperature == w.Temperature
                && w.Temperature >= january.MinTemp - january.ExtremeLowTemp && w.Temperature <= january.MaxTemp + january.ExtremeHighTemp;
            Func<WeatherSimulator, bool> exactSky = w => w.PredictedSkyType == w.SkyType;

            // Without the weather station, the forecast is expected to miss on at least one
            // sample. With it, the forecast should miss on none. The news room does the same for
            // the sky.
            Assert.False(everyDay(exactTemperature));
            Player.Current.RecordUpgrade("weather_station", 1);
            Assert.True(everyDay(exactTemperature));
            Assert.False(everyDay(exactSky));
            Player.Current.RecordUpgrade("news_room", 1);
            Assert.True(everyDay(exactSky));
        }

        [Fact]
        public void AnEventsChanceChangesWithThePlaceAsTheDataSays()
        {
            StartNewGame();
            for (int i = 0; i < Game.Model.Events.Count; i++)
                Game.Model.Events[i].chance = i == 3 ? 0.2f : 0f; // the fallen apple alone
            // Gives the share of 5000 draws that yield an event. With only one event enabled, this
            // estimates that event's chance at the current location.
            Func<double> share = () => Enumerable.Range(0, 5000).Count(_ => Game.EventSimulator.GetRandomEvent() != null) / 5000.0;
            double inYard = share();
            Game.Current.LoadLocationScene("forest");
            // A frame is run so the forest scene is current before sampling again.
            EngineHost.RunFrame();
            double inForest = share();

            // The expected ratio comes from the model's per-location modifiers for that event. The
            // window from 0.8 to 1.25 times that ratio absorbs sampling noise. A ratio of exactly
            // 1 would prove nothing, so it is rejected.
            float ratio = Game.Model.Locations.Lookup("forest").EventChanceModifiers[3] / Game.Model.Locations.Lookup("yard").EventChanceModifiers[3];
            Assert.NotEqual(1f, ratio);
            Assert.InRange(inForest / inYard, ratio * 0.8, ratio * 1.25);
        }

        [Fact]
        public void LookupOfUnknownOrNullKeysGivesNothing()
        {
            // Loads the model asset without booting a game, so this test needs no scene.
            AntSystemModel model = Resources.Load<AntSystemModel>("AntSystemModel");
            Assert.Null(model.Enemies.Lookup(-1));
            Assert.Null(model.Locations.Lookup("moon"));
            // TryLookup and ContainsKey are expected to take null and answer with nothing rather
            // than fail.
            Assert.Null(model.Locations.TryLookup(null));
            Assert.False(model.Locations.ContainsKey(null));
            Assert.Equal("yard", model.Locations.TryLookup("yard").Name);
        }
    }
}
