/*
 * Base for UI rows that display one StoreItem. Assigning a different Item calls OnItemChanged,
 * which by default repopulates the row and then refreshes its state; enabling the row only
 * refreshes its state. StoreListingGenerator writes stage and stageCount before it assigns Item.
 */
using UnityEngine;

namespace AntWar
{
    namespace Store
    {
        [AddComponentMenu("")]
        public abstract class StoreItemTemplate : MonoBehaviour
        {
            [HideInInspector]
            public int stage;
            [HideInInspector]
            public int stageCount;

            StoreItem _item;

            public StoreItem Item
            {
                get { return _item; }
                set {
                    // Assigning the same item does nothing. Assigning null is allowed and still
                    // triggers OnPopulate, so overrides must handle a null Item;
                    // StandardStoreItemTemplate returns early in that case.
                    if (value != _item) {
                        var oldItem = _item;
                        _item = value;
                        OnItemChanged(oldItem);
                    }
                }
            }

            protected virtual void OnItemChanged(StoreItem oldItem)
            {
                OnPopulate();
                OnRefreshState();
            }

            protected virtual void OnEnable()
            {
                OnRefreshState();
            }
            
            protected virtual void OnDisable()
            {
            }
            
            public virtual void OnPopulate()
            {
            }
            
            public virtual void OnRefreshState()
            {
            }
        }
    }
}
