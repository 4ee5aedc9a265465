/*
 * Fills one NGUI store row from its StoreItem and keeps its purchase state current. OnPopulate
 * sets the icon, the stage label and the description, then shows either the real-money price or
 * the gem cost and required level. OnRefreshState recolours those requirement labels and the
 * purchase button. OnPressPurchaseButton buys the item in one of two ways. Market items
 * (IMarketItem) are handed to MarketManager.PurchaseItem. Gem items are debited from the "gems"
 * balance and rewarded at once through StoreItem.OnPurchaseComplete.
 */
using UnityEngine;
using AntWar.Market;

namespace AntWar {
    namespace Store {
        [AddComponentMenu("AntWar/Store/Standard Item Template")]
        public class StandardStoreItemTemplate : StoreItemTemplate {
            public UISprite iconSprite;
            public UILabel    stageLabel;
            public UILabel    descriptionLabel;
            public UISprite    gemCostIcon;
            public UILabel    gemCostLabel;
            public UISprite    requiredPlayerLevelIcon;
            public UILabel    requiredPlayerLevelLabel;
            public UILabel    iapPriceLabel;
            public UIWidget    purchaseButton;
            public Color    buttonActiveColor = new Color(0.0f, 1.0f, 0.0f, 1.0f);
            public Color    buttonInactiveColor = new Color(0.9f, 0.9f, 0.9f, 0.8f);
            public Color    requirementColor = Color.black;
            public Color    requirementNotMetColor = Color.red;
            
            public override void OnPopulate()
            {
                Player player = Player.Current;
                StoreItem item = Item;
                if (item == null) {
                    return;
                }
                
                iconSprite.atlas = item.IconAtlas;
                // Falls back to the item's GameObject name when no sprite name is configured.
                iconSprite.spriteName = !string.IsNullOrEmpty(item.IconSpriteName) ? item.IconSpriteName : item.name;
                iconSprite.MakePixelPerfect();
                
                // The stage label is shown only for entries with more than one stage; the listing
                // generator sets stage and stageCount. The max-stage text is used when the player
                // already owns this item's upgrade level.
                if (stageCount > 1) {
                    if (player.HasUpgrade(item.UpgradeName, item.Level)) {
                        stageLabel.text = string.Format(Localization.Localize("Store.Item.MaxStage"), stage);
                    }
                    else {
                        stageLabel.text = string.Format(Localization.Localize("Store.Item.Stage"), stage);
                    }
                }
                
                bool stageLabelActive = stageCount > 1;
                stageLabel.gameObject.SetActive(stageLabelActive);
                
                if (descriptionLabel != null) {
                    descriptionLabel.color = Color.white;
                    // "[000000]" is an NGUI colour code that makes the description text black up
                    // to any later colour tags.
                    descriptionLabel.text = "[000000]" + BuildItemDescription();
                }
                
                // Real-money items show only the localized market price. Gem items show the cost,
                // with thousands separators from "N0", and the required player level, and hide the
                // price label.
                var iapItem = item as Market.IMarketItem;
                if (iapItem != null) {
                    iapPriceLabel.text = Market.MarketManager.GetLocalizedPriceString(iapItem);
                    gemCostIcon.gameObject.SetActive(false);
                    gemCostLabel.gameObject.SetActive(false);
                    requiredPlayerLevelIcon.gameObject.SetActive(false);
                    requiredPlayerLevelLabel.gameObject.SetActive(false);
                    iapPriceLabel.gameObject.SetActive(true);
                }
                else {
                    gemCostLabel.text = item.GemCost.ToString("N0");
                    requiredPlayerLevelLabel.text = item.RequiredPlayerLevel.ToString();
                    gemCostIcon.gameObject.SetActive(true);
                    gemCostLabel.gameObject.SetActive(true);
                    requiredPlayerLevelIcon.gameObject.SetActive(true);
                    requiredPlayerLevelLabel.gameObject.SetActive(true);
                    iapPriceLabel.gameObject.SetActive(false);
                }
            }
            
            /// <summary>
            /// Wraps the label in red and inserts it into Description as format argument {0}, then
            /// appends Detail in blue. For example, label "Queen", description "Buy {0}" and detail
            /// "x2" give "Buy [ff0000]Queen[-] [0000ff]x2[-]". An empty label leaves the
            /// description unformatted.
            /// </summary>
            string BuildItemDescription()
            {
                StoreItem item = Item;
                
                string label = item.Label;
                string description = item.Description;
                string detail = item.Detail;
                
                if (string.IsNullOrEmpty(label) == false) {
                    label = string.Format("[ff0000]{0}[-]", label);
                    description = string.Format(description, label);
                }
                
                if (string.IsNullOrEmpty(detail) == false) {
                    description = string.Format("{0} [0000ff]{1}[-]", description, detail);
                }
                
                return description;
            }
            
            public override void OnRefreshState()
            {
                Player player = Player.Current;
                StoreItem item = Item;
                if (item == null) {
                    return;
                }
                
                // Requirement colouring applies only to gem items. A label turns
                // requirementNotMetColor when the gem balance is below the cost or the player's
                // level is below the requirement.
                if ((item is Market.IMarketItem) == false) {
                    bool hasEnoughGems = Market.MarketManager.Currency.GetBalance("gems") >= item.GemCost;
                    bool meetsLevelRequirement = player.Level.LevelNumber >= item.RequiredPlayerLevel;
                    
                    gemCostLabel.color = hasEnoughGems ? requirementColor : requirementNotMetColor;
                    requiredPlayerLevelLabel.color = meetsLevelRequirement ? requirementColor : requirementNotMetColor;
                    
                }
                
                // Hidden once owned; otherwise only its colour reflects CanPurchase, and
                // OnPressPurchaseButton checks again before buying.
                if (purchaseButton != null) {
                    if (HasAlreadyPurchased) {
                        purchaseButton.gameObject.SetActive(false);
                    }
                    else {
                        purchaseButton.gameObject.SetActive(true);
                        purchaseButton.color = CanPurchase ? buttonActiveColor : buttonInactiveColor;
                    }
                }
            }
            
            /// <summary>
            /// Counts as owned when the item is an upgrade the player has at this item's level, or
            /// when it is a non-consumable market item already recorded by the market. Consumable
            /// market items and plain gem items are never treated as owned here.
            /// </summary>
            public virtual bool HasAlreadyPurchased
            {
                get {
                    Player player = Player.Current;
                    StoreItem item = Item;
                    
                    if (item.IsUpgrade && player.HasUpgrade(item.UpgradeName, item.Level)) {
                        return true;
                    }
                    
                    var iapItem = item as Market.IMarketItem;
                    if (iapItem != null && iapItem.Type == Market.MarketItemType.NonConsumable && Market.MarketManager.Purchases.HasPurchasedItem(iapItem.Id)) {
                        return true;
                    }
                    
                    return false;
                }
            }
            
            /// <summary>
            /// Owned items are never purchasable. Market items are purchasable whenever they are
            /// not owned, and only gem items are checked for affordability and required level.
            /// </summary>
            public virtual bool CanPurchase
            {
                get {
                    Player player = Player.Current;
                    StoreItem item = Item;
                    
                    if (HasAlreadyPurchased) {
                        return false;
                    }
                    
                    if (item is Market.IMarketItem) {
                        return true;
                    }
                    
                    if (Market.MarketManager.Currency.CanAfford("gems", item.GemCost) == false) {
                        return false;
                    }
                    
                    if (player.Level.LevelNumber < item.RequiredPlayerLevel) {
                        return false;
                    }
                    
                    return true;
                }
            }
            
            /// <summary>
            /// Pressing while CanPurchase is false does nothing. For market items, this method only
            /// starts the purchase; it grants no reward itself.
            /// </summary>
            public virtual void OnPressPurchaseButton()
            {
                if (CanPurchase == false) {
                    return;
                }
                
                var item = Item;
                var iapItem = item as Market.IMarketItem;
                if (iapItem != null) {
                    Market.MarketManager.PurchaseItem(iapItem);
                }
                else if (Market.MarketManager.Currency.CanAfford("gems", item.GemCost)) {
                    Market.MarketManager.Currency.DebitBalance("gems", item.GemCost);
                    item.OnPurchaseComplete();
                }
            }
        }
    }
}
