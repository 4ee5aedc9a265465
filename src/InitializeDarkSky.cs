using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Initializes the dark sky object.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Play/Initialize Dark Sky")]
    public sealed class InitializeDarkSky : MonoBehaviour
    {
        void OnEnable()
        {
            // Registers this object as the dark sky for weather effects, then removes the script
            // so later enables don't register it again.
            WeatherEffects.CurrentDarkSkyObject = gameObject;

            // Destroy this script, since we no longer need it
            Destroy(this);
        }
    }
}
