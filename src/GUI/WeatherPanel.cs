/*
 * Each frame shows either today's weather or the forecast from the weather simulator, chosen by
 * the active screen: any screen other than the colony counts as the day having begun. Both labels
 * and both icons are refreshed every frame even while hidden, so a switch shows current text at
 * once.
 */
using AntWar;
using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// The weather of the day ahead: its forecast on the colony screen, before the day is played, and its real weather once
    /// the day begins. The model's temperatures are Fahrenheit.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Weather Panel")]
    public sealed class WeatherPanel : MonoBehaviour
    {
        public UILabel todayLabel;

        public UILabel forecastLabel;

        public UISprite todayIcon;

        public UISprite forecastIcon;

        private void Update()
        {
            WeatherSimulator weather = Game.WeatherSimulator;
            bool dayBegun = Game.GUI.ActiveScreen != AntScreen.Colony;
            todayLabel.gameObject.SetActive(dayBegun);
            todayIcon.gameObject.SetActive(dayBegun);
            forecastLabel.gameObject.SetActive(!dayBegun);
            forecastIcon.gameObject.SetActive(!dayBegun);
            todayLabel.text = string.Format(Localization.Localize("Weather.Today"), FormatTemperature(weather.Temperature), Localization.Localize("Sky." + weather.SkyType));
            forecastLabel.text = string.Format(Localization.Localize("Weather.Forecast"), FormatTemperature(weather.PredictedTemperature), Localization.Localize("Sky." + weather.PredictedSkyType));
            todayIcon.spriteName = weather.LookupIcon(weather.SkyType);
            forecastIcon.spriteName = weather.LookupIcon(weather.PredictedSkyType);
        }

        private static string FormatTemperature(float fahrenheit)
        {
            if (Game.TemperatureFormat == TemperatureFormat.Celsius)
            {
                // Converts before rounding, so 50°F gives (50 - 32) * 5 / 9 = 10 and 75°F gives
                // 23.9, shown as 24.
                return string.Format(Localization.Localize("Weather.Celsius"), Mathf.RoundToInt((fahrenheit - 32f) * 5f / 9f));
            }

            // Fahrenheit is only rounded: 74.6 gives 75.
            return string.Format(Localization.Localize("Weather.Fahrenheit"), Mathf.RoundToInt(fahrenheit));
        }
    }
}
