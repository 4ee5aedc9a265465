/*
 * When rewarded, credits _amount to the market currency balance named _currencyId. By default that
 * is the same "gems" balance that store prices are debited from.
 */
using UnityEngine;

namespace AntWar {
    namespace Store {
        [AddComponentMenu("AntWar/Store/Virtual Currency Rewarder")]
        public class VirtualCurrencyRewarder : StoreItemRewarder {
            [SerializeField]
            int _amount;
            [SerializeField]
            string _currencyId = "gems";
            
            public override void Reward()
            {
                Market.MarketManager.Currency.CreditBalance(_currencyId, _amount);
            }
        }
    }
}
