using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Simple script that sets the active state of a target object when the button gets pressed.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Button Press Activate")]
    public class UIButtonPressActivate : MonoBehaviour
    {
        /// <summary>
        /// The object whose active state is changed.
        /// </summary>
        public GameObject target;

        /// <summary>
        /// GameObject's active state that should occur when the object gets pressed.
        /// </summary>
        public bool state = true;

        /// <summary>
        /// When the collider gets pressed, set the target's active state.
        /// </summary>
        void OnPress(bool pressed)
        {
            // Only press-down acts. Releases and a missing target do nothing.
            if (pressed && target != null)
            {
                NGUITools.SetActive(target, state);
            }
        }
    }
}
