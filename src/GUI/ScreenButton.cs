/*
 * Switches the interface to its screen on press down; the field defaults to the day screen, so an
 * unset button shows that.
 */
using AntWar;
using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// Shows a screen when pressed.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen Button")]
    public sealed class ScreenButton : MonoBehaviour
    {
        public AntScreen screen = AntScreen.SimulateDay;

        private void OnPress(bool pressed)
        {
            if (pressed)
            {
                Game.GUI.ActiveScreen = screen;
            }
        }
    }
}
