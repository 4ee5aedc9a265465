/*
 * Adapts Unity IAP to IVirtualMarket. Initialize registers each catalogue item from MarketManager
 * under its SKU for this market, and Unity IAP later calls back through IStoreListener. Only a
 * successful initialization stores the controller and raises Ready. Purchases start through the
 * controller, and their results come back through ProcessPurchase or OnPurchaseFailed, which
 * forward them as events with the item matched by SKU.
 */
using System;
using UnityEngine;
using Purchasing = UnityEngine.Purchasing;
using AntWar.Market;

namespace AntWar.Market
{
    [AddComponentMenu("AntWar/Market/Unity IAP Market")]
    public sealed class UnityIapMarket : MonoBehaviour, IVirtualMarket, Purchasing.IStoreListener
    {
        private Purchasing.IStoreController controller;
        private Purchasing.IExtensionProvider extensions;

        #region Event Handlers

        public event ReadyEventHandler         Ready;
        public event PurchaseCompleteEventHandler       PurchaseComplete;
        public event PurchaseFailedEventHandler PurchaseFailed;

        #endregion Event Handlers

        void Purchasing.IStoreListener.OnInitialized(Purchasing.IStoreController controller, Purchasing.IExtensionProvider extensions)
        {
            // GetLocalizedPriceString and PurchaseItem both depend on this controller, which is
            // why MarketManager blocks those calls until Ready has been raised.
            this.controller = controller;
            this.extensions = extensions;

            if (Ready != null) {
                Ready(this);
            }

            Debug.Log("Unity IAP was initialized.");
        }

        void Purchasing.IStoreListener.OnInitializeFailed(Purchasing.InitializationFailureReason error)
        {
            // Only logs the failure; Ready is never raised, so MarketManager stays not ready.
            Debug.LogError(error);
        }

        Purchasing.PurchaseProcessingResult Purchasing.IStoreListener.ProcessPurchase(Purchasing.PurchaseEventArgs e)
        {
            if (PurchaseComplete != null) {
                // The item passed on is null when no catalogue item has this SKU.
                PurchaseComplete(FindItemFromSKU(e.purchasedProduct.definition.id));
            }

            // Returning Complete tells Unity IAP the purchase is finished now, so it is not
            // delivered again as pending.
            return Purchasing.PurchaseProcessingResult.Complete;
        }

        void Purchasing.IStoreListener.OnPurchaseFailed(Purchasing.Product product, Purchasing.PurchaseFailureReason failureReason)
        {
            if (PurchaseFailed != null) {
                PurchaseFailed();
            }
        }

        public void Initialize()
        {
            var module = Purchasing.StandardPurchasingModule.Instance();
            var builder = Purchasing.ConfigurationBuilder.Instance(module);
            // MarketManager.Instance is already set when its OnEnable calls Initialize, so the
            // catalogue is available here.
            foreach (var marketItem in MarketManager.MarketItems) {
                var productType = default(Purchasing.ProductType);
                switch (marketItem.Type) {
                    case MarketItemType.Consumable: {
                        productType = Purchasing.ProductType.Consumable;
                        break;
                    }
                    case MarketItemType.NonConsumable: {
                        productType = Purchasing.ProductType.NonConsumable;
                        break;
                    }
                    default: {
                        // Any other item type stops initialization before Unity IAP is started.
                        throw new System.InvalidOperationException(string.Format("Unknown product type '{0}'.", marketItem.Type));
                    }
                }

                builder.AddProduct(marketItem.GetSKU(this), productType);
            }

            Debug.Log("Initializing Unity IAP...");
            Purchasing.UnityPurchasing.Initialize(this, builder);
        }

        public string GetLocalizedPriceString(IMarketItem item)
        {
            string sku = item.GetSKU(this);
            return controller.products.WithID(sku).metadata.localizedPriceString;
        }

        public void PurchaseItem(IMarketItem item)
        {
            string sku = item.GetSKU(this);
            controller.InitiatePurchase(sku);
        }

        private IMarketItem FindItemFromSKU(string sku)
        {
            if (sku == null) {
                throw new ArgumentNullException("sku");
            }

            foreach (var marketItem in MarketManager.MarketItems) {
                string marketItemSKU = marketItem.GetSKU(this);
                // A linear scan in which the first item whose SKU for this market matches wins.
                if (marketItemSKU == sku) {
                    return marketItem;
                }
            }

            return null;
        }
    }
}
