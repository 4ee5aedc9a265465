/*
 * Switches the colony screen to this button's tab on press down, not on release; the tab value
 * indexes that screen's tab objects.
 */
using AntWar;
using UnityEngine;

namespace AntGUI
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Tab Button")]
    public sealed class ColonyTabButton : MonoBehaviour
    {
        public ColonyTab tab;

        private void OnPress(bool pressed)
        {
            if (pressed)
            {
                Game.GUI.ColonyScreen.SelectedTab = tab;
            }
        }
    }
}
