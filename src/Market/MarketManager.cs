/*
 * Static front for in-app purchasing, built around one active instance. OnEnable registers that
 * instance, creates PlayerPrefs-backed currency and purchase-history stores, and starts the
 * configured IVirtualMarket. Once the market raises Ready, the manager keeps it and relays its
 * completed and failed purchases, recording completed ones first. Price and purchase calls are
 * refused until Ready arrives, and the item catalogue is loaded lazily from Resources.
 */
using AntWar.Store;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AntWar.Market
{
    [AddComponentMenu("AntWar/Market/Market Manager")]
    public sealed class MarketManager : MonoBehaviour, ISerializationCallbackReceiver
    {
        #region Singleton

        public static MarketManager Instance { get; private set; }

        /// <summary>
        /// False until the market's Ready event, and always false when the configuration has no
        /// market prefab.
        /// </summary>
        public static bool IsMarketReady
        {
            get { return (Instance != null && Instance._market != null); }
        }

        private static void CheckMarketReady()
        {
            if (!IsMarketReady) {
                throw new InvalidOperationException("Market is not ready.");
            }
        }

        #endregion Singleton

        #region Virtual Market

        /// <summary>
        /// This call and PurchaseItem throw InvalidOperationException rather than reaching a market
        /// that is not ready.
        /// </summary>
        public static string GetLocalizedPriceString(IMarketItem item)
        {
            CheckMarketReady();
            return Instance._market.GetLocalizedPriceString(item);
        }

        public static void PurchaseItem(IMarketItem item)
        {
            CheckMarketReady();
            Instance._market.PurchaseItem(item);
        }

        /// <summary>
        /// These events are static, so subscribers stay attached across manager instances and must
        /// unsubscribe themselves, as PurchaseFailedHandler does.
        /// </summary>
        public static event PurchaseCompleteEventHandler PurchaseComplete;
        public static event PurchaseFailedEventHandler PurchaseFailed;

        #endregion Virtual Market

        #region Currency Manager

        public static IVirtualCurrencyManager Currency {
            get { return (Instance != null ? Instance._currencyManager : null); }
        }

        #endregion Currency Manager

        #region Purchase History

        public static IPurchaseHistory Purchases {
            get { return (Instance != null ? Instance._purchaseHistory : null); }
        }

        #endregion Purchase History

        #region Market Item Index

        /// <summary>
        /// Dropping the index after serialization or deserialization makes the next access rebuild
        /// it from Resources.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            _marketItemIndex = null;
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            _marketItemIndex = null;
        }

        private IDictionary<string, IMarketItem> _marketItemIndex;

        private IDictionary<string, IMarketItem> MarketItemIndex
        {
            get { return _marketItemIndex ?? InitializeMarketItemIndex(); }
        }

        /// <summary>
        /// Loads every StoreItem under the Resources folder "Store Items" and skips any that are
        /// not IMarketItem. When an Id repeats, the last item loaded wins.
        /// </summary>
        private IDictionary<string, IMarketItem> InitializeMarketItemIndex()
        {
            _marketItemIndex = new Dictionary<string, IMarketItem>();

            var storeItems = Resources.LoadAll<StoreItem>("Store Items");
            foreach (var storeItem in storeItems) {
                var marketItem = storeItem as IMarketItem;
                if (marketItem != null) {
                    _marketItemIndex[marketItem.Id] = marketItem;
                }
            }

            return _marketItemIndex;
        }

        private static readonly IMarketItem[] s_MarketItemsNone = new IMarketItem[0];

        public static ICollection<IMarketItem> MarketItems
        {
            // With no active manager this returns an empty array, so callers can iterate without a
            // null check.
            get { return (Instance != null ? Instance.MarketItemIndex.Values : s_MarketItemsNone); }
        }

        /// <summary>
        /// Requires an active manager and returns null for an unknown id.
        /// </summary>
        public static IMarketItem LookupItem(string itemId)
        {
            IMarketItem marketItem;
            Instance.MarketItemIndex.TryGetValue(itemId, out marketItem);
            return marketItem;
        }

        #endregion Market Item Index

        #region Lifecycle

        private void OnEnable()
        {
            // Only one manager may be enabled at a time; OnDisable clears Instance so another one
            // can take over.
            if (Instance != null) {
                throw new InvalidOperationException("Market manager is already active '" + Instance.name + "'. Disable current marget manager before switching to a different instance.");
            }

            Instance = this;

            _currencyManager = new PlayerPrefsVirtualCurrencyManager();
            _purchaseHistory = new PlayerPrefsPurchaseHistory();

            // Reading Market instantiates the market prefab on first access, so Game.Configuration
            // must already be set, as InitGame ensures.
            var market = Game.Configuration.Market;
            if (market != null) {
                // The handler is attached before Initialize because SandboxMarket raises Ready
                // inside Initialize itself.
                market.Ready += OnMarketReady;
                market.Initialize();
            }
        }

        private void OnDisable()
        {
            Instance = null;
        }

        private void OnMarketReady(IVirtualMarket market)
        {
            _market = market;
            market.PurchaseComplete += OnPurchaseComplete;
            market.PurchaseFailed   += OnPurchaseFailed;
        }

        #endregion Lifecycle

        #region Event Handling

        /// <summary>
        /// The history is updated and the item's own completion runs before outside subscribers
        /// hear of the purchase.
        /// </summary>
        private void OnPurchaseComplete(IMarketItem item)
        {
            Purchases.RecordPurchase(item.Id);
            item.OnPurchaseComplete();

            if (PurchaseComplete != null) {
                PurchaseComplete(item);
            }
        }

        private void OnPurchaseFailed()
        {
            if (PurchaseFailed != null) {
                PurchaseFailed();
            }
        }

        #endregion Event Handling

        #region Fields

        private IVirtualMarket              _market;
        private IVirtualCurrencyManager     _currencyManager;
        private IPurchaseHistory            _purchaseHistory;

        #endregion Fields
    }
}
