/*
 * Removes itself on enable when no persisted game can be resumed; on press it rechecks that
 * condition before resuming the persisted game.
 */
using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Resume game button
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Main Menu/Resume Game Button")]
    public class ResumeGameButton : MonoBehaviour
    {
        void OnEnable()
        {
            if (!Game.CanResumePersisted)
                Destroy(gameObject);
        }

        void OnPress()
        {
            if (Game.CanResumePersisted)
                Game.ResumePersisted();
        }
    }
}
