/*
 * On Awake, marks its game object to persist across scene loads.
 */
using UnityEngine;

namespace AntWar
{
    public sealed class DontDestroyOnLoad : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
