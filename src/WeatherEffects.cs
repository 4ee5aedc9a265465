/*
 * Shows or hides sky effect objects to match the weather simulator's current sky type. The enabled
 * instance registers itself in a static field, so the static UpdateWeatherVisualization call
 * reaches it and does nothing when none is enabled. InitPanel moves the effects under a UI panel,
 * keeping their local transform, and anchors the rainbow to that panel. The update then switches
 * each effect on or off, along with a static dark-sky object if one is assigned.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Play/Weather Effects")]
    public class WeatherEffects : MonoBehaviour
    {
        [SerializeField]
        private GameObject _darkCloudsEffect;

        [SerializeField]
        private GameObject _fluffyCloudsEffect;

        [SerializeField]
        private GameObject _rainbowEffect;

        [SerializeField]
        private GameObject _lightningEffect;

        [SerializeField]
        private GameObject _hailEffect;

        [SerializeField]
        private GameObject _rainEffect;

        [SerializeField]
        private GameObject _iceStormEffect;

        [SerializeField]
        private GameObject _snowEffect;

        /// <summary>
        /// Shared dark-sky object; it may be null, in which case the update skips it.
        /// </summary>
        public static GameObject CurrentDarkSkyObject { get; set; }

        private static WeatherEffects s_Instance;

        public static void UpdateWeatherVisualization()
        {
            if (s_Instance == null)
            {
                return;
            }

            s_Instance.DoUpdateWeatherVisualization();
        }

        private void OnEnable()
        {
            // If several instances are enabled, the most recently enabled one receives the static
            // update calls.
            s_Instance = this;
        }

        private void OnDisable()
        {
            // Clears the static only if it still points here, so disabling an older instance does
            // not unregister a newer one.
            if (s_Instance == this)
            {
                s_Instance = null;
            }
        }

        public void InitPanel(UIPanel panel)
        {
            Transform tfrm = panel.transform;

            Transform thisTfrm = transform;
            // Local position, rotation and scale are saved and restored because assigning a parent
            // keeps the world placement and would otherwise change the local values.
            Vector3 pos = thisTfrm.localPosition;
            Quaternion rot = thisTfrm.localRotation;
            Vector3 scale = thisTfrm.localScale;

            thisTfrm.parent = tfrm;
            thisTfrm.localPosition = pos;
            thisTfrm.localRotation = rot;
            thisTfrm.localScale = scale;

            // The rainbow widget is stretched to the panel's full width, with its top at the
            // panel's top and its bottom 381 units below that top.
            UIWidget widget = _rainbowEffect.GetComponent<UIWidget>();
            widget.topAnchor.target = tfrm;
            widget.topAnchor.Set(1.0f, 0.0f);

            widget.bottomAnchor.target = tfrm;
            widget.bottomAnchor.Set(1.0f, -381.0f);


            widget.leftAnchor.target = tfrm;
            widget.leftAnchor.Set(0.0f, 0.0f);

            widget.rightAnchor.target = tfrm;
            widget.rightAnchor.Set(1.0f, 0.0f);
        }

        void DoUpdateWeatherVisualization()
        {
            WeatherSimulator weather = Game.WeatherSimulator;

            var skyType = weather.SkyType;
            // Scattered showers count as both rainbow and rain, and both thunderstorm kinds also
            // show rain.
            bool isRainbow = skyType == AntWar.Model.SkyType.ScatteredShowers;
            bool isStorm = skyType == AntWar.Model.SkyType.ScatteredThunderstorms || skyType == AntWar.Model.SkyType.SevereThunderstorms;
            bool isHail = skyType == AntWar.Model.SkyType.HailStorm;
            bool isRain = skyType == AntWar.Model.SkyType.Rain || skyType == AntWar.Model.SkyType.ScatteredShowers || isStorm;
            bool isIce = skyType == AntWar.Model.SkyType.IceStorm;
            bool isSnow = skyType == AntWar.Model.SkyType.Snow || skyType == AntWar.Model.SkyType.ScatteredFlurries;
            bool isFluffyClouds = skyType == AntWar.Model.SkyType.PartlyCloudySkies;
            bool isDarkClouds = skyType == AntWar.Model.SkyType.CloudySkies;
            // The dark-sky image shows only for cloudy skies, rain, snow and severe thunderstorms,
            // not for the scattered variants.
            bool showDarkSkyImage = isDarkClouds || skyType == AntWar.Model.SkyType.Rain || skyType == AntWar.Model.SkyType.Snow || skyType == AntWar.Model.SkyType.SevereThunderstorms;

            // Turning the object off and on also runs OnDisable and OnEnable, which clear
            // s_Instance and then set it back to this object.
            gameObject.SetActive(false);
            if (CurrentDarkSkyObject != null)
            {
                CurrentDarkSkyObject.SetActive(showDarkSkyImage);
            }
            _rainbowEffect.SetActive(isRainbow);
            _lightningEffect.SetActive(isStorm);
            _hailEffect.SetActive(isHail);
            _rainEffect.SetActive(isRain);
            _iceStormEffect.SetActive(isIce);
            _snowEffect.SetActive(isSnow);
            _fluffyCloudsEffect.SetActive(isFluffyClouds);
            _darkCloudsEffect.SetActive(isDarkClouds);

            gameObject.SetActive(true);
        }
    }
}
