/*
 * Toggles the global Game.TemperatureFormat between Celsius and Fahrenheit on each press and sets
 * the attached UISprite to the format the next press would switch to. OnEnable refreshes the
 * sprite as well, so it matches a setting changed while disabled.
 */
using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Cycles the temperature format from Celsius to Fahrenheit, and back.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Cycle Temperature Format")]
    public class CycleTemperatureFormat : MonoBehaviour
    {
        [SerializeField]
        string      _spriteNameCycleToC = "cycle_temp_to_c";
        [SerializeField]
        string      _spriteNameCycleToF = "cycle_temp_to_f";

        void OnEnable()
        {
            UpdateVisualState();
        }

        void OnPress(bool pressed)
        {
            if (pressed)
            {
                Game.TemperatureFormat = (Game.TemperatureFormat == TemperatureFormat.Celsius) ? TemperatureFormat.Fahrenheit : TemperatureFormat.Celsius;
                UpdateVisualState();
            }
        }

        void UpdateVisualState()
        {
            var spriteWidget            = GetComponent<UISprite>();
            // Shows the opposite of the current format: while in Celsius, the sprite offers
            // Fahrenheit.
            spriteWidget.spriteName     = Game.TemperatureFormat == TemperatureFormat.Celsius ? _spriteNameCycleToF : _spriteNameCycleToC;
        }
    }
}
