/*
 * On click, opens the configured URL unless a Chartboost impression is currently showing.
 */
using ChartboostSDK;
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Website Link Button")]
    public class WebsiteLinkButton : MonoBehaviour
    {
        public string url;

        void OnClick()
        {
            if (Chartboost.isImpressionVisible())
            {
                return;
            }

            Application.OpenURL(url);
        }
    }
}
