/*
 * Victory screen that plays a cheer sound each time it is enabled and returns to the main menu
 * when OK is pressed.
 */
using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Controller script for the victory screen.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/You Win/Controller")]
    public class YouWinScreen : MonoBehaviour
    {
        public AudioClip cheerSound;

        void OnEnable()
        {
            AnarchyAudioUtility.PlaySound(cheerSound);
        }

        public void OnButtonOk()
        {
            Game.AbortToMainMenu();
        }
    }
}
