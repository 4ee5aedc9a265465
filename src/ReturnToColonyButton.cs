using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Returns the player to Colony for further management.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Play/Return to Colony Button")]
    public class ReturnToColonyButton : MonoBehaviour
    {
        /// <summary>
        /// Each accepted press advances exactly one day; presses during event simulation are
        /// ignored so no day is stepped mid-simulation.
        /// </summary>
        void OnPress()
        {
            // Do nothing in simulation mode
            if (Game.EventSimulator.IsSimulatingEvents)
                return;

            // Trigger Colony, with Jobs tab shown and selected
            Game.GUI.ActiveScreen = AntGUI.AntScreen.Colony;
            Game.GUI.ColonyScreen.SelectedTab = ColonyTab.Jobs;

            // Simulate a day
            Game.EventSimulator.StepToNextDay();
        }
    }
}
