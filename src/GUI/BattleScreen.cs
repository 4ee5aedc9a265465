using AntWar;
using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// Shows the enemy and the advice, and fights a round per attack.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Battle")]
    public sealed class BattleScreen : FeedbackScreen
    {
        public UILabel enemyLabel;

        public UILabel adviceLabel;

        private void OnEnable()
        {
            _feedback.Clear();
            Refresh();
        }

        private void Refresh()
        {
            BattleSimulator battle = Game.BattleSimulator;
            enemyLabel.text = string.Format(Localization.Localize("Battle.Enemy"), battle.EnemyRecord.Name, battle.EnemyHitPoints);
            adviceLabel.text = battle.GetAdvice().message;
        }

        /// <summary>
        /// Game over and victory end the battle and change the screen; otherwise another round follows.
        /// </summary>
        public void OnButtonAttack()
        {
            BattleSimulator battle = Game.BattleSimulator;
            battle.SimulateAttack();
            battle.CheckForVictory();
            if (battle.IsSimulatingBattle)
            {
                Refresh();
            }
        }

        public void OnButtonRetreat()
        {
            Game.BattleSimulator.SimulateRetreat();
        }
    }
}
