/*
 * Removes itself when a persisted game can be resumed, mirroring the resume button, and otherwise
 * starts a new game of the configured ant type on press.
 */
using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Start game button.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Main Menu/Start Game Button")]
    public class StartGameButton : MonoBehaviour
    {
        public string antTypeName;

        void OnEnable()
        {
            if (Game.CanResumePersisted)
                Destroy(gameObject);
        }

        void OnPress()
        {
            Game.StartNew(antTypeName);
        }
    }
}
