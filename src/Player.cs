/*
 * Keeps the state of the one player colony: resources and bonus resources, how the population is
 * shared across the scout, nurse, worker and soldier jobs, battle tallies, upgrades, purchases and
 * the current level. Current creates the instance on first use on a GameObject kept across scene
 * loads. Reset fills defaults from Game.Model, and PersistState writes everything through
 * AntWarPrefs. RestorePersistedState runs Reset before reading each key, so the defaults act as
 * fallbacks. Setting a job share rescales the other shares to make room, and UpdateAntCounts then
 * turns the shares into whole ant counts; OnEndDay levels up through CheckLevelUp and moves the
 * day's gems into the currency balance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AntWar.Market;
using AntWar.Model;
using UnityEngine;

namespace AntWar
{
	[AddComponentMenu("")]
	public sealed class Player : MonoBehaviour
	{
		/// <summary>
		/// Shared by PersistState and DoLevelUp; each clears Length before building, since old text
		/// would otherwise carry over.
		/// </summary>
		private static StringBuilder s_StringBuilder = new StringBuilder();

		private static Player s_Current;

		[SerializeField]
		private ResourceMetrics _resources = new ResourceMetrics();

		[SerializeField]
		private ResourceMetrics _bonusResources = new ResourceMetrics();

		[SerializeField]
		private float _maximumNestSizeMultiplier;

		[SerializeField]
		private int _consumedFood;

		[SerializeField]
		private float _scoutJobAllocation;

		[SerializeField]
		private float _nurseJobAllocation;

		[SerializeField]
		private float _workerJobAllocation;

		[SerializeField]
		private float _soldierJobAllocation;

		/// <summary>
		/// Not serialized: the four counts come from the population and the job shares and are
		/// rebuilt by UpdateAntCounts.
		/// </summary>
		[NonSerialized]
		private int _scoutAntCount;

		[NonSerialized]
		private int _nurseAntCount;

		[NonSerialized]
		private int _workerAntCount;

		[NonSerialized]
		private int _soldierAntCount;

		[SerializeField]
		private float _forageFactor;

		[SerializeField]
		private float _hatchFactor;

		[SerializeField]
		private float _digFactor;

		[SerializeField]
		private List<int> _battledEnemyIds = new List<int>();

		[SerializeField]
		private int _battleVictoryCount;

		[SerializeField]
		private int _battleRetreatCount;

		/// <summary>
		/// Maps upgrade name to level; a name that is absent counts as level 0.
		/// </summary>
		private Dictionary<string, int> _upgrades = new Dictionary<string, int>();

		/// <summary>
		/// Maps item name to the number of times it was bought.
		/// </summary>
		private Dictionary<string, int> _recordedPurchases = new Dictionary<string, int>();

		public static Player Current
		{
			get
			{
				// Unity's == also reports a destroyed component as null, so a lost instance is
				// replaced by a new one.
				if (s_Current == null)
				{
					var playerGameObject = new GameObject("Player");
					DontDestroyOnLoad(playerGameObject);
					s_Current = playerGameObject.AddComponent<Player>();
				}
				return s_Current;
			}
		}

		public LevelRecord Level { get; set; }

		#region Lifecycle
		private void OnEnable()
		{
			// Assigned rather than added, so this replaces any earlier callback; it lets the job
			// counts follow population changes reported by the resources.
			_resources.onPopulationChanged = UpdateAntCounts;
		}

		private void OnDisable()
		{
			_resources.onPopulationChanged = null;
		}
		#endregion

		#region State
		public void Reset()
		{
			AntSystemModel state = Game.Model;

			_maximumNestSizeMultiplier = 2.0f;
			// Resources are reset before the Level lookup and UpdateAntCounts, because both read
			// the reset Population.
			_resources.Reset(state);
			_bonusResources.Reset();

			// The gem balance is only ever raised here, never lowered. Starting gems of 10 against
			// a balance of 4 credits 6. The starting gems then leave Resources.Gems, which holds
			// only the gems earned during a day.
			int gems = MarketManager.Currency.GetBalance("gems");

			if (_resources.Gems > gems)
			{
				MarketManager.Currency.CreditBalance("gems", _resources.Gems - gems);
			}

			_resources.Gems = 0;

			_consumedFood = 0;
			// The starting shares come from the model; whatever they leave below 1 stays
			// unallocated.
			_scoutJobAllocation = state.InitialScoutJobAllocation;
			_nurseJobAllocation = state.InitialNurseJobAllocation;
			_workerJobAllocation = state.InitialWorkerJobAllocation;
			_soldierJobAllocation = state.InitialSoldierJobAllocation;
			_forageFactor = 0.067f;
			_hatchFactor = 0.001f;
			_digFactor = 0.005f;
			Level = state.Levels.LookupByPopulation(Resources.Population);
			_battledEnemyIds.Clear();
			_battleVictoryCount = 0;
			_battleRetreatCount = 0;
			_recordedPurchases.Clear();
			_upgrades.Clear();
			UpdateAntCounts();
		}

		public void PersistState()
		{
			AntWarPrefs.SetFloat("player.maximumNestSizeMultiplier", _maximumNestSizeMultiplier);
			AntWarPrefs.SetResourceMetrics("player.resources", _resources);
			AntWarPrefs.SetResourceMetrics("player.bonus", _bonusResources);
			AntWarPrefs.SetFloat("player.scoutJobAllocation", _scoutJobAllocation);
			AntWarPrefs.SetFloat("player.nurseJobAllocation", _nurseJobAllocation);
			AntWarPrefs.SetFloat("player.workerJobAllocation", _workerJobAllocation);
			AntWarPrefs.SetFloat("player.soldierJobAllocation", _soldierJobAllocation);
			AntWarPrefs.SetFloat("player.forageFactor", _forageFactor);
			AntWarPrefs.SetFloat("player.hatchFactor", _hatchFactor);
			AntWarPrefs.SetFloat("player.digFactor", _digFactor);
			// Clears the shared builder before joining the ids.
			s_StringBuilder.Length = 0;

			// join up the integers seperated by commas into a big string
			foreach (int enemyId in _battledEnemyIds)
			{
				// Ids 3, 7 and 12 are stored as 3,7,12; an empty list stores an empty string.
				if (s_StringBuilder.Length > 0) {
					s_StringBuilder.Append(',');
				}

				s_StringBuilder.Append(enemyId);
			}

			AntWarPrefs.SetString("player.enemiesEncountered", s_StringBuilder.ToString());
			s_StringBuilder.Length = 0;
			AntWarPrefs.SetInt("player.victories", _battleVictoryCount);
			AntWarPrefs.SetInt("player.retreats", _battleRetreatCount);
			AntWarPrefs.SetDictionaryStringInt("player.purchases", _recordedPurchases);
			AntWarPrefs.SetDictionaryStringInt("player.upgrades", _upgrades);
		}

		public void RestorePersistedState()
		{
			AntSystemModel state = Game.Model;

			// Reset supplies the fallback for each key below and empties the enemy list, purchases
			// and upgrades before they are read back, so restoring twice doesn't duplicate enemy
			// ids.
			Reset();
			_maximumNestSizeMultiplier = AntWarPrefs.GetFloat("player.maximumNestSizeMultiplier", _maximumNestSizeMultiplier);

			AntWarPrefs.GetResourceMetrics("player.resources", _resources);
			AntWarPrefs.GetResourceMetrics("player.bonus", _bonusResources);

			// Check for earnt gems, and move them to the currency balance.
			if (_resources.Gems != 0)
			{
				// The saved Gems should be 0, since Reset, OnBeginDay and PersistEarntGems all
				// zero it. A stray amount is credited only when the currency balance is 0, and it
				// is cleared either way.
				Debug.LogWarning("`Resources.Gems` was not zero which suggests that something might be wrong...");

				if (MarketManager.Currency.GetBalance("gems") == 0)
				{
					MarketManager.Currency.CreditBalance("gems", _resources.Gems);
					Debug.LogWarning("Currency manager reports no gems yet `Resources.Gems` does - giving player benefit of the doubt and rewarding gems " + _resources.Gems + ".");
				}

				_resources.Gems = 0;
			}

			_scoutJobAllocation = AntWarPrefs.GetFloat("player.scoutJobAllocation", _scoutJobAllocation);
			_nurseJobAllocation = AntWarPrefs.GetFloat("player.nurseJobAllocation", _nurseJobAllocation);
			_workerJobAllocation = AntWarPrefs.GetFloat("player.workerJobAllocation", _workerJobAllocation);
			_soldierJobAllocation = AntWarPrefs.GetFloat("player.soldierJobAllocation", _soldierJobAllocation);
			// The restored population was split with Reset's shares; recount with the restored ones.
			UpdateAntCounts();
			_forageFactor = AntWarPrefs.GetFloat("player.forageFactor", _forageFactor);
			_hatchFactor = AntWarPrefs.GetFloat("player.hatchFactor", _hatchFactor);
			_digFactor = AntWarPrefs.GetFloat("player.digFactor", _digFactor);
			// Level is looked up again because the restored Population may differ from the one
			// Reset used.
			Level = state.Levels.LookupByPopulation(Resources.Population);

			// split up string to get enemies
			string[] stringEnemyIds = AntWarPrefs.GetString("player.enemiesEncountered", string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			
			// loop through the enemy ids and try to parse them as integers
			foreach(string stringEnemyId in stringEnemyIds)
			{
				// With RemoveEmptyEntries a missing key yields no ids; an entry such as 3,,x,7
				// gives 3 and 7, as x fails TryParse and is skipped.
				int enemyId;

				// add them to the list if they are succesful
				if(int.TryParse(stringEnemyId, out enemyId)) {
					_battledEnemyIds.Add(enemyId);
				}
			}

			_battleVictoryCount = AntWarPrefs.GetInt("player.victories", _battleVictoryCount);
			_battleRetreatCount = AntWarPrefs.GetInt("player.retreats", _battleRetreatCount);
			AntWarPrefs.GetDictionaryStringInt("player.purchases", _recordedPurchases);
			AntWarPrefs.GetDictionaryStringInt("player.upgrades", _upgrades);
		}

		/// <summary>
		/// Gems are zeroed here without being credited; OnEndDay's PersistEarntGems is what moves
		/// the day's gems to the currency.
		/// </summary>
		public void OnBeginDay()
		{
			_consumedFood = 0;
			_resources.Gems = 0;
		}

		public void OnEndDay()
		{
			// The finally block credits the day's gems even if the level-up check throws.
			try
			{
				CheckLevelUp();
			}
			finally
			{
				PersistEarntGems();
			}
		}
		#endregion

		public int MaximumNestSize
		{
			// A population of 150 with the default multiplier 2.0 gives 300.
			get { return Mathf.RoundToInt(Resources.Population * MaximumNestSizeMultiplier); }
		}

		public float MaximumNestSizeMultiplier
		{
			get { return _maximumNestSizeMultiplier; }

			set { _maximumNestSizeMultiplier = value; }
		}

		/// <summary>
		/// The checks run in order and the first failure is returned: same location, no route,
		/// level too low, then cost. Nothing is spent here.
		/// </summary>
		public CanMoveNestResult CanMoveNestTo(string locationName)
		{
			LocationRecord currentLocation = Game.Current.Location;

			if (locationName == currentLocation.Name)
			{
				return CanMoveNestResult.AlreadyThere;
			}

			AntSystemModel model = Game.Model;
			LocationRecord toLocation = model.Locations.Lookup(locationName);

			if (!currentLocation.CanTravelTo(toLocation))
			{
				return CanMoveNestResult.NotConnected;
			}

			if (Level.LevelNumber < toLocation.RequiredLevel)
			{
				return CanMoveNestResult.InsufficientPlayerLevel;
			}

			// the player can move if they have enough gems or have the passport
			if (!MarketManager.Currency.CanAfford("gems", toLocation.GemCost) &&
				!MarketManager.Purchases.HasPurchasedItem("iap.passport"))
			{
				// Reached only when the gems fall short and the passport hasn't been bought;
				// owning the passport passes whatever the cost.
				return CanMoveNestResult.CantAffordTo;
			}

			return CanMoveNestResult.Yes;
		}

		public ResourceMetrics Resources { get { return _resources; } }

		public ResourceMetrics BonusResources { get { return _bonusResources; } }

		public int RequiredFoodPerTick
		{
			get
			{
				AntSystemModel model = Game.Model;

				float multiplier = 1.0f;

				// The upgrade cuts every job's per-ant food use by 10%.
				if (HasUpgrade("ant_supermarket"))
				{
					multiplier *= 0.9f;
				}

				float scoutFoodRequirements = ScoutAntCount * (model.ScoutFoodConsumedPerTick * multiplier);
				float nurseFoodRequirements = NurseAntCount * (model.NurseFoodConsumedPerTick * multiplier);
				float workerFoodRequirements = WorkerAntCount * (model.WorkerFoodConsumedPerTick * multiplier);
				float soldierFoodRequirements = SoldierAntCount * (model.SoldierFoodConsumedPerTick * multiplier);
				// The sum is rounded up, so a total of 12.1 requires 13 food.
				return Mathf.CeilToInt(
					scoutFoodRequirements +
					nurseFoodRequirements +
					workerFoodRequirements +
					soldierFoodRequirements);
			}
		}

		public int ConsumedFood
		{
			get { return _consumedFood; }

			set { _consumedFood = value; }
		}

		public void PersistEarntGems()
		{
			// Only a positive amount is credited, but Gems is zeroed in every case.
			if (_resources.Gems > 0)
			{
				MarketManager.Currency.CreditBalance("gems", _resources.Gems);
			}

			_resources.Gems = 0;
		}

		#region Jobs
		/// <summary>
		/// The allocation across all jobs.
		/// </summary>
		public float AllocatedJobPercentage { get { return ScoutJobAllocation + NurseJobAllocation + WorkerJobAllocation + SoldierJobAllocation; } }

		/// <summary>
		/// A value within 0.000001 of zero snaps to 0, so float residue after rescaling doesn't
		/// show as a tiny free share; the value goes negative if the shares sum above 1.
		/// </summary>
		public float UnallocatedJobPercentage
		{
			get
			{
				float retVal = 1.0f - AllocatedJobPercentage;

				if (Mathf.Abs(retVal) < 0.000001f)
				{
					return 0.0f;
				}
				else
				{
					return retVal;
				}
			}
		}

		/// <summary>
		/// The counts are zeroed directly as well, with no call to UpdateAntCounts.
		/// </summary>
		public void UnallocateJobs()
		{
			_scoutJobAllocation = 0;
			_nurseJobAllocation = 0;
			_workerJobAllocation = 0;
			_soldierJobAllocation = 0;
			_scoutAntCount = 0;
			_nurseAntCount = 0;
			_workerAntCount = 0;
			_soldierAntCount = 0;
		}

		/// <summary>
		/// Scales down the other job allocations so that the required
		/// allocation fits into the remaining share.
		/// </summary>
		/// <param name="requiredAllocation"></param>
		private void ReallocateJobs(float requiredAllocation)
		{
			if (requiredAllocation < 0.0f || requiredAllocation > 1.0f)
			{
				throw new ArgumentOutOfRangeException("Required allocation must be between 0.0 and 1.0 (inclusive).");
			}

			// A full share leaves nothing for the other jobs, so all of them are cleared; the
			// calling setter then sets its own share.
			if (requiredAllocation == 1.0f)
			{
				UnallocateJobs();
			} 
			else
			{
				// The calling setter has already zeroed its own job, so this free share includes
				// that job's old value.
				float allocation = UnallocatedJobPercentage;

				// The other jobs are scaled only when the free share falls short; otherwise they
				// stay as they are.
				if (requiredAllocation > allocation && !Mathf.Approximately(requiredAllocation, allocation))
				{
					float maximumAllocation = 1.0f - requiredAllocation;
					// Scales the other shares so they sum to 1 minus the required share. Others at
					// 0.4 and 0.4 (free 0.2) with required 0.5 give 0.5 / 0.8 = 0.625, leaving
					// 0.25 and 0.25.
					float maximumDelta = maximumAllocation / (1.0f - allocation);

					// store allocation so that sum of all the job reallocations offsets
					// any floating point error caused by scaling allocation
					float previousScoutJobAllocation = _scoutJobAllocation;
					float previousNurseJobAllocation = _nurseJobAllocation;
					float previousWorkerJobAllocation = _workerJobAllocation;
					float previousSoldierJobAllocation = _soldierJobAllocation;

					_scoutJobAllocation *= maximumDelta;
					_nurseJobAllocation *= maximumDelta;
					_workerJobAllocation *= maximumDelta;
					_soldierJobAllocation *= maximumDelta;

					// skip jobs that had no allocation
					if (previousScoutJobAllocation != 0.0f)
					{
						// Each job that had a share takes the gap still left after scaling,
						// recomputed before each job. The first job absorbs the rounding error and
						// later ones see about zero, and Min keeps a job from growing above its
						// share before the change.
						_scoutJobAllocation = Mathf.Min(_scoutJobAllocation + CalculateJobReallocationError(requiredAllocation), previousScoutJobAllocation);
					}

					if (previousNurseJobAllocation != 0.0f)
					{
						_nurseJobAllocation = Mathf.Min(_nurseJobAllocation + CalculateJobReallocationError(requiredAllocation), previousNurseJobAllocation);
					}

					if (previousWorkerJobAllocation != 0.0f)
					{
						_workerJobAllocation = Mathf.Min(_workerJobAllocation + CalculateJobReallocationError(requiredAllocation), previousWorkerJobAllocation);
					}

					if (previousSoldierJobAllocation != 0.0f)
					{
						_soldierJobAllocation = Mathf.Min(_soldierJobAllocation + CalculateJobReallocationError(requiredAllocation), previousSoldierJobAllocation);
					}
				}
			}
		}

		private float CalculateJobReallocationError(float requiredAllocation)
		{
			float retVal = 1.0f - AllocatedJobPercentage - requiredAllocation;

			// A gap that Mathf.Approximately treats as zero becomes exactly 0, so no job gets
			// nudged by noise.
			if (Mathf.Approximately(retVal, 0.0f))
			{
				retVal = 0.0f;
			}
			 
			return retVal;
		}

		public float ScoutJobAllocation {
			get { return _scoutJobAllocation; } 

			set {
				float result = AnarchyMathUtility.ClampApprox01(value);

				// An unchanged share returns early, skipping the rescale and the recount.
				if (_scoutJobAllocation == result)
				{
					return;
				}

				// Zeroing this share first lets ReallocateJobs count its old value as free. With
				// scout 0.5 and nurse 0.5, setting scout to 0.7 leaves 0.5 free; nurse scales by
				// 0.3 / 0.5 to 0.3, then scout becomes 0.7.
				_scoutJobAllocation = 0;

				ReallocateJobs(result);
				_scoutJobAllocation = result;
				UpdateAntCounts();
			}
		}

		public float NurseJobAllocation { 
			get { return _nurseJobAllocation; }

			set 
			{
				float result = AnarchyMathUtility.ClampApprox01(value);

				if (_nurseJobAllocation == result)
				{
					return;
				}

				_nurseJobAllocation = 0;

				// Same order as the scout setter: clear the share, make room, set it, recount.
				ReallocateJobs(result);
				_nurseJobAllocation = result;
				UpdateAntCounts();
			}
		}

		/// <summary>
		/// The percentage allocation for worker jobs. This is a value between
		/// 0.0 and 1.0.
		/// </summary>
		public float WorkerJobAllocation
		{
			get { return _workerJobAllocation; }

			set
			{
				float result = AnarchyMathUtility.ClampApprox01(value);

				if (_workerJobAllocation == result)
				{
					return;
				}

				_workerJobAllocation = 0;

				ReallocateJobs(result);
				_workerJobAllocation = result;
				UpdateAntCounts();
			}
		}

		public float SoldierJobAllocation
		{
			get { return _soldierJobAllocation; }

			set {
				float result = AnarchyMathUtility.ClampApprox01(value);

				if (_soldierJobAllocation == result)
				{
					return;
				}

				_soldierJobAllocation = 0;

				ReallocateJobs(result);
				_soldierJobAllocation = result;
				UpdateAntCounts();
			}
		}

		public int ScoutAntCount
		{
			get { return _scoutAntCount; }
		}

		public int NurseAntCount
		{
			get { return _nurseAntCount; }
		}

		public int WorkerAntCount
		{
			get { return _workerAntCount; }
		}

		public int SoldierAntCount
		{
			get { return _soldierAntCount; }
		}

		/// <summary>
		/// Floors each job's ant count, then, when the shares are full, gives any leftover ants to
		/// the job with the largest share. Population 10 with four shares of 0.25 floors to 2 each
		/// and leaves 2; ties go to the first of scout, nurse, worker, soldier, so the counts
		/// become 4, 2, 2, 2.
		/// </summary>
		private void UpdateAntCounts()
		{
			int totalPopulation = Resources.Population;

			// Scale off the job allocated percentage and floor the result to
			// always have an integer value for number of ants.
			_scoutAntCount = Mathf.FloorToInt(totalPopulation * ScoutJobAllocation);
			_nurseAntCount = Mathf.FloorToInt(totalPopulation * NurseJobAllocation);
			_workerAntCount = Mathf.FloorToInt(totalPopulation * WorkerJobAllocation);
			_soldierAntCount = Mathf.FloorToInt(totalPopulation * SoldierJobAllocation);

			//if job allocation is full then number ants must sum exactly to the total population
			if (Mathf.Approximately(this.UnallocatedJobPercentage, 0.0f))
			{
				// Reached only when the shares are full; with free share left, the idle ants stay
				// uncounted and the counts sum below the population.
				int assignedAntCount = _scoutAntCount + _nurseAntCount + _workerAntCount + _soldierAntCount;
				int remainder = totalPopulation - assignedAntCount;

				float max = Mathf.Max(this.ScoutJobAllocation, this.NurseJobAllocation, this.WorkerJobAllocation, this.SoldierJobAllocation);

				if (ScoutJobAllocation == max)
				{
					_scoutAntCount += remainder;
				}
				else if (NurseJobAllocation == max)
				{
					_nurseAntCount += remainder;
				}
				else if (WorkerJobAllocation == max)
				{
					_workerAntCount += remainder;
				}
				else
				{
					_soldierAntCount += remainder;
				}
			}
		}
		#endregion

		#region Emergent
		public float ForageFactor {
			get { return _forageFactor; }

			set { _forageFactor = value; }
		}

		public float HatchFactor {
			get { return _hatchFactor; }

			set { _hatchFactor = value; }
		}

		public float DigFactor {
			get { return _digFactor; }

			set { _digFactor = value; }
		}

		/// <summary>
		/// Hit points are the population itself, so damage set here lowers the population.
		/// </summary>
		public int HitPoints {
			get { return Resources.Population; }

			set { Resources.Population = value; }
		}

		public int TotalColonyOffence 
		{
			get
			{
				AntSystemModel model = Game.Model;

				// AntJobs entries 0 to 3 are read in scout, nurse, worker, soldier order, matching
				// the counts they multiply.
				float totalOffence = 
					(ScoutAntCount * model.AntJobs[0].OffenceModifier * Resources.Offence) +
					(NurseAntCount * model.AntJobs[1].OffenceModifier * Resources.Offence) +
					(WorkerAntCount * model.AntJobs[2].OffenceModifier * Resources.Offence) +
					(SoldierAntCount * model.AntJobs[3].OffenceModifier * Resources.Offence);

				// Ten soldiers with modifier 2 and Offence 1 give 20, and 20 / 2.5 = 8, so the
				// result is 9; the added 1 keeps a colony whose sum rounds to 0 at 1.
				return 1 + Mathf.RoundToInt(totalOffence / 2.5f);
			}
		}

		public int TotalColonyDefence { 
			get
			{
				AntSystemModel model = Game.Model;

				// Each ant's base defence grows with Offence, Defence and the nest space per ant.
				float basicDefence = Resources.Offence * Resources.Defence * 
					(Resources.NestSize / (float) Resources.Population);

				float antDefence = 
					(ScoutAntCount * model.AntJobs[0].DefenceModifier * basicDefence) +
					(NurseAntCount * model.AntJobs[1].DefenceModifier * basicDefence) +
					(WorkerAntCount * model.AntJobs[2].DefenceModifier * basicDefence) +
					(SoldierAntCount * model.AntJobs[3].DefenceModifier * basicDefence);

				// The job-weighted sum is divided by 3, rounded and raised by 1.
				return 1 + Mathf.RoundToInt(antDefence / 3.00f);
			}
		}

		public IList<int> BattledEnemyIds
		{
			// Returns the live list, so entries callers add are saved by PersistState.
			get { return _battledEnemyIds; }
		}

		public int BattleVictoryCount
		{
			get { return _battleVictoryCount; }

			set { _battleVictoryCount = value; }
		}

		public int BattleRetreatCount
		{
			get { return _battleRetreatCount; }

			set { _battleRetreatCount = value; }
		}

		/// <summary>
		/// The total number of attacks by the player - the player can either
		/// win (victory) or lose (by retreating).
		/// </summary>
		public int BattleCount
		{
			get { return _battleVictoryCount + _battleRetreatCount; }
		}
		#endregion

		#region Purchases and Upgrades
		public int GetUpgradeLevel(string name)
		{
			// A missing name counts as level 0, so HasUpgrade(name) means level 1 or more.
			return _upgrades.ContainsKey(name) ? _upgrades[name] : 0;
		}

		public bool HasUpgrade(string name)
		{
			return GetUpgradeLevel(name) > 0;
		}

		public bool HasUpgrade(string name, int level)
		{
			return GetUpgradeLevel(name) >= level;
		}

		public void RecordUpgrade(string name, int level)
		{
			// Overwrites the stored level, which can also lower it.
			_upgrades[name] = level;
		}

		public void UnrecordUpgrade(string name)
		{
			_upgrades.Remove(name);
		}

		public int CountPurchases(string itemName)
		{
			return _recordedPurchases.ContainsKey(itemName) ? _recordedPurchases[itemName] : 0;
		}

		public void RecordPurchase(string itemName)
		{
			// The first purchase of an item stores 1.
			_recordedPurchases[itemName] = CountPurchases(itemName) + 1;
		}
		#endregion

		#region Level Up Code
		/// <summary>
		/// Checks population against maximum population of the current level.
		/// If new population is greater than or equal to the current level's
		/// maximum population then the player beats the level they are currently
		/// on (ie the max population for the current level has been exceeded),
		/// and they transition to the next level.
		/// </summary>
		public void CheckLevelUp()
		{
			// Calls itself after each level-up, so a big population jump passes several levels.
			// With level maxima 100 and 200 and population 250, two level-ups run before a higher
			// maximum stops the loop.
			ResourceMetrics resources = Resources;

			// Returns unless the population has reached the current level's maximum.
			if (resources.Population < Level.MaximumPopulation)
			{
				return;
			}

			// if on last level then win
			AntSystemModel state = Game.Model;

			// Winning is checked only once the level's maximum is reached; it shows the win screen
			// instead of levelling up.
			if (resources.Population >= state.WinningAntCount)
			{
				DoPlayerBeatGame();
				return;
			}

			// otherwise just level up
			DoLevelUp();
			// recursively check to see if they've already reached the next level
			CheckLevelUp();
		}

		private void DoPlayerBeatGame()
		{
			Game.GUI.ActiveScreen = AntGUI.AntScreen.YouWin;
		}

		private void DoLevelUp()
		{
			AntSystemModel model = Game.Model;
			LevelRecord currentLevel = Level;

			int nextLevelNumber = Level.LevelNumber + 1;

			// Past the last level number, the last level is kept.
			if (nextLevelNumber <= model.Levels.Count)
			{
				Level = model.Levels.Lookup(nextLevelNumber);
			}
			else
			{
				Level = model.Levels.LastOrDefault();
			}

			s_StringBuilder.Length = 0;
			// The message and modifiers come from the level being left, while the label shows the
			// new level number.
			s_StringBuilder.Append(currentLevel.LevelUpMessage);
			s_StringBuilder.Append("\n\n");

			int count = currentLevel.levelUpModifiers.Count;

			for (int i = 0; i < count; i++)
			{
				LevelUpModifier m = currentLevel.levelUpModifiers[i];

				// apply the modifier and build the message
				if (!string.IsNullOrEmpty(m.message))
				{
					// Each message after the first entry is preceded by three spaces; a modifier
					// with no message is still executed.
					if (i != 0)
					{
						s_StringBuilder.Append("   ");
					}

					s_StringBuilder.Append(m.message);
				}

				m.Execute();
			}

			Game.GUI.LevelUpScreen.levelNumberLabel.text = Level.LevelNumber.ToString();
			Game.GUI.LevelUpScreen.messageLabel.text = s_StringBuilder.ToString();
			// The level-up screen is shown only after its labels are filled.
			Game.GUI.ActiveScreen = AntGUI.AntScreen.LevelUp;
		}
		#endregion
	}
}
