/*
 * Convenience operations over the purchase history and currency interfaces, built only from their
 * count, record and balance calls.
 */
using UnityEngine;
using AntWar.Market;

namespace AntWar.Market
{
    public static class MarketExtensions
    {
        public static bool HasPurchasedItem(this IPurchaseHistory purchases, string itemId)
        {
            return (purchases.GetPurchaseCount(itemId) != 0);
        }

        public static void RecordPurchase(this IPurchaseHistory purchases, string itemId)
        {
            purchases.RecordPurchase(itemId, 1);
        }

        public static void ClearPurchaseHistory(this IPurchaseHistory purchases)
        {
            foreach (var marketItem in MarketManager.MarketItems) {
                // Adds the negative of each count, which PlayerPrefsPurchaseHistory clamps at
                // zero, so a count of 3 becomes 3 - 3 = 0. Only items in MarketManager.MarketItems
                // are cleared, and there are none when no manager is active.
                purchases.RecordPurchase(marketItem.Id, -purchases.GetPurchaseCount(marketItem.Id));
            }
        }

        /// <summary>
        /// Evaluates if the player has at least the specified credit in a currency.
        /// </summary>
        public static bool CanAfford(this IVirtualCurrencyManager currencyManager, string currencyId, int amount)
        {
            return amount <= currencyManager.GetBalance(currencyId);
        }
    }
}
