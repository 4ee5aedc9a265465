/*
 * Keeps each currency balance as an integer preference under "market.currency." plus the currency
 * id. A missing key reads as zero, and preferences are saved after every write.
 */
using System;
using UnityEngine;
using AntWar.Market;

namespace AntWar.Market
{
    public sealed class PlayerPrefsVirtualCurrencyManager : IVirtualCurrencyManager
    {
        private const string BaseSubKey = "market.currency.";

        public int GetBalance(string currencyId)
        {
            return AntWarPrefs.GetInt(BaseSubKey + currencyId, 0);
        }

        public void CreditBalance(string currencyId, int amount)
        {
            if (amount < 0) {
                throw new ArgumentException("Cannot spend a negative amount!", "amount");
            }

            int balance = GetBalance(currencyId);
            int newBalance = balance + amount;
            // A sum that wraps past int.MaxValue comes out smaller than the old balance, so the
            // balance is capped instead: int.MaxValue - 5 plus 10 is stored as int.MaxValue.
            if (newBalance < balance) {
                newBalance = int.MaxValue;
            }

            AntWarPrefs.SetInt(BaseSubKey + currencyId, newBalance);
            PlayerPrefs.Save();
        }

        public void DebitBalance(string currencyId, int amount)
        {
            if (amount < 0) {
                throw new ArgumentException("Cannot reward a negative amount!", "amount");
            }

            int balance = GetBalance(currencyId);
            int newBalance = balance - amount;

            // Nothing is written when funds fall short: a balance of 3 minus 5 gives -2, which
            // throws and leaves 3 stored.
            if (newBalance < 0) {
                throw new InvalidOperationException(string.Format(
                    "Virtual currency with balance {0} is insufficient to spend {1}!",
                    balance,
                    amount));
            }

            AntWarPrefs.SetInt(BaseSubKey + currencyId, newBalance);
            PlayerPrefs.Save();
        }

        public void ClearBalance(string currencyId)
        {
            AntWarPrefs.SetInt(BaseSubKey + currencyId, 0);
            PlayerPrefs.Save();
        }
    }
}
