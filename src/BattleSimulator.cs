using UnityEngine;
using AntWar.Model;
using AntGUI;

namespace AntWar
{
	[AddComponentMenu("AntWar/System/Battle Simulator")] 
	public class BattleSimulator : MonoBehaviour 
	{
		/// <summary>
		/// Fraction of the current population lost on each retreat; with 0.005 a colony of 1000
		/// loses 5 ants, and one of 99 loses none after rounding.
		/// </summary>
		public float retreatPenalty = 0.005f;
		public float delayBetweenAutoBattleAttacks = 0.4f;
		/// <summary>
		/// Half-width of the random multiplier for army offence; with 0.4 an army attacks at 60% to
		/// 140% of the player's total offence.
		/// </summary>
		public float enemyArmyOffenceRange = 0.4f;
		
		public EnemyRecord EnemyRecord { get; private set; }
		public int EnemyHitPoints { get; set; }
		public int EnemyMinimumHitPoints { get; private set; }
		public int EnemyOffence { get; set; }
		public int EnemyDefence { get; set; }
		
		/**
		 * Prepares values for simulating a battle against the given enemy.  This code can be run while emulating enemies
		 * lifecycle to anticipate an attack.
		 */
		private void PrepareEnemyState(EnemyRecord record)
		{
			Player player = Player.Current;
			int playerOffence = player.TotalColonyOffence;
			
			EnemyRecord = record;
			EnemyHitPoints = Mathf.RoundToInt(record.initialHitPoints.DispenseRandom(player.HitPoints));
			// Victory threshold: the enemy counts as defeated once its hit points fall to this
			// share of its starting value, e.g. 200 hit points at 0.25 gives 50.
			EnemyMinimumHitPoints = Mathf.RoundToInt(EnemyHitPoints * record.defeatHitPointPercentage);
			
			// Some enemies are considered armies (bears, sprayers, etc.) which can be used to counter the effect of tunnels
			// for instance.  An army will always have its attack as a strong percentage of the player's offence up to 
			// a small difference.
			float unroundedOffence;
			if (record.HasTag("army"))
				unroundedOffence = playerOffence * Random.Range(1f - enemyArmyOffenceRange, 1f + enemyArmyOffenceRange);
			else {
				// Non-army attack is drawn from the record's range, scaled by the player's hit
				// points, and may round below zero, hence the clamp after.
				unroundedOffence = record.attack.DispenseRandom(player.HitPoints);
			}
			EnemyOffence = Mathf.Max(0, Mathf.RoundToInt(unroundedOffence));
			// Defence scales with the player's offence, so a stronger colony faces a
			// proportionally tougher guard.
			EnemyDefence = Mathf.RoundToInt(record.defence * playerOffence);
		}
		
		/**
		 * Returns true when the simulator is preparing and simulating the player battling an enemy.
		 */
		public bool IsSimulatingBattle
		{
			get { return EnemyRecord != null; }
		}
		
		/**
		 * Called to begin simulation of a battle against the player.  The given EnemyRecord will define the behavior and
		 * attributes of the battle.
		 */
		public virtual void BeginBattle(EnemyRecord record)
		{
			PrepareEnemyState(record);

			// Each enemy id is recorded once, however many times it is fought.
			if (!Player.Current.BattledEnemyIds.Contains(record.EnemyId))
				Player.Current.BattledEnemyIds.Add(record.EnemyId);
		}
		
		/**
		 * Called when the current battle has concluded.  This method will clean up any remaining work from simulation.
		 */
		public virtual void EndBattle()
		{
			EnemyRecord = null;
		}
		
		public virtual void SimulateRetreat()
		{
			ResourceMetrics resources = Player.Current.Resources;
			
			Player.Current.BattleRetreatCount++;
			
			// Rounded penalty; the population is only reduced when at least one ant would remain
			// afterwards.
			int penalty	= Mathf.RoundToInt(resources.Population * retreatPenalty);
			// Avoids the discomfort of the player losing their last ant to the retreat penalty.
			if (resources.Population - penalty >= 1)
				resources.Population -= penalty;
			
			Game.GUI.ActiveScreen = AntScreen.BattleRetreat;
			FeedbackScroller feed = Game.GUI.BattleRetreatScreen.Feedback;
			feed.Clear();
			
			// EnemyRecord is read before EndBattle clears it; reversing the order would
			// dereference null.
			feed.Log(string.Format(Localization.Localize("Battle.RetreatFromEnemy"), EnemyRecord.Name));
			feed.Log(string.Format(Localization.Localize(penalty == 1 
					? "Battle.RetreatPenalty" 
					: "Battle.RetreatPenalty:plural"), penalty));
			
			EndBattle();
		}
		
		private int CalculateDamageDealtByPlayer()
		{
			int playerOffence = Player.Current.TotalColonyOffence;
			
			// Damage is a value between zero and the player's total offence.
			int damage = playerOffence > 1 ?
					Random.Range(0, playerOffence + 1) :
					1;
			      
			return Mathf.Max(0, damage);      
		}
		
		private int CalculateDamageInflictedUponPlayer()
		{
			int playerDefence = Player.Current.TotalColonyDefence;
			
			// Damage is a value between zero and the enemy's random offence.
			int damage = EnemyOffence > 1 ?
					Random.Range(0, EnemyOffence + 1) :
					0;
			
			return Mathf.Max(0, damage - playerDefence);
		}
		
		public virtual BattleAttackInfo SimulateAttack()
		{
			BattleAttackInfo info = new BattleAttackInfo();
			
			if (EnemyHitPoints < EnemyMinimumHitPoints)
				Debug.LogWarning("Enemy hit points are below minimum yet player is attacking? The player should have already defeated this foe!");
				
			BattleScreen battleScreen = Game.GUI.BattleScreen;		
			FeedbackScroller feedback = battleScreen.Feedback;
			
			int toEnemy = CalculateDamageDealtByPlayer();
			if (toEnemy > 0) {
				info.damageToEnemy = toEnemy;
				EnemyHitPoints = Mathf.Max(0, EnemyHitPoints - toEnemy);
				feedback.Log(string.Format(Localization.Localize("Battle.PlayerDealtDamage"), EnemyRecord.Name, toEnemy));
			}
			else
				feedback.Log(string.Format(Localization.Localize("Battle.EnemyDodgedDamage"), EnemyRecord.Name, toEnemy));
			
			// The enemy strikes back even when its hit points just reached the defeat threshold;
			// victory is only decided later in CheckForVictory.
			int toPlayer = CalculateDamageInflictedUponPlayer();
			if (toPlayer > 0) {
				info.damageToPlayer = toPlayer;
				Player.Current.HitPoints = Mathf.Max(0, Player.Current.HitPoints - toPlayer);
				feedback.Log(string.Format(Localization.Localize("Battle.EnemyDealtDamage"), EnemyRecord.Name, toPlayer));
			}
			
			return info;
		}
			
		public bool CheckForVictory()
		{
			Player player = Player.Current;
			
			// Game over takes precedence over victory, so a mutual knockout is handled as defeat.
			if (Game.Current.CheckForGameOver()) {
				AnarchyAudioUtility.StopAllSounds();

				EndBattle();
				Game.GUI.ActiveScreen = AntScreen.SimulateDay;
				
				Game.Current.AutoHandleGameOver();
				
			} else if (EnemyHitPoints <= EnemyMinimumHitPoints) {
				player.BattleVictoryCount++;
				Game.GUI.ActiveScreen = AntScreen.BattleVictory;
				FeedbackScroller feedback = Game.GUI.BattleVictoryScreen.Feedback;
				feedback.Clear();
				feedback.Log(EnemyRecord.DefeatMessage);
			
				// Resources are snapshotted before the rewards apply so the diff lists only what
				// this victory changed.
				ResourceMetrics.BeginDiff(player.Resources);
				EnemyRecord.resourceModifiers.ApplyToResources(player.Resources);
				feedback.Log(ResourceMetrics.EndDiffList(player.Resources)) ;

				EndBattle();
				
				return true;
			}
			
			return false;
		}
		
		public virtual BattleAdvice GetAdvice()
		{
			Player player		= Player.Current;
			// Player values
			int hitPoints		= player.HitPoints;
			float offence		= player.TotalColonyOffence;
			float defence		= player.TotalColonyDefence;

			// Enemies values
			int enemyHitPoints	= EnemyHitPoints;
			float enemyOffence	= EnemyOffence;
			float enemyDefence	= EnemyDefence;
			
			// Turns each side needs to wipe out the other; a zero or negative divisor yields
			// infinity or a negative value, so the branches below test the divisor sign first.
			float resistanceTime = hitPoints / (enemyOffence - defence);
			float assaultTime	= enemyHitPoints / (offence - enemyDefence);
			byte confidenceAttack = 0, confidenceRetreat = 0;

			// Will we loose ?
			if (hitPoints >= enemyHitPoints) {
				confidenceAttack += 1;
			} else {
				confidenceRetreat += 1;
			}
			
			string advice;
			
			// Control our Offence
			if (offence > enemyDefence) {
				
				if (assaultTime < 2) {
					advice = Localization.Localize("Advisor.StrongOffence");
					confidenceAttack += 3;
				} else if (assaultTime < 5) {
					advice = Localization.Localize("Advisor.OkOffence");
					confidenceAttack += 2;
				} else {
					advice = Localization.Localize("Advisor.LittleOffence");
				}
			} else {
				advice = Localization.Localize("Advisor.LittleOffence");
				confidenceRetreat +=2;
			}
			
			// This block overwrites the offence message, so only the defence assessment is shown;
			// the offence checks affect the confidence totals alone.
			if (enemyOffence > defence) {
				if (resistanceTime < 2) {
					advice = Localization.Localize("Advisor.VeryWeakDefence");
					confidenceRetreat += 3;
				} else if (resistanceTime < 5) {
					advice = Localization.Localize("Advisor.WeakDefence");
					confidenceRetreat += 2;
				} else {
					advice = Localization.Localize("Advisor.GoodDefence");
					confidenceRetreat +=1;
				}
			} else {
				advice = Localization.Localize("Advisor.StrongDefence");
				confidenceAttack += 1;
			}
			
			// Ties favour retreat.
			string bestAdvice = confidenceAttack > confidenceRetreat? "Advisor.Attack" : "Advisor.Retreat";
			string advised = string.Format(advice, EnemyRecord.Name) + "\n" + Localization.Localize(bestAdvice);

			return new BattleAdvice((confidenceAttack > confidenceRetreat), advised);
		}
	}
}
