using System;
using System.Linq;

namespace AntWar.Market
{
    /// <summary>
    /// Enumeration of the different type of market items.
    /// </summary>
    public enum MarketItemType
    {
        /// <summary>
        /// A consumable market item.
        /// </summary>
        Consumable,

        /// <summary>
        /// A non-consumable market item.
        /// </summary>
        NonConsumable
    }

    /// <summary>
    /// Event handler for when the market is ready.
    /// </summary>
    /// <param name="market">The market that is ready.</param>
    public delegate void ReadyEventHandler(IVirtualMarket market);

    /// <summary>
    /// Event handler for when a purchase completes.
    /// </summary>
    /// <param name="item">The item that was purhcased.</param>
    public delegate void PurchaseCompleteEventHandler(IMarketItem item);

    /// <summary>
    /// Event handler for when a purchase fails.
    /// </summary>
    public delegate void PurchaseFailedEventHandler();

    /// <summary>
    /// An interface for a market item.
    /// </summary>
    public interface IMarketItem
    {
        /// <summary>
        /// The item identifier.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The type of item.
        /// </summary>
        MarketItemType Type { get; }

        /// <summary>
        /// Get the sku given the current market.
        /// </summary>
        string GetSKU(IVirtualMarket market);

        /// <summary>
        /// Callback for additional processing after a purchase.
        /// </summary>
        void OnPurchaseComplete();
    }

    /// <summary>
    /// An interface for a Virtual Market.
    /// </summary>
    public interface IVirtualMarket
    {
        /// <summary>
        /// Initialize the market.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Get a localized price string for the specified item.
        /// </summary>
        /// <param name="item">The item to get the price for.</param>
        /// <returns>A localized price string for the specified item.</returns>
        string GetLocalizedPriceString(IMarketItem item);

        /// <summary>
        /// Purchase the specified item.
        /// </summary>
        /// <param name="item">The item to be purchased.</param>
        void PurchaseItem(IMarketItem item);

        /// <summary>
        /// Event that is fired when the market is ready.
        /// </summary>
        event ReadyEventHandler Ready;

        /// <summary>
        /// Event that is fired when a purchase is complete.
        /// </summary>
        event PurchaseCompleteEventHandler PurchaseComplete;

        /// <summary>
        /// Event that is fired when a purchase fails.
        /// </summary>
        event PurchaseFailedEventHandler PurchaseFailed;
    }

    /// <summary>
    /// An interface for a Virtual Currency Manager.
    /// </summary>
    public interface IVirtualCurrencyManager
    {
        /// <summary>
        /// Returns the balance of the given currency id.
        /// </summary>
        /// <param name="currencyId">The currency identifier.</param>
        /// <returns>The balance of the given currency id.</returns>
        int GetBalance(string currencyId);

        /// <summary>
        /// Provides the specified amount of currency to the balance.
        /// </summary>
        /// <param name="currencyId">The currency identifier.</param>
        /// <param name="amount">The amount to be provided.</param>
        void CreditBalance(string currencyId, int amount);

        /// <summary>
        /// Withdraws the specified amount of currency from the balance.
        /// </summary>
        /// <param name="currencyId">The currency identifier.</param>
        /// <param name="amount">The amount to be withdrawn.</param>
        void DebitBalance(string currencyId, int amount);

        /// <summary>
        /// Sets the currency balance level to zero.
        /// </summary>
        /// <param name="currencyId">The currency identifier.</param>
        void ClearBalance(string currencyId);
    }

    /// <summary>
    /// Purchase counts kept per item id.
    /// </summary>
    public interface IPurchaseHistory
    {
        /// <summary>
        /// Adds quantity to the count stored for itemId.
        /// </summary>
        void RecordPurchase(string itemId, int quantity);

        /// <summary>
        /// Returns the recorded count for itemId.
        /// </summary>
        int GetPurchaseCount(string itemId);
    }
}
