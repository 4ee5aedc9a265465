using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Live assets for the current location.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Play/Location Content Container")]
    public sealed class LocationContentContainer : MonoBehaviour
    {
        /// <summary>
        /// The game object that most recently awoke.
        /// </summary>
        public static GameObject Current { get; private set; }

        /// <summary>
        /// Uses Awake rather than OnEnable so Current is set before the object may be disabled
        /// below; the container that woke last replaces any earlier one.
        /// </summary>
        void Awake()
        {
            // Set the current location content container
            Current = gameObject;

            // Disable self, save for the simulation screen
            if (Game.GUI.ActiveScreen != AntGUI.AntScreen.SimulateDay)
                gameObject.SetActive(false);
        }
    }
}
