/*
 * When rewarded, executes every configured Model.VariableModifier in list order; an empty list
 * grants nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AntWar {
    namespace Store {
        [AddComponentMenu("AntWar/Store/Variable Modifier Rewarder")]
        public class VariableModifierRewarder : StoreItemRewarder {
            [SerializeField]
            List<Model.VariableModifier>    _variableModifiers = new List<Model.VariableModifier>();
            
            public override void Reward()
            {
                foreach (var variableModifier in _variableModifiers) {
                    variableModifier.Execute();
                }
            }
        }
    }
}
