/*
 * Loads a scene by name once the configured delay in seconds has passed after Awake, or by build
 * index when the name is blank.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AntWar
{
    [AddComponentMenu("AntWar/System/Load Level After Delay")]
    public sealed class LoadLevelAfterDelay : MonoBehaviour
    {
        [SerializeField]
        private float _delay = 1.0f;

        [SerializeField]
        private string _levelName = string.Empty;

        [SerializeField]
        private int _levelIndex = 1;

        private void Awake()
        {
            Invoke("DoLoadLevel", _delay);
        }

        private void DoLoadLevel()
        {
            // A name made only of spaces counts as blank, so _levelIndex is used; any other name
            // takes precedence over the index.
            if (!string.IsNullOrEmpty(_levelName.Trim())) {
                SceneManager.LoadScene(_levelName);
            }
            else {
                SceneManager.LoadScene(_levelIndex);
            }
        }
    }
}
