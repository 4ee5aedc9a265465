/*
 * Base for components whose Reward, called by StoreItem.RewardGoods, grants a purchase's goods.
 */
using UnityEngine;

namespace AntWar {
    namespace Store {
        public abstract class StoreItemRewarder : MonoBehaviour {
            public abstract void Reward();
        }
    }
}
