using AntWar;
using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// Today's and tomorrow's weather. The model's temperatures are Fahrenheit.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Weather Panel")]
    public sealed class WeatherPanel : MonoBehaviour
    {
        public UILabel todayLabel;

        public UILabel tomorrowLabel;

        public UISprite todayIcon;

        public UISprite tomorrowIcon;

        private void Update()
        {
            WeatherSimulator weather = Game.WeatherSimulator;
            todayLabel.text = string.Format(Localization.Localize("Weather.Today"), FormatTemperature(weather.Temperature), Localization.Localize("Sky." + weather.SkyType));
            tomorrowLabel.text = string.Format(Localization.Localize("Weather.Tomorrow"), FormatTemperature(weather.PredictedTemperature), Localization.Localize("Sky." + weather.PredictedSkyType));
            todayIcon.spriteName = weather.LookupIcon(weather.SkyType);
            tomorrowIcon.spriteName = weather.LookupIcon(weather.PredictedSkyType);
        }

        private static string FormatTemperature(float fahrenheit)
        {
            if (Game.TemperatureFormat == TemperatureFormat.Celsius)
            {
                return string.Format(Localization.Localize("Weather.Celsius"), Mathf.RoundToInt((fahrenheit - 32f) * 5f / 9f));
            }

            return string.Format(Localization.Localize("Weather.Fahrenheit"), Mathf.RoundToInt(fahrenheit));
        }
    }
}
