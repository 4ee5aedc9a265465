/*
 * Destroys its game object on enable whenever Game.Configuration has no Market set.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/Filter/For IAP")]
    public class FilterForIap : MonoBehaviour
    {
        private void OnEnable()
        {
            if(Game.Configuration.Market == null)
            {
                Destroy(gameObject);
            }
        }
	}
}
