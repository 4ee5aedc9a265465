using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// Sets the UILabel on this object to the localized text of a key.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Localized Label")]
    public sealed class LocalizedLabel : MonoBehaviour
    {
        public string key;

        private void OnEnable()
        {
            GetComponent<UILabel>().text = Localization.Localize(key);
        }
    }
}
