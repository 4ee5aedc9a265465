/*
 * Runs one simulated day as a coroutine of event ticks and then closes the day. BeginDay resets
 * the per-day state and starts SimulateDay. SimulateDay runs up to EventsPerDay ticks, each
 * through AnarchyGameUtility.DelayActionForSecondsPausable with TimeBetweenEvents, then waits out
 * any pause before calling FinishDay. Each tick snapshots the player's resources, rolls one
 * weighted random event or logs foraging, applies the event's resource changes, runs ant jobs and
 * food upkeep, and passes battle events to the battle simulator. FinishDay adds daily bonuses,
 * reports eaten food, caps nest size and then food, and always calls Player.Current.OnEndDay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using UnityEngine;

using AntWar.Market;
using AntWar.Model;
using AntWar.ObjectModel;

namespace AntWar
{
    /// <summary>
    /// Sets up the daily events for one day.
    /// </summary>
    [AddComponentMenu("AntWar/System/Event Simulator")]
    public class EventSimulator : MonoBehaviour, IPausableActionController
    {
        /// <summary>
        /// When false, GetRandomEvent skips any event already logged in the current day.
        /// </summary>
        [SerializeField]
        private bool _allowDuplicateEvents;
        [SerializeField]
        private int _eventsPerDay = 5;           /// <summary>How many events will be spawned in a simulation day.</summary>
        [SerializeField]
        private float _timeBetweenEvents = 1f;   /// <summary>the time between spawns.</summary>
        [SerializeField]
        private AudioClip _maintainColonySound;
        [SerializeField]
        private AudioClip _gemVortexBonusSound;
        [SerializeField]
        private AudioClip[] _eventSounds;          /// <summary>the set of sounds to use for events. sounds with the same name as the event will override any other sound.</summary>
        /// <summary>
        /// Built lazily by EventSounds from _eventSounds and keyed by clip name; if two clips share
        /// a name, the later one in the array wins.
        /// </summary>
        private Dictionary<string, AudioClip> _eventSoundMap;

        public bool rewardBonusImmediatelyOnEventTick = true; /// Bonuses are given out at the /end of the day/. Turning this to true will award them when the event ticks. All good events are considered bonuses.

        /// <summary>
        /// Copy of the player's resources taken at the start of each OnTick and used to diff what
        /// the event changed; it is static, so all instances share it.
        /// </summary>
        private static ResourceMetrics s_ResourcesAtStartOfTick = new ResourceMetrics();

        public int EventsPerDay 
        {
            get { return _eventsPerDay; } 
            set { _eventsPerDay = value; }
        }

        public float TimeBetweenEvents
        {
            get { return _timeBetweenEvents; }
            set { _timeBetweenEvents = value; }
        }

        public bool IsSimulatingEvents { get; private set; }

        private IDictionary<string, AudioClip> EventSounds 
        {
            get 
            { 
                // Built once on first access; later changes to _eventSounds are not picked up.
                if(_eventSoundMap == null)
                {
                    _eventSoundMap = new Dictionary<string, AudioClip>();
                    
                    foreach(AudioClip clip in _eventSounds)
                    {
                        _eventSoundMap[clip.name] = clip;
                    }
                }
                
                return _eventSoundMap; 
            }
        }
        
        private List<EventRecord> _loggedEvents = new List<EventRecord>();

        
        /// <summary>
        /// Looks up the event's soundName and falls back to the clip named "event_neutral"; returns
        /// null when neither exists.
        /// </summary>
        public AudioClip LookupEventSound(EventRecord e)
        {
            AudioClip sound = null;
            
            if(!EventSounds.TryGetValue(e.soundName, out sound))
            {
                EventSounds.TryGetValue("event_neutral", out sound);
            }
            
            return sound;
        }

        bool IPausableActionController.Cancel
        {
            // Reports cancellation once the game object is inactive in the hierarchy; both setters
            // throw because this state is derived, not stored.
            get { return !gameObject.activeInHierarchy; }
            set { throw new System.NotSupportedException(); }
        }

        bool IPausableActionController.Paused
        {
            // Reports paused while the component is disabled or the GUI shows any screen other
            // than SimulateDay, e.g. the battle screen opened by OnBattleEvent.
            get { return !enabled || Game.GUI.ActiveScreen != AntGUI.AntScreen.SimulateDay; }
            set { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// Cached in Start so each tick passes the same delegate instead of converting the method
        /// group again.
        /// </summary>
        private System.Action _tickActionHandler;

        /// <summary>
        /// Read-only live view over _loggedEvents; it is null until Start runs InitEventLogger.
        /// </summary>
        public ReadOnlyCollection<EventRecord> LoggedEvents { get; private set; }

        private void InitEventLogger()
        {
            // LoggedEvents must wrap this new list, which is why both are set together.
            _loggedEvents = new List<EventRecord>();
            LoggedEvents = new ReadOnlyCollection<EventRecord>(_loggedEvents);
        }
        
        protected virtual void Start()
        {
            _tickActionHandler = OnTick;
            InitEventLogger();
        }

        public bool CancelSimulationAsap { get; set; }

        private IEnumerator SimulateDay()
        {
            // Reset first so a cancel request from an earlier day does not stop this one.
            CancelSimulationAsap = false;

            // The flag is checked before each tick, so setting it mid-day lets the pending delayed
            // tick finish and then ends the loop.
            for(int i = 0; i < _eventsPerDay && !CancelSimulationAsap; i++)
            {
                // Yielding the started coroutine waits until that delayed tick has finished before
                // the next one begins.
                yield return StartCoroutine(AnarchyGameUtility.DelayActionForSecondsPausable(TimeBetweenEvents, _tickActionHandler, this));
            }
            
            IPausableActionController actionController = this;
            
            // After the last tick, waits while paused, e.g. during a battle, unless the object has
            // been deactivated.
            while(actionController.Paused && !actionController.Cancel)
            {
                yield return null;
            }

            // Reached whether the loop ended by count or by CancelSimulationAsap.
            FinishDay();
        }

        protected virtual void OnTick()
        {
            // The snapshot is taken before anything changes in this tick, so the diff logged by
            // OnTickAntEvent shows only the event's effect.
            s_ResourcesAtStartOfTick.CopyFrom(Player.Current.Resources);

            EventRecord eventRecord = GetRandomEvent();
            // A null roll means no event passed its chance, and the tick counts as foraging.
            if (eventRecord != null)
            {
                OnTickAntEvent(eventRecord);
            }
            else
            {
                OnTickForagingEvent();
            }

            // Jobs and upkeep run on every tick, with or without an event. A battle starts only
            // after them, so it sees resources after this tick's food.
            DoJobs();
            ConsumeFood();
            
            if(eventRecord != null && eventRecord.IsBattleEvent)
            {
                OnBattleEvent(eventRecord);
            }
        }

        protected virtual void OnTickAntEvent(EventRecord e)
        {
            Player player = Player.Current;

            if (e.IsBattleEvent)
            {
                // A battle event silences whatever is playing before its own sound.
                AnarchyAudioUtility.StopAllSounds();
            }
            AnarchyAudioUtility.PlaySound(LookupEventSound(e));

            // Logged before resources change, so GetRandomEvent excludes it for the rest of the
            // day and FinishDay knows the day had an event.
            _loggedEvents.Add(e);

            // A lifetime bonus goes into BonusResources, which AddDailyBonusResources applies to
            // the player at each end of day.
            if (e.lifetimeBonus)
            {
                // apply to lifetime before ticking, so logging happens after the sound.
                e.resourceModifiers.ApplyToResources(player.BonusResources);

                Game.GUI.SimulateDayScreen.Feedback.Log(Localization.Localize("Play.Log.Bonus"));
                AudioClip good;
                // _eventSoundMap is already built here because LookupEventSound read EventSounds
                // just above.
                if(_eventSoundMap.TryGetValue("good_event_processed", out good))
                {
                    AnarchyAudioUtility.PlaySoundDelayed(good, 0.5f);
                }
            }
            // With rewardBonusImmediatelyOnEventTick true, a lifetime bonus is applied to current
            // resources as well as to BonusResources.
            if (!e.lifetimeBonus || rewardBonusImmediatelyOnEventTick)
            {
                e.resourceModifiers.ApplyToResources(player.Resources);
                // Offence is floored at 1 after the modifiers, e.g. a result of 0.4 becomes 1.
                player.Resources.Offence = Mathf.Max(1f, player.Resources.Offence);

                // The diff covers only the event's own change, because jobs and food run after
                // this method; an empty diff logs just the event name.
                string diff = ResourceMetrics.Diff(s_ResourcesAtStartOfTick, player.Resources);
                string logEntry = e.Name;
                if (diff != string.Empty) logEntry += "\n" + diff;
                EventBoxManager.Instance.LogEvent(e.iconSpriteName, logEntry);
            }

            Game.Current.AutoHandleGameOver();
        }

        protected virtual void OnTickForagingEvent()
        {
            Game.GUI.SimulateDayScreen.Feedback.Log(Localization.Localize("Play.Log.Foraging"));
        }

        private void OnBattleEvent(EventRecord e)
        {
            AntSystemModel model = Game.Model;
            BattleSimulator battleSimulator = Game.BattleSimulator;

            // An unknown enemyId logs an error and leaves both the screen and the battle
            // untouched.
            EnemyRecord enemy = model.Enemies.Lookup(e.enemyId);
            if (enemy == null)
            {
                Debug.LogError(string.Format("Unknown enemy ID '{0}' on event '{1}'. Aborting...", e.enemyId, e.Name));
                return;
            }

            battleSimulator.BeginBattle(enemy);
            // Switching screens makes this controller report Paused until the screen returns to
            // SimulateDay.
            Game.GUI.ActiveScreen = AntGUI.AntScreen.Battle;
        }

        ///<summary>Lets the ants do their work.</summary>
        protected virtual void DoJobs()
        {
            Player player = Player.Current;
            // Each yield is rounded up, e.g. 3 scouts with ForageFactor 0.5 give 1.5, stored as 2
            // food; zero ants give nothing.
            player.Resources.Food       += Mathf.CeilToInt(player.ScoutAntCount * player.ForageFactor);
            player.Resources.Population += Mathf.CeilToInt(player.NurseAntCount * player.HatchFactor);
            player.Resources.NestSize   += Mathf.CeilToInt(player.WorkerAntCount * player.DigFactor);
        }


        /// <summary>Ants eat food you collect, but food shortages throw the balance of nature into disarray.</summary>
        protected virtual void ConsumeFood()
        {
            Player player = Player.Current;
            int foodRequired = player.RequiredFoodPerTick;

            // When food is short, the colony eats all remaining food and loses ants instead.
            if (player.Resources.Food >= foodRequired)
            {
                player.Resources.Food -= foodRequired;
                player.ConsumedFood += foodRequired;
            }
            else
            {
                player.ConsumedFood += player.Resources.Food;
                player.Resources.Food = 0;

                // not enough food! ants die! conserve food!
                float foodDebt = _eventsPerDay * foodRequired * Game.Model.UpkeepDebtMultiplier;
                // The loss is sized for a whole day, not one tick, e.g. 5 events × 4 food ×
                // multiplier 0.5 = 10 ants lost.
                player.Resources.Population -= Mathf.RoundToInt(foodDebt);
                Game.GUI.SimulateDayScreen.Feedback.Log(string.Format(Localization.Localize("Play.Log.ColonyIsStarving"), foodRequired));
            }
        }

        protected virtual void ReportConsumedFood()
        {
            Player player = Player.Current;
            Game.GUI.SimulateDayScreen.Feedback.Log(string.Format(Localization.Localize("Play.Log.ConsumedFood"), player.ConsumedFood));
        }

        protected virtual void StoreFoundFood()
        {
            Player player = Player.Current;

            // Stored food is bounded by nest size, e.g. 120 food in a nest of 100 leaves 100.
            if(player.Resources.Food > player.Resources.NestSize)
            {
                player.Resources.Food = player.Resources.NestSize;
                Game.GUI.SimulateDayScreen.Feedback.Log(Localization.Localize("Play.Log.TooMuchFood"));
            }
        }

        protected virtual void CheckNestSize()
        {
            Player player = Player.Current;
            ResourceMetrics resources = player.Resources;
            
            // Nest size is bounded by the player's MaximumNestSize.
            if(resources.NestSize > player.MaximumNestSize)
            {
                resources.NestSize = player.MaximumNestSize;
                Game.GUI.SimulateDayScreen.Feedback.Log(Localization.Localize("Play.Log.NeedMoreAnts"));
            }
        }

        /// <summary>
        /// Scratch buffer shared by AddToBonusList and LogBonusResources; LogBonusResources empties
        /// it before building each list.
        /// </summary>
        private static StringBuilder s_StringBuilder = new StringBuilder();
        private static void AddToBonusList(int diff, string label)
        {
            // Zero entries are left out, and each entry after the first goes on a new line.
            if(diff == 0) return;

            if(s_StringBuilder.Length != 0)
            {
                s_StringBuilder.Append("\n");
            }
            s_StringBuilder.AppendFormat(Localization.Localize("Play.Log.BonusEntry"), label, diff);
        }

        private static void LogBonusResources()
        {
            ResourceMetrics bonusResources = Player.Current.BonusResources;

            s_StringBuilder.Length = 0;
            AddToBonusList(bonusResources.Food,       Localization.Localize("Food"));
            AddToBonusList(bonusResources.NestSize,   Localization.Localize("Nest"));
            AddToBonusList(bonusResources.Population, Localization.Localize("Population"));
            // Offence is a float and is truncated, e.g. 2.7 is listed as 2, and anything under 1
            // is left out as zero.
            AddToBonusList((int)bonusResources.Offence,    Localization.Localize("Offence"));
            AddToBonusList(bonusResources.Gems,       Localization.Localize("Gem"));

            string bonusString = s_StringBuilder.ToString();
            // Nothing is logged when every listed bonus is zero.
            if(bonusString != string.Empty)
            {
                Game.GUI.SimulateDayScreen.Feedback.Log(bonusString);
            }
        }


        /// <summary>Called daily. Modifies resources based on unlocked bonuses.</summary>
        protected virtual void AddDailyBonusResources()
        {
            Player player = Player.Current;

            // Applies the accumulated BonusResources to current resources, once per day.
            player.Resources.Add(player.BonusResources);

            int dayNumber = Game.Current.DayNumber - 1; // because it's already an increment
            // Adjusted days 9, 19, 29 and so on give one gem, only with the gem wormhole purchase;
            // e.g. DayNumber 10 gives adjusted day 9 and a gem.
            bool gemTax = dayNumber > 0 && dayNumber % 10 == 9 && Market.MarketManager.Purchases.HasPurchasedItem("iap.gem_wormhole");
            if(gemTax)
            {
                player.Resources.Gems++;
            }
            
            // The bonus list shows BonusResources only, so the extra gem is announced separately
            // below.
            LogBonusResources();
            
            if(gemTax)
            {
                AnarchyAudioUtility.PlaySound(_gemVortexBonusSound);
                Game.GUI.SimulateDayScreen.Feedback.Log(Localization.Localize("Play.Log.GemVortexBonus"));
            }
        }

        ///<summary>Refreshes resources for the first day of the game.</summary>
        public virtual void StepToFirstDay()
        {
            DoWeather();
        }

        ///<summary>Steps by a day and samples the weather for the new date.</summary>
        public virtual void StepToNextDay()
        {
            Game game = Game.Current;
            // The day count moves first, so the weather is sampled for the new date.
            game.DayNumber++;
            DoWeather();
        }

        private void DoWeather()
        {
            Game.WeatherSimulator.SampleWeather(Game.Current.Date);
        }

        public void BeginDay()
        {
            Player.Current.OnBeginDay();
            EventBoxManager.Instance.Clear();
            Game.GUI.SimulateDayScreen.Feedback.Clear();
            // Stays true until FinishDay completes without an exception.
            IsSimulatingEvents = true;

            // Clearing the log here limits GetRandomEvent's duplicate check to the current day.
            _loggedEvents.Clear();
            StartCoroutine(SimulateDay());
        }

        public void FinishDay()
        {
            try
            {
                // A day without any event gets a placeholder entry and the maintain-colony sound.
                if (_loggedEvents.Count == 0)
                {
                    EventBoxManager.Instance.LogEvent("0", Localization.Localize("Event.Text.NoEventsToday"));
                    AnarchyAudioUtility.PlaySound(_maintainColonySound);
                }

                AddDailyBonusResources();
                ReportConsumedFood();
                // The nest is capped first, so the food cap holds for the final nest size.
                CheckNestSize();
                StoreFoundFood();

                // If a step above throws, the flag stays true, while the finally block still ends
                // the day for the player.
                IsSimulatingEvents = false;
            }
            finally
            {
                Player.Current.OnEndDay();
            }
        }

        public EventRecord GetRandomEvent()
        {
            AntSystemModel               model = Game.Model;
            ReadOnlyList<EventRecord> eventList = model.Events;

            SeasonRecord               season = Game.Current.Season;
            SkyRecord                     sky = Game.WeatherSimulator.Sky;
            LevelRecord                 level = Player.Current.Level;
            AntTypeRecord               antType = Game.Current.AntType;
            LocationRecord              location = Game.Current.Location;

            int eventCount = eventList.Count;

            // Events are tried in list order and the first passing roll wins, so earlier events
            // are favoured and at most one fires per tick.
            for (int eventIndex = 0; eventIndex < eventCount; eventIndex++)
            {
                EventRecord eventRecord = eventList[eventIndex];
                
                if(!_allowDuplicateEvents && _loggedEvents.Contains(eventRecord))
                {
                    continue;
                }

                float eventChance = eventRecord.chance;

                // Each modifier array is indexed by the event's position, so every array needs an
                // entry for each event.
                eventChance *= season.EventChanceModifiers[eventIndex];
                eventChance *= sky.EventChanceModifiers[eventIndex];
                eventChance *= level.EventChanceModifiers[eventIndex];
                eventChance *= antType.EventChanceModifiers[eventIndex];
                eventChance *= location.EventChanceModifiers[eventIndex];

                // Example: chance 0.2 with a season modifier of 1.5 and the others at 1 gives 0.3,
                // so a roll under 0.3 picks this event.
                if (UnityEngine.Random.value < eventChance)
                {
                    return eventRecord;
                }
            }

            return null;
        }
    }
}
