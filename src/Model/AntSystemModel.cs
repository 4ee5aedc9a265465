/*
 * Holds the game's tuning data in one ScriptableObject: starting values, per-job food rates, the
 * upkeep debt multiplier, the winning ant count, eight keyed record stores and a plain list of
 * event records. Every value is exposed through a getter with no setter, so code outside the class
 * only reads them. The stores' Model link is not serialized, so OnAfterDeserialize is what
 * reconnects all eight stores whenever Unity deserializes this object.
 */
using System.Collections.Generic;
using UnityEngine;
using AntWar.ObjectModel;

namespace AntWar.Model
{
	/// <summary>
	/// The game's data: the starting values, the rates, and every record store. After a load or a
	/// clone it hands itself to each store as that store's Model.
	/// </summary>
	public sealed class AntSystemModel : ScriptableObject, ISerializationCallbackReceiver
	{
		[SerializeField] private int _initialPopulation;
		[SerializeField] private int _initialPopulationDelta;
		[SerializeField] private int _initialNestSize;
		[SerializeField] private int _initialNestSizeDelta;
		[SerializeField] private int _initialGems;
		[SerializeField] private int _initialGemsDelta;
		[SerializeField] private float _initialOffence;
		[SerializeField] private float _initialDefence;
		[SerializeField] private float _initialScoutJobAllocation;
		[SerializeField] private float _initialNurseJobAllocation;
		[SerializeField] private float _initialWorkerJobAllocation;
		[SerializeField] private float _initialSoldierJobAllocation;
		/// <summary>
		/// Per-tick food use for each job, listed in the same scout, nurse, worker, soldier order
		/// as the AntJobs indices.
		/// </summary>
		[SerializeField] private float _scoutFoodConsumedPerTick;
		[SerializeField] private float _nurseFoodConsumedPerTick;
		[SerializeField] private float _workerFoodConsumedPerTick;
		[SerializeField] private float _soldierFoodConsumedPerTick;
		[SerializeField] private float _upkeepDebtMultiplier;
		[SerializeField] private int _winningAntCount;
		[SerializeField] private string _initialLocationName;

		/// <summary>
		/// The stores are ScriptableObjects held by reference, so each must be assigned in the
		/// serialized data, because OnAfterDeserialize dereferences all eight.
		/// </summary>
		[SerializeField] private LevelRecordStore _levels;
		[SerializeField] private EnemyRecordStore _enemies;
		/// <summary>
		/// Events are a plain list rather than a store, so they have no key lookup and no Model
		/// link; the initializer gives a fresh instance an empty list.
		/// </summary>
		[SerializeField] private List<EventRecord> _events = new List<EventRecord>();
		[SerializeField] private LocationRecordStore _locations;
		[SerializeField] private AntTypeRecordStore _antTypes;
		[SerializeField] private SeasonRecordStore _seasons;
		[SerializeField] private SkyRecordStore _skies;
		[SerializeField] private WeatherRecordStore _weather;
		[SerializeField] private AntJobRecordStore _antJobs;

		public int InitialPopulation { get { return _initialPopulation; } }
		public int InitialPopulationDelta { get { return _initialPopulationDelta; } }
		public int InitialNestSize { get { return _initialNestSize; } }
		public int InitialNestSizeDelta { get { return _initialNestSizeDelta; } }
		public int InitialGems { get { return _initialGems; } }
		public int InitialGemsDelta { get { return _initialGemsDelta; } }
		public float InitialOffence { get { return _initialOffence; } }
		public float InitialDefence { get { return _initialDefence; } }
		public float InitialScoutJobAllocation { get { return _initialScoutJobAllocation; } }
		public float InitialNurseJobAllocation { get { return _initialNurseJobAllocation; } }
		public float InitialWorkerJobAllocation { get { return _initialWorkerJobAllocation; } }
		public float InitialSoldierJobAllocation { get { return _initialSoldierJobAllocation; } }
		public float ScoutFoodConsumedPerTick { get { return _scoutFoodConsumedPerTick; } }
		public float NurseFoodConsumedPerTick { get { return _nurseFoodConsumedPerTick; } }
		public float WorkerFoodConsumedPerTick { get { return _workerFoodConsumedPerTick; } }
		public float SoldierFoodConsumedPerTick { get { return _soldierFoodConsumedPerTick; } }
		public float UpkeepDebtMultiplier { get { return _upkeepDebtMultiplier; } }
		public int WinningAntCount { get { return _winningAntCount; } }
		public string InitialLocationName { get { return _initialLocationName; } }

		public LevelRecordStore Levels { get { return _levels; } }
		public EnemyRecordStore Enemies { get { return _enemies; } }
		/// <summary>
		/// Each read wraps _events in a new ReadOnlyList, so callers are not handed the List
		/// itself.
		/// </summary>
		public ReadOnlyList<EventRecord> Events { get { return new ReadOnlyList<EventRecord>(_events); } }
		public LocationRecordStore Locations { get { return _locations; } }
		public AntTypeRecordStore AntTypes { get { return _antTypes; } }
		public SeasonRecordStore Seasons { get { return _seasons; } }
		public SkyRecordStore Skies { get { return _skies; } }
		public WeatherRecordStore Weather { get { return _weather; } }
		/// <summary>
		/// Indexed 0 scout, 1 nurse, 2 worker, 3 soldier.
		/// </summary>
		public AntJobRecordStore AntJobs { get { return _antJobs; } }

		/// <summary>
		/// Nothing needs preparing before saving because Model is not serialized; the empty body is
		/// here only because ISerializationCallbackReceiver requires both callbacks.
		/// </summary>
		public void OnBeforeSerialize()
		{
		}

		/// <summary>
		/// The order of these assignments does not matter, since each only sets a reference.
		/// </summary>
		public void OnAfterDeserialize()
		{
			_levels.Model = this;
			_enemies.Model = this;
			_locations.Model = this;
			_antTypes.Model = this;
			_seasons.Model = this;
			_skies.Model = this;
			_weather.Model = this;
			_antJobs.Model = this;
		}
	}
}
