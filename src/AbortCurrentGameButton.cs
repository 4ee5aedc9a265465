/*
 * Sends the game back to the main menu, aborting the current game, when its UI object is pressed.
 */
using UnityEngine;

namespace AntWar {
    [AddComponentMenu("AntWar/UI/Abort Current Game Button")]
    public class AbortCurrentGameButton : MonoBehaviour {
        void OnPress()
        {
            Game.AbortToMainMenu();
        }
    }
}
