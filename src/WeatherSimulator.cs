using AntWar.Model;
using System;
using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// A class that is responsible for simulating weather conditions within
    /// the game world.
    /// </summary>
    [AddComponentMenu("AntWar/System/Weather Simulator")]
    public class WeatherSimulator : MonoBehaviour
    {

        /// <summary>
        /// Indexed by the SkyType ordinal, so the entries must follow the enum's declaration order.
        /// </summary>
        [SerializeField]
        /// The sprite names of icons used for representing sky types.
        private string[] _iconSpriteNames;

        /// The maximum temperature at which snow falls.
        public float snowStormTemperature = 32;

        /// The minimum temperature for thunderstorms to occur.
        public float thunderStormTemperature = 86;

        /// The maximum temperature for an ice storm to occur.
        public float iceStormTemperature = 10;

        /// The minimum temperature for hail to occur.
        public float hailStormTemperature = 98;

        /// The current temperature.
        public float Temperature { get; private set; }

        /// The predicted temperature for the next day, based upon accuracy.
        public float PredictedTemperature { get; private set; }

        /// The current sky type.
        public SkyType SkyType { get; private set; }

        /// The predicted sky type for the next day, based upon accuracy.
        public SkyType PredictedSkyType { get; private set; }

        /// The <see cref="SkyRecord"/> for the current sky type.
        public SkyRecord Sky
        {
            get { return Game.Model.Skies.Lookup(SkyType); }
        }

        /// The <see cref="SkyRecord"/> for the predicted sky type.
        public SkyRecord PredictedSky
        {
            get { return Game.Model.Skies.Lookup(PredictedSkyType); }
        }

        // Methods
        
        public string LookupIcon(SkyType type)
        {
            // Out-of-range values reuse the first or last name. The array needs at least one
            // entry, because an empty one gives index -1.
            int iconIndex = Mathf.Clamp((int)type, 0, _iconSpriteNames.Length - 1);
            return _iconSpriteNames[iconIndex];
        }

        /// <summary>
        /// Draws uniformly in the month's range, then a coin flip picks which extreme may apply. A
        /// day gets at most one of the two adjustments.
        /// </summary>
        private float SampleTemperature(DateTime date)
        {
            AntSystemModel model = Game.Model;
            WeatherRecord climate = model.Weather.Lookup(date.Month);

            float temperature = UnityEngine.Random.Range(climate.MinTemp, climate.MaxTemp);

            bool highTemperature = AnarchyRandomUtility.RandomBool();

            if (highTemperature)
            {
                if (climate.ExtremeHighChance >= UnityEngine.Random.value)
                {
                    temperature += climate.ExtremeHighTemp;
                }
            }
            else if (climate.ExtremeLowChance >= UnityEngine.Random.value)
            {
                // Subtracted, so a positive ExtremeLowTemp makes the day colder.
                temperature -= climate.ExtremeLowTemp;
            }

            return temperature;
        }

        /// <summary>
        /// A zero argument means a fresh draw. randomizeSky picks a band. With chances 0.3 and 0.4,
        /// up to 0.3 is clear, up to 0.7 is partly cloudy, and above that is overcast.
        /// </summary>
        private SkyType SampleSkyType(DateTime date, float randomizeSky, float randomizeRain, float temperature)
        {
            AntSystemModel model = Game.Model;
            WeatherRecord climate = model.Weather.Lookup(date.Month);
            
            if (randomizeSky == 0)
            {
                randomizeSky = UnityEngine.Random.value;
            }
            if (randomizeRain == 0)
            {
                randomizeRain = UnityEngine.Random.value;
            }

            if (randomizeSky <= climate.ClearSkyChance)
            {
                return SkyType.ClearSkies;
            }
            else if (randomizeSky <= (climate.ClearSkyChance + climate.PartlyCloudyChance))
            {
                // Dry unless randomizeRain is at or below PrecipitationChance. A temperature
                // exactly at snowStormTemperature gives showers.
                if (randomizeRain > climate.PrecipitationChance)
                {
                    return SkyType.PartlyCloudySkies;
                }
                else if (temperature < snowStormTemperature)
                {
                    return SkyType.ScatteredFlurries;
                }
                else if (temperature > thunderStormTemperature)
                {
                    return SkyType.ScatteredThunderstorms;
                }
                else
                {
                    return SkyType.ScatteredShowers;
                }
            }
            else
            {
                if (randomizeRain <= climate.PrecipitationChance)
                {
                    // Ice is tested before snow, and hail before thunderstorms, because with the
                    // defaults (10 < 32, 98 > 86) each narrow band lies inside the wider one.
                    // Swapping them would make IceStorm or HailStorm unreachable.
                    if (temperature < iceStormTemperature)
                    {
                        return SkyType.IceStorm;
                    }
                    else if (temperature < snowStormTemperature)
                    {
                        return SkyType.Snow;
                    }
                    else if (temperature > hailStormTemperature)
                    {
                        return SkyType.HailStorm;
                    }
                    else if (temperature > thunderStormTemperature)
                    {
                        return SkyType.SevereThunderstorms;
                    }
                    else
                    {
                        return SkyType.Rain;
                    }
                }
                else
                {
                    return SkyType.CloudySkies;
                }
            }
        }

        /// <summary>
        /// Samples the weather for the current month.
        /// </summary>
        public void SampleWeather(DateTime date)
        {
            // The actual values come first because the forecast is derived from them.
            Temperature = SampleTemperature(date);

            float tempAccuracy = CalculateTemperatureAccuracy();
            PredictedTemperature = AnarchyRandomUtility.ApproximateValue(Temperature, tempAccuracy);

            // The same two draws feed the actual and the predicted sky. The forecast differs only
            // when an approximated draw crosses a band edge or the predicted temperature crosses a
            // threshold.
            float skyDraw = UnityEngine.Random.value;
            float rainDraw = UnityEngine.Random.value;
            SkyType = SampleSkyType(date, skyDraw, rainDraw, Temperature);

            skyDraw = AnarchyRandomUtility.ApproximateValue(skyDraw, CalculateSkyAccuracy());
            rainDraw = AnarchyRandomUtility.ApproximateValue(rainDraw, CalculateRainAccuracy());
            // Uses PredictedTemperature, so a temperature error can also change the forecast
            // precipitation.
            PredictedSkyType = SampleSkyType(date, skyDraw, rainDraw, PredictedTemperature);
        }

        /// <summary>
        /// Linear in level, clamped to 1..level count. With 10 levels, 0.75 and 0.95 the step is
        /// 0.02, so level 1 gives 0.75 and level 10 gives 0.93.
        /// </summary>
        private float CalculateAccuracyHelper(int levelNumber, float minimumValue, float maximumValue)
        {
            int numLevels = Game.Model.Levels.Count;
            int clampedLevel = Mathf.Clamp(levelNumber, 1, numLevels) - 1;
            float valueInterval = (maximumValue - minimumValue) / numLevels;
            return minimumValue + (clampedLevel * valueInterval);
        }

        /// <summary>
        /// Calculates the accuracy of the temperature prediction, based upon
        /// player upgrades and level.
        /// </summary>
        private float CalculateTemperatureAccuracy()
        {
            Player player = Player.Current;

            // If the player has the weather station, then we want to give the player the advantage of knowing
            // tomorrow's temperature exactly.
            if (player.HasUpgrade("weather_station"))
            {
                return 1.0f;
            }

            int levelNumber = player.Level.LevelNumber;
            return CalculateAccuracyHelper(levelNumber, 0.75f, 0.95f);
        }

        /// <summary>
        /// Calculates the accuracy of the sky prediction, based upon player
        /// level.
        /// </summary>
        private float CalculateSkyAccuracy()
        {
            Player player = Player.Current;
            int levelNumber = player.Level.LevelNumber;
            // No upgrade makes the sky forecast exact; only level raises it.
            return CalculateAccuracyHelper(levelNumber, 0.75f, 0.95f);
        }

        /// <summary>
        /// Calculates the accuracy of the rain prediction, based upon
        /// player upgrades and level.
        /// </summary>
        private float CalculateRainAccuracy()
        {
            Player player = Player.Current;

            // If the player has the news room, then we want to give the player the advantage of knowing
            // tomorrow's rain forecast exactly.
            if (player.HasUpgrade("news_room"))
            {
                return 1.0f;
            }

            int levelNumber = player.Level.LevelNumber;
            return CalculateAccuracyHelper(levelNumber, 0.75f, 0.95f);
        }
    }
}
