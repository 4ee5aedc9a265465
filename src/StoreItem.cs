/*
 * A store entry configured in the inspector, with an icon, a gem price, a required player level
 * and an optional upgrade name and level. Its localized label, description and detail are looked
 * up under keys built from the GameObject name and cached on first read. On purchase,
 * OnPurchaseComplete records the purchase by name and then calls RewardGoods. RewardGoods records
 * the upgrade, runs every StoreItemRewarder on the same GameObject and plays the purchase sound.
 */
using UnityEngine;

namespace AntWar {
    namespace Store {
        [AddComponentMenu("AntWar/Store/General Item")]
        public class StoreItem : MonoBehaviour {
            [SerializeField]
            UIAtlas             _iconAtlas;
            [SerializeField]
            string              _iconSpriteName;
            /// <summary>
            /// The inspector limits this to 1–1000, while the Level setter only enforces the lower
            /// bound.
            /// </summary>
            [SerializeField, Range(1, 1000)]
            int                 _level = 1;
            [SerializeField]
            string              _upgradeName = string.Empty;
            [SerializeField]
            int                 _requiredPlayerLevel = 1;
            [SerializeField]
            int                 _gemCost;
            [SerializeField]
            AudioClip           _purchasedItemSound;
            
            [System.NonSerialized]
            string                _localizedLabel;
            [System.NonSerialized]
            string                _localizedDescription;
            [System.NonSerialized]
            string                _localizedDetail;
            
            public UIAtlas IconAtlas
            {
                get { return _iconAtlas; }
            }
            
            public string IconSpriteName
            {
                get { return _iconSpriteName; }
            }
            
            public virtual int Level
            {
                get { return _level; }
                // Values below 1 become 1; for example, setting 0 or -3 stores 1.
                set { _level = Mathf.Max(1, value); }
            }
            
            public virtual string UpgradeName
            {
                get { return _upgradeName; }
                set { _upgradeName = value; }
            }
            
            /// <summary>
            /// Any non-empty upgrade name makes this an upgrade. Upgrades are treated as owned once
            /// the player has UpgradeName at Level, which hides them from later stages and
            /// purchases.
            /// </summary>
            public bool IsUpgrade
            {
                get { return string.IsNullOrEmpty(_upgradeName) == false; }
            }
            
            public virtual int RequiredPlayerLevel
            {
                get { return _requiredPlayerLevel; }
                set { _requiredPlayerLevel = value; }
            }
            
            public virtual int GemCost
            {
                get { return _gemCost; }
                set { _gemCost = value; }
            }

            /// <summary>
            /// The sound played when purchasing this object.
            /// </summary>
            public AudioClip PurchasedItemSound
            {
                get { return _purchasedItemSound; }
            }
            
            /// <summary>
            /// Looks up the key "Store.Item[&lt;name&gt;].Label". A missing key caches an empty
            /// string, which is non-null, so each getter queries Localization at most once per
            /// instance. The cache fields are NonSerialized and so are not saved with the object.
            /// </summary>
            public string Label {
                get {
                    if (_localizedLabel == null) {
                        string baseLoc = "Store.Item[" + name + "].Label";
                        _localizedLabel = Localization.instance.ContainsKey(baseLoc) ? Localization.Localize(baseLoc) : string.Empty;
                    }
                    return _localizedLabel;
                }
            }
            
            public string Description {
                get {
                    if (_localizedDescription == null) {
                        string baseLoc = "Store.Item[" + name + "].Description";
                        _localizedDescription = Localization.instance.ContainsKey(baseLoc) ? Localization.Localize(baseLoc) : string.Empty;
                    }
                    return _localizedDescription;
                }
            }
            
            public string Detail {
                get {
                    if (_localizedDetail == null) {
                        string baseLoc = "Store.Item[" + name + "].Detail";
                        _localizedDetail = Localization.instance.ContainsKey(baseLoc) ? Localization.Localize(baseLoc) : string.Empty;
                    }
                    return _localizedDetail;
                }
            }
            
            /// <summary>
            /// Empty virtual hook; StoreMarketItem overrides it and calls base.OnEnable.
            /// </summary>
            protected virtual void OnEnable()
            {
            }
            
            /// <summary>
            /// Runs in this order: the upgrade is recorded, the rewarders run in the order
            /// GetComponents returns them, then the sound plays. No purchase is recorded here.
            /// </summary>
            public void RewardGoods()
            {
                Player player = Player.Current;
                
                if (IsUpgrade) {
                    player.RecordUpgrade(UpgradeName, Level);
                }
                foreach (StoreItemRewarder rewarder in GetComponents<StoreItemRewarder>()) {
                    rewarder.Reward();
                }
                
                AnarchyAudioUtility.PlaySound(PurchasedItemSound);
            }
            
            /// <summary>
            /// Called by the gem purchase path once the gems are debited. It records the purchase
            /// under the GameObject name, then grants the goods.
            /// </summary>
            public void OnPurchaseComplete()
            {
                Player player = Player.Current;
                player.RecordPurchase(name);
                RewardGoods();
            }
        }
    }
}
