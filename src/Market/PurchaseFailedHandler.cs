/*
 * Shows the assigned popup object whenever MarketManager reports a failed purchase. It subscribes
 * on enable and unsubscribes on disable, because the event is static.
 */
using UnityEngine;
using AntWar.Market;

namespace AntWar.Market
{
    public sealed class PurchaseFailedHandler : MonoBehaviour
    {
        public GameObject popupMessage;

        private void OnEnable()
        {
            MarketManager.PurchaseFailed += OnPurchaseFailed;
        }

        private void OnDisable()
        {
            MarketManager.PurchaseFailed -= OnPurchaseFailed;
        }

        private void OnPurchaseFailed()
        {
            popupMessage.SetActive(true);
        }
    }
}
