/*
 * Redraws the stats tab every frame from the current player: victories, retreats, battles fought,
 * and enemies met as the count of battled enemy ids, each through a localized format string with
 * the number as its argument.
 */
using AntWar;
using UnityEngine;

namespace AntGUI
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Stats Tab")]
    public sealed class StatsTab : MonoBehaviour
    {
        public UILabel victoriesLabel;

        public UILabel retreatsLabel;

        public UILabel battlesLabel;

        public UILabel enemiesMetLabel;

        private void Update()
        {
            Player player = Player.Current;
            victoriesLabel.text = string.Format(Localization.Localize("Stats.Victories"), player.BattleVictoryCount);
            retreatsLabel.text = string.Format(Localization.Localize("Stats.Retreats"), player.BattleRetreatCount);
            battlesLabel.text = string.Format(Localization.Localize("Stats.Battles"), player.BattleCount);
            enemiesMetLabel.text = string.Format(Localization.Localize("Stats.EnemiesMet"), player.BattledEnemyIds.Count);
        }
    }
}
