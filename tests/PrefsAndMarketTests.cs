/*
 * Checks that a saved string-to-int dictionary reads back whole. Also checks that a failed
 * real-money purchase raises PurchaseFailed once and changes neither the purchase records nor the
 * gem balance.
 */
using System.Collections.Generic;
using AntWar.Market;
using Xunit;

namespace AntWar.Tests
{
    public class PrefsAndMarketTests : GameTest
    {
        [Fact]
        public void DictionaryRoundTripSkipsNonNumbersAndClearsTheTarget()
        {
            var saved = new Dictionary<string, int> { { "weather_station", 1 }, { "ant_supermarket", -2 } };
            AntWarPrefs.SetDictionaryStringInt("test.saved", saved);
            var read = new Dictionary<string, int> { { "stale", 9 } };
            // Reading replaces the target's contents, so the stale entry is expected to be gone.
            AntWarPrefs.GetDictionaryStringInt("test.saved", read);
            Assert.Equal(saved, read);

            // Raw stored text with one key=value pair per line. The entry whose value is not a
            // number is dropped on read.
            AntWarPrefs.SetString("test.raw", "news_room=3\nbroken=abc");
            AntWarPrefs.GetDictionaryStringInt("test.raw", read);
            Assert.Equal(new Dictionary<string, int> { { "news_room", 3 } }, read);
        }

        [Fact]
        public void UnpaidIapPurchaseFailsAndGrantsNothing()
        {
            StartNewGame();
            int gems = MarketManager.Currency.GetBalance("gems"), failures = 0;
            PurchaseFailedEventHandler onFailed = () => failures++;
            MarketManager.PurchaseFailed += onFailed;
            // The handler is removed in finally, so a throwing purchase cannot leave it attached
            // for later tests.
            try
            {
                MarketManager.PurchaseItem(MarketManager.LookupItem("iap.passport"));
            }
            finally
            {
                MarketManager.PurchaseFailed -= onFailed;
            }

            Assert.Equal(1, failures);
            Assert.False(MarketManager.Purchases.HasPurchasedItem("iap.passport"));
            Assert.Equal(0, Player.Current.CountPurchases("iap.passport"));
            Assert.Equal(gems, MarketManager.Currency.GetBalance("gems"));
            Assert.Empty(UnityEngine.EngineHost.Errors);
        }
    }
}
