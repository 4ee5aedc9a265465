/*
 * Stores each item's purchase count as a preference under "market.history." plus the item id, and
 * saves preferences after every change.
 */
using System;
using UnityEngine;
using AntWar.Market;

namespace AntWar.Market
{
    public sealed class PlayerPrefsPurchaseHistory : IPurchaseHistory
    {
        private const string BaseSubKey = "market.history.";

        public void RecordPurchase(string itemId, int quantity)
        {
            int count = GetPurchaseCount(itemId);
            // Counts never drop below zero: a count of 2 with a quantity of -5 is stored as 0.
            int newCount = Mathf.Max(0, count + quantity);

            AntWarPrefs.SetInt(BaseSubKey + itemId, newCount);
            PlayerPrefs.Save();
        }

        public int GetPurchaseCount(string itemId)
        {
            if (itemId == null) {
                throw new ArgumentNullException("itemId");
            }

            if (itemId == string.Empty) {
                throw new ArgumentException("Argument was an empty string.", "itemId");
            }

            return AntWarPrefs.GetInt(BaseSubKey + itemId, 0);
        }
    }
}
