/*
 * One row of a store listing, made of a template to display it and an ordered list of stages that
 * each wrap a StoreItem. FindIndexOfNextStage scans the stages from first to last for the first
 * one still purchasable. That is any non-upgrade item, or an upgrade the current player lacks at
 * that level. For example, with upgrade levels 1, 2 and 3 and the player owning level 1, it
 * returns index 1. If all are owned it returns -1, and FindNextStage then returns null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace AntWar {
    namespace Store {
        [System.Serializable]
        public sealed class StoreListingEntry {
            [SerializeField]
            StoreItemTemplate     _template;
            [SerializeField]
            List<Stage>         _stages = new List<Stage>();
            
            public StoreItemTemplate Template
            {
                get { return _template; }
                set { _template = value; }
            }
            
            public IList<Stage> Stages {
                get { return _stages; }
            }
            
            public Stage FirstStage {
                // Both FirstStage and LastStage return null when there are no stages.
                get { return _stages.Count > 0 ? _stages[0] : null; }
            }
            
            public Stage LastStage {
                get { return _stages.Count > 0 ? _stages[_stages.Count - 1] : null; }
            }
            
            public int FindIndexOfNextStage()
            {
                for (int i = 0; i < Stages.Count; ++i) {
                    var stage = Stages[i];
                    var item = stage.Item;
                    // A non-upgrade stage always counts as the next one, so any stages after it
                    // are never reached.
                    if (item.IsUpgrade == false) {
                        // Found; regular purchase
                        return i;
                    }
                    else if (Player.Current.HasUpgrade(item.UpgradeName, item.Level) == false) {
                        // Found; player doesn't already have the upgrade
                        return i;
                    }
                }
                return -1;
            }
            
            public Stage FindNextStage()
            {
                int nextStageIndex = FindIndexOfNextStage();
                return nextStageIndex != -1 ? Stages[nextStageIndex] : null;
            }
            
            [System.Serializable]
            public sealed class Stage {
                [SerializeField]
                StoreItem     _item;
                
                public StoreItem Item {
                    get { return _item; }
                    set { _item = value; }
                }
            }
        }
    }
}
