/*
 * The two temperature units, Fahrenheit and Celsius, that can be chosen.
 */
namespace AntWar
{
    public enum TemperatureFormat
    {
        Fahrenheit,
        Celsius
    }
}
