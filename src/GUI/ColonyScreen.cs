using AntWar;
using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// The colony's tabs, one shown at a time, and the start of a day.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Colony")]
    public sealed class ColonyScreen : MonoBehaviour
    {
        /// <summary>
        /// One content object per ColonyTab value, in the enum's order.
        /// </summary>
        [SerializeField]
        private GameObject[] _tabs;

        private ColonyTab _selectedTab = ColonyTab.Jobs;

        public ColonyTab SelectedTab
        {
            get { return _selectedTab; }

            set
            {
                _selectedTab = value;
                for (int i = 0; i < _tabs.Length; i++)
                {
                    _tabs[i].SetActive(i == (int)value);
                }
            }
        }

        private void OnEnable()
        {
            // How to Play opens the first time the colony shows in a game; Game.Abort clears the pref.
            if (!AntWarPrefs.GetBool("howToPlayShownOnce", false))
            {
                AntWarPrefs.SetBool("howToPlayShownOnce", true);
                _selectedTab = ColonyTab.HowToPlay;
            }

            SelectedTab = _selectedTab;
        }

        public void OnButtonSimulateDay()
        {
            Game.GUI.ActiveScreen = AntScreen.SimulateDay;
            Game.EventSimulator.BeginDay();
        }
    }
}
