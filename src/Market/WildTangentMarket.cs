/*
 * IVirtualMarket configured through serialized WildTangent settings. Initialize does nothing,
 * while price lookup and purchase throw PlatformNotSupportedException.
 */
using System;
using UnityEngine;
using UnityWT;
using AntWar.Market;

namespace AntWar.Market
{
    [AddComponentMenu("AntWar/Market/WildTangent Market")]
    public sealed class WildTangentMarket: MonoBehaviour, IVirtualMarket
    {
        [SerializeField]
        private WTManager _wildTangentManagerPrefab;

        [SerializeField]
        private string _partnerName;

        [SerializeField]
        private string _siteName;

        [SerializeField]
        private string _gameName;

        [SerializeField]
        private string _signatureKey;

        private WTManager _wildTangentManager;

        #region Event Handlers

        public event ReadyEventHandler         Ready;
        public event PurchaseCompleteEventHandler       PurchaseComplete;
        public event PurchaseFailedEventHandler PurchaseFailed;

        #endregion Event Handlers

        /// <summary>
        /// Raises no Ready event, so with this market configured MarketManager.IsMarketReady stays
        /// false. Its price and purchase calls then throw InvalidOperationException before they
        /// reach this class.
        /// </summary>
        public void Initialize()
        {
        }

        public string GetLocalizedPriceString(IMarketItem item)
        {
            throw new System.PlatformNotSupportedException();
        }

        public void PurchaseItem(IMarketItem item)
        {
            Debug.Log("Purchase Item: " + item.Id);
            throw new System.PlatformNotSupportedException();
        }

        /// <summary>
        /// Matches a store SKU to a catalogue item by asking each item for its SKU under this
        /// market. It returns the first match or null, and throws on a null SKU.
        /// </summary>
        private IMarketItem FindItemFromSKU(string sku)
        {
            if (sku == null) {
                throw new ArgumentNullException("sku");
            }

            foreach (var marketItem in MarketManager.MarketItems) {
                string marketItemSKU = marketItem.GetSKU(this);
                if (marketItemSKU == sku) {
                    return marketItem;
                }
            }

            return null;
        }
    }
}
