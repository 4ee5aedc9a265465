using UnityEngine;
using AntWar.Model;

/// <summary>
/// Declared outside any namespace, so it is used without a qualifier.
/// </summary>
public interface IPausableActionController
{
    bool Cancel { get; set; }
    bool Paused { get; set; }
}


namespace AntWar
{
    /// <summary>
    /// Records the damage incurred to the player and enemy for the results of
    /// one battle attack step.
    /// </summary>
    public struct BattleAttackInfo
    {
        /// <summary>
        /// Totals for one attack step only.
        /// </summary>
        public int damageToPlayer;
        public int damageToEnemy;
    }
}
