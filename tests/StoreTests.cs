/*
 * Exercises the colony's Store tab by pressing its listing rows, then checks gem balances,
 * upgrades, row labels and button colours. Rows are found by their numbered clone names, and each
 * purchase press is followed by half a second of engine time. Market state lives in
 * MarketManager's static currency and purchase records, and the player's own upgrade and purchase
 * counts are compared with it. One test swaps in a sandbox market that approves real-money
 * purchases, then checks that they survive a save and resume.
 */
using System.Reflection;
using AntWar.Market;
using AntWar.Store;
using UnityEngine;
using Xunit;

namespace AntWar.Tests
{
    /// <summary>The colony's Store tab: its rows pressed as a player does, and the markets behind them.</summary>
    public class StoreTests : GameTest
    {
        /// <summary>
        /// Path prefix of the store panel under the colony GUI, which the row and popup paths below
        /// all start from.
        /// </summary>
        private const string Store = "GUI(Clone)/Colony/Store/";

        private static int Gems { get { return MarketManager.Currency.GetBalance("gems"); } }

        private static void OpenStore()
        {
            StartNewGame();
            Press("GUI(Clone)/Colony/Tabs/Store");
        }

        /// <summary>Row n (1-based) of the listing, in the order of the GUI prefab's entries.</summary>
        private static string Row(int n)
        {
            // The first clone has no suffix and later clones carry #n. So row 1 is the bare name,
            // and row 3 ends in #3.
            return Store + "Items/Listing/Store Item Template(Clone)" + (n > 1 ? "#" + n : "");
        }

        private static StandardStoreItemTemplate Template(int n)
        {
            return Find(Row(n)).GetComponent<StandardStoreItemTemplate>();
        }

        private static void Buy(int n)
        {
            Press(Row(n) + "/PurchaseButton");
            // Half a second lets the purchase complete and the row refresh before the test reads
            // it.
            EngineHost.RunSeconds(0.5f);
        }

        [Fact]
        public void GemPurchaseDebitsRecordsTheUpgradeAndHidesTheButton()
        {
            OpenStore();
            int gems = Gems;
            Assert.Equal("weather_station", Template(1).Item.name);
            // The weather station label in the HUD stays hidden until the upgrade is owned.
            Assert.False(Find("GUI(Clone)/HUD/Weather/WeatherStation/Label").activeSelf);

            Buy(1);
            Assert.Equal(gems - 5, Gems);
            Assert.True(Player.Current.HasUpgrade("weather_station"));
            // A single-purchase upgrade hides its buy button once it is owned.
            Assert.False(Find(Row(1) + "/PurchaseButton").activeSelf);
            Assert.True(Find("GUI(Clone)/HUD/Weather/WeatherStation/Label").activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void PurchaseIsRefusedForTooLowALevelOrTooFewGems()
        {
            OpenStore();
            StandardStoreItemTemplate newsRoom = Template(3), weatherStation = Template(1);
            int gems = Gems;
            Assert.Equal("news_room", newsRoom.Item.name);
            // The news room needs a higher level than a new player has. Its button and level label
            // therefore show the not-met colours, and pressing the button changes nothing.
            Assert.Equal(newsRoom.buttonInactiveColor, newsRoom.purchaseButton.color);
            Assert.Equal(newsRoom.requirementNotMetColor, newsRoom.requiredPlayerLevelLabel.color);
            Buy(3);
            Assert.Equal(gems, Gems);
            Assert.False(Player.Current.HasUpgrade("news_room"));

            // Leaves exactly four gems, below the weather station's cost of five, while its level
            // requirement stays met. The colours then mark only the gem cost as unmet.
            MarketManager.Currency.DebitBalance("gems", gems - 4);
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(weatherStation.buttonInactiveColor, weatherStation.purchaseButton.color);
            Assert.Equal(weatherStation.requirementNotMetColor, weatherStation.gemCostLabel.color);
            Assert.Equal(weatherStation.requirementColor, weatherStation.requiredPlayerLevelLabel.color);
            Buy(1);
            Assert.Equal(4, Gems);
            Assert.False(Player.Current.HasUpgrade("weather_station"));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void StagedEntryAdvancesToItsNextStageThenShowsOwned()
        {
            StartNewGame();
            // An entry with no stages is appended before the tab opens, so the listing must cope
            // with it. Appending keeps the earlier rows at their numbers.
            Find(Store + "Items/Listing").GetComponent<StoreListingGenerator>().Entries.Add(new StoreListingEntry()); // no stages
            Press("GUI(Clone)/Colony/Tabs/Store");
            Player player = Player.Current;
            float forage = player.ForageFactor;
            Assert.Equal("Stage 1", Text(Row(2) + "/Stage"));

            // Buying stage 1 swaps the row to the next stage's item, which shows its own cost and
            // level and cannot be bought yet.
            Buy(2);
            Assert.Equal(1, player.GetUpgradeLevel("ant_supermarket"));
            StandardStoreItemTemplate row = Template(2);
            Assert.Equal("ant_supermarket_2", row.Item.name);
            Assert.Equal(2, row.stage);
            Assert.Equal("Stage 2", Text(Row(2) + "/Stage"));
            Assert.Equal("12", Text(Row(2) + "/GemCost"));
            Assert.Equal("3", Text(Row(2) + "/RequiredLevel"));
            Assert.False(row.CanPurchase);

            // Raising the level to 3 and topping the balance up to exactly 12 gems meets stage 2's
            // requirements, so this purchase spends every gem.
            player.Level = Game.Model.Levels.Lookup(3);
            MarketManager.Currency.CreditBalance("gems", 12 - Gems);
            Buy(2);
            Assert.Equal(0, Gems);
            Assert.Equal(2, player.GetUpgradeLevel("ant_supermarket"));
            // Across both stages the forage factor rises by 0.02, compared to five decimal places.
            Assert.Equal(forage + 0.02f, player.ForageFactor, 5);
            // With no stage left, the row keeps the last stage's item and hides its button.
            Assert.Equal("ant_supermarket_2", row.Item.name);
            Assert.False(Find(Row(2) + "/PurchaseButton").activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void UnpaidRealMoneyPurchaseShowsThePopupAndGrantsNothing()
        {
            OpenStore();
            int gems = Gems;
            Assert.False(Find(Store + "PurchaseFailed").activeSelf);

            // Row 4 is a real-money gem pack. With no paying market, the purchase fails, the
            // failure popup shows and nothing is granted.
            Buy(4);
            Assert.True(Find(Store + "PurchaseFailed").activeSelf);
            Assert.Equal(gems, Gems);
            Assert.False(MarketManager.Purchases.HasPurchasedItem("iap.gems_small"));
            Assert.Equal(0, Player.Current.CountPurchases("iap.gems_small"));

            Press(Store + "PurchaseFailed/OkButton");
            Assert.False(Find(Store + "PurchaseFailed").activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void SandboxPurchaseIsRecordedRewardedAndKeptAcrossAResume()
        {
            OpenStore();
            var sandbox = new GameObject("Sandbox Market");
            sandbox.AddComponent<SandboxMarket>().PurchaseOutcome = SandboxPurchaseOutcome.Succeed;
            // Swaps in the sandbox market prefab. The configuration's private _initMarketPrefab
            // flag is reset through reflection, and the manager is disabled and enabled again so
            // it starts over with the new prefab.
            Game.Configuration.marketPrefabGO = sandbox;
            typeof(GameConfiguration).GetField("_initMarketPrefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game.Configuration, false);
            MarketManager manager = MarketManager.Instance;
            manager.enabled = false;
            manager.enabled = true;
            int gems = Gems;

            // One gem pack is bought by call and one by button, so two purchases adding 20 gems in
            // all are expected.
            MarketManager.PurchaseItem(MarketManager.LookupItem("iap.gems_small"));
            Buy(4);
            Assert.Equal(gems + 20, Gems);
            Assert.Equal(2, MarketManager.Purchases.GetPurchaseCount("iap.gems_small"));
            Assert.Equal(2, Player.Current.CountPurchases("iap.gems_small"));
            // The gem pack can be bought again, so its button stays visible. The passport in row 6
            // is a one-time purchase whose button is hidden once bought.
            Assert.True(Find(Row(4) + "/PurchaseButton").activeSelf);
            Buy(6);
            Assert.True(MarketManager.Purchases.HasPurchasedItem("iap.passport"));
            Assert.False(Find(Row(6) + "/PurchaseButton").activeSelf);
            Assert.False(Find(Store + "PurchaseFailed").activeSelf);

            // Persisting directly, then resetting and resuming, checks that the purchase counts
            // and the gem balance come back from the save.
            Game.Current.PersistState();
            EngineHost.Reset();
            BootToMainMenu();
            Press("Main Menu/Resume Game");
            Assert.Equal(2, Player.Current.CountPurchases("iap.gems_small"));
            Assert.Equal(1, Player.Current.CountPurchases("iap.passport"));
            Assert.Equal(gems + 20, Gems);
            Press("GUI(Clone)/Colony/Tabs/Store");
            Assert.False(Find(Row(6) + "/PurchaseButton").activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void GemWormholeGivesAGemOnTheTenthDayOnlyOncePurchased()
        {
            StartNewGame();
            foreach (var e in Game.Model.Events) e.chance = 0f;
            string bonus = Localization.Localize("Play.Log.GemVortexBonus");
            int population = Player.Current.Resources.Population;
            // Runs day 10 twice: first without the gem wormhole, then with it recorded as bought.
            // Only the second pass is expected to add one gem and log the bonus text.
            for (int bought = 0; bought < 2; bought++)
            {
                if (bought == 1) MarketManager.Purchases.RecordPurchase("iap.gem_wormhole", 1);
                Game.Current.DayNumber = 10;
                Player.Current.Resources.Population = population; // no level-up on the second day
                int gems = Gems;
                Press("GUI(Clone)/Colony/SimulateDayButton");
                EngineHost.RunSeconds(5.5f);
                Assert.Equal(gems + bought, Gems);
                Assert.Equal(bought == 1, Text("GUI(Clone)/SimulateDay/Log").Contains(bonus));
                // Returns to the colony so the next pass can press the simulate button again.
                Press("GUI(Clone)/SimulateDay/ReturnToColonyButton");
            }
            Assert.Empty(EngineHost.Errors);
        }
    }
}
