using AntWar;
using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// Controller of the game's interface: shows one screen at a time, and the message popup.
    /// </summary>
    [AddComponentMenu("AntWar/UI/AntGUI")]
    public sealed class AntGUI : MonoBehaviour
    {
        /// <summary>
        /// One object per AntScreen value, in the enum's order.
        /// </summary>
        [SerializeField]
        private GameObject[] _screens;

        [SerializeField]
        private GameObject _popup;

        [SerializeField]
        private UILabel _popupTitle;

        [SerializeField]
        private UILabel _popupMessage;

        private AntScreen _activeScreen = AntScreen.Colony;

        /// <summary>
        /// The weather effects moved under the day screen's panel.
        /// </summary>
        private WeatherEffects _weatherEffects;

        /// <summary>
        /// The location content last shown with the day screen.
        /// </summary>
        private GameObject _dayContent;

        /// <summary>
        /// Shows the screen and hides the others. The location's content shows only with the day screen.
        /// </summary>
        public AntScreen ActiveScreen
        {
            get { return _activeScreen; }

            set
            {
                _activeScreen = value;
                for (int i = 0; i < _screens.Length; i++)
                {
                    _screens[i].SetActive(i == (int)value);
                }

                GameObject content = LocationContentContainer.Current;
                if (content != null)
                {
                    content.SetActive(value == AntScreen.SimulateDay);
                }

                if (value == AntScreen.SimulateDay)
                {
                    _dayContent = content;
                    // A location's effects are still under its content until they first show; those of
                    // an earlier location are replaced.
                    WeatherEffects effects = (content != null ? content.GetComponentInChildren<WeatherEffects>(true) : null);
                    if (effects != null)
                    {
                        if (_weatherEffects != null)
                        {
                            Destroy(_weatherEffects.gameObject);
                        }

                        _weatherEffects = effects;
                        effects.InitPanel(_screens[(int)AntScreen.SimulateDay].GetComponent<UIPanel>());
                    }

                    WeatherEffects.UpdateWeatherVisualization();
                }
            }
        }

        /// <summary>
        /// Content that loads while the day screen shows (the yard after a game over) is taken as on a switch to it.
        /// </summary>
        void Update()
        {
            if (_activeScreen == AntScreen.SimulateDay && LocationContentContainer.Current != _dayContent)
            {
                ActiveScreen = AntScreen.SimulateDay;
            }
        }

        public ColonyScreen ColonyScreen { get { return GetScreen<ColonyScreen>(AntScreen.Colony); } }

        public FeedbackScreen SimulateDayScreen { get { return GetScreen<FeedbackScreen>(AntScreen.SimulateDay); } }

        public BattleScreen BattleScreen { get { return GetScreen<BattleScreen>(AntScreen.Battle); } }

        public FeedbackScreen BattleVictoryScreen { get { return GetScreen<FeedbackScreen>(AntScreen.BattleVictory); } }

        public FeedbackScreen BattleRetreatScreen { get { return GetScreen<FeedbackScreen>(AntScreen.BattleRetreat); } }

        public LevelUpScreen LevelUpScreen { get { return GetScreen<LevelUpScreen>(AntScreen.LevelUp); } }

        private T GetScreen<T>(AntScreen screen) where T : Component
        {
            return _screens[(int)screen].GetComponent<T>();
        }

        /// <summary>
        /// Shows the popup over any screen; its OK button hides it.
        /// </summary>
        public void ShowMessagePopup(string title, string message)
        {
            _popupTitle.text = title;
            _popupMessage.text = message;
            _popup.SetActive(true);
        }
    }
}
