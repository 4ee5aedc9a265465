/*
 * A store item sold for real money through the market layer. Its market Id is the GameObject name,
 * cached in _id, and the cache is cleared on both Unity serialization callbacks. GetSKU returns
 * the configured _marketItemId whatever market is passed. The price string has literal "\n"
 * sequences turned into newlines when enabled.
 */
using UnityEngine;

namespace AntWar {
    namespace Store {
        [AddComponentMenu("AntWar/Store/Market Item")]
        public class StoreMarketItem : StoreItem, Market.IMarketItem, ISerializationCallbackReceiver
        {
            [SerializeField]
            Market.MarketItemType _marketItemType;
            [SerializeField]
            string _marketItemId;
            
            string _id;
            
            [SerializeField]
            string _wildTangentItemPriceString = string.Empty;
            
            public Market.MarketItemType MarketItemType
            {
                get { return _marketItemType; }
            }
            
            public virtual string MarketItemId
            {
                get { return _marketItemId; }
                set { _marketItemId = value; }
            }
            
            public string WildTangentItemPriceString
            {
                get { return _wildTangentItemPriceString; }
            }
            
            protected override void OnEnable()
            {
                base.OnEnable();
                // After the first conversion no "\n" sequences remain, so later enables leave the
                // string unchanged.
                _wildTangentItemPriceString = _wildTangentItemPriceString.Replace("\\n", "\n");
            }
            
            string Market.IMarketItem.Id
            {
                get {
                    // Read lazily from the GameObject name; the cached value is kept until a
                    // serialization callback clears it.
                    if (_id == null) {
                        _id = name;
                    }
                    return _id;
                }
            }
            
            Market.MarketItemType Market.IMarketItem.Type
            {
                get { return _marketItemType; }
            }
            
            public string GetSKU(Market.IVirtualMarket market)
            {
                return _marketItemId;
            }
            
            /// <summary>
            /// Clearing _id means the next Id read takes the object's current name.
            /// </summary>
            void ISerializationCallbackReceiver.OnAfterDeserialize()
            {
                _id = null;
            }
            
            void ISerializationCallbackReceiver.OnBeforeSerialize()
            {
                _id = null;
            }
        }
    }
}
