using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using AntWar.Model;

namespace AntWar
{
    /// <summary>
    /// This singleton is the root container for all significant state of a game instance.
    /// </summary>
    [AddComponentMenu("")]
    public sealed class Game : MonoBehaviour
    {
        /// <summary>
        /// Build index loaded by AbortToMainMenu.
        /// </summary>
        private const int MainMenuLevelIndex = 1;

        /// <summary>
        /// Data model of entire system, including definition of all gameplay-relevant objects.
        /// </summary>
        public static AntSystemModel Model { get; private set; }

        #region GUI

        /// <summary>
        /// Controller object for the game's graphical interface.
        /// </summary>
        public static AntGUI.AntGUI GUI { get; set; }
        #endregion GUI

        #region Simulators

        /// <summary>
        /// The system service that handles event simulation.
        /// </summary>
        public static EventSimulator EventSimulator { get; private set; }

        /// <summary>
        /// The system service that handles weather changes between days, and year changes between seasons.
        /// </summary>
        public static WeatherSimulator WeatherSimulator { get; private set; }

        /// <summary>
        /// The system service that handles battle simulations against defined attackers.
        /// </summary>
        public static BattleSimulator BattleSimulator { get; private set; }

        #endregion Simulators

        #region Configuration

        /// <summary>
        /// Game system configuration object allowing for off-line configuration of configurable aspects of the game.
        /// </summary>
        public static GameConfiguration Configuration { get; set; }

        /// <summary>
        /// Replaces any existing configuration. This must run before StartNew, ResumePersisted or
        /// AbortToMainMenu, because ClearCurrent throws while Configuration is null.
        /// </summary>
        public static void InitConfiguration(GameConfiguration configurationPrefab)
        {
            if (Configuration != null) {
                // Destroy the current instance and make way for the new instance.
                Destroy(Configuration.gameObject);
            }

            Configuration = Instantiate(configurationPrefab);
            DontDestroyOnLoad(Configuration.gameObject);
            // Game.Awake, StartNew and ResumePersisted all read Model, so it has to be set here.
            Model = Configuration.model;
        }

        #endregion Configuration

        #region Temperature Format

        /// <summary>
        /// The preference is read once, on first access, and cached after that. A stored 0 means
        /// Celsius and any other value means Fahrenheit.
        /// </summary>
        private static bool s_HasCachedTemperatureFormat = false;
        private static TemperatureFormat s_CachedTemperatureFormat;

        /// <summary>
        /// Global setting for the current user's preferred temperature unit of measurement.
        /// </summary>
        public static TemperatureFormat TemperatureFormat
        {
            get
            {
                if (!s_HasCachedTemperatureFormat) {
                    s_HasCachedTemperatureFormat = true;
                    s_CachedTemperatureFormat = (AntWarPrefs.GetInt("temperatureFormat", 0) == 0
                                                 ? TemperatureFormat.Celsius
                                                 : TemperatureFormat.Fahrenheit);
                }

                return s_CachedTemperatureFormat;
            }

            set
            {
                // Comparing with the getter fills the cache first, so the preference is written
                // only when the unit actually changes.
                if (value != TemperatureFormat) {
                    s_CachedTemperatureFormat = value;
                    AntWarPrefs.SetInt("temperatureFormat", (value == TemperatureFormat.Celsius ? 0 : 1));
                }
            }
        }

        #endregion Temperature Format

        /// <summary>
        /// Null until the first StartNew or ResumePersisted, and replaced by each later call.
        /// </summary>
        public static Game Current { get; private set; }

        /// <summary>
        /// Determines if any game sessions will be resumed from the system's persisted state.
        /// </summary>
        public static bool CanResumePersisted
        {
            // Only the start-date key is checked. Abort deletes it, so this stays false until
            // PersistState runs again.
            get { return AntWarPrefs.HasKey(PrefKey_Started); }
        }

        /// <summary>
        /// Starts a new game session, deleting all persisted state and creating new game state and objects.
        /// </summary>
        public static void StartNew(string antTypeName, string initialLocationName)
        {
            // Abort deletes the persisted keys first, so RestorePersistedState falls back to
            // defaults: a random start date, day 1 and a reset player.
            Abort();
            SetupInstance();
            Current.RestorePersistedState();

            // An unknown location name falls back to the model's initial location.
            if (!Model.Locations.ContainsKey(initialLocationName)) {
                initialLocationName = Model.InitialLocationName;
            }

            // Sets the chosen ant type, replacing the fallback picked while restoring state.
            Current.OnStartNewGame(antTypeName, initialLocationName);
            Current.OnPrepareForPlay();
        }

        /// <summary>
        /// Starts a new game session, deleting all persisted state and creating new game state and objects.
        /// </summary>
        public static void StartNew(string antTypeName)
        {
            StartNew(antTypeName, null);
        }

        /// <summary>
        /// Resumes the last game session based on its persisted state.
        /// </summary>
        public static void ResumePersisted()
        {
            // Unlike StartNew, nothing is deleted, so the saved date, day, ant type and player
            // state are restored.
            SetupInstance();
            Current.RestorePersistedState();
            Current.OnResumeGame();
            Current.OnPrepareForPlay();
        }

        #region SetupInstance

        private static void ClearCurrent()
        {
            if (Configuration == null) {
                throw new InvalidOperationException(
                    "Configuration has not been initialized; you should call 'Game.InitConfiguration' first.");
            }

            // Only the component is destroyed, and Destroy takes effect at the end of the frame.
            // The "Game State" object is kept for reuse by SetupInstance.
            if (Current != null) {
                Current.OnCleanupAfterPlay();
                Destroy(Current);
                Current = null;
            }
        }

        private static void SetupInstance()
        {
            ClearCurrent();

            // The holder object is created once and kept across scene loads. Each session adds a
            // fresh Game component to it.
            if (s_CurrentGameObject == null) {
                s_CurrentGameObject = new GameObject("Game State");
                DontDestroyOnLoad(s_CurrentGameObject);
            }

            // Unity runs Awake inside AddComponent, so Location is already set when this returns.
            Current = s_CurrentGameObject.AddComponent<Game>();
        }

        private static void Abort()
        {
            ClearCurrent();
            AntWarPrefs.DeleteKey(PrefKey_Started);
            AntWarPrefs.DeleteKey(PrefKey_Day);
            AntWarPrefs.DeleteKey(PrefKey_Location);
            AntWarPrefs.DeleteKey(PrefKey_AntType);
            // The how-to-play key is cleared along with the session keys.
            AntWarPrefs.DeleteKey("howToPlayShownOnce");
        }

        public static void AbortToMainMenu()
        {
            Abort();
            SceneManager.LoadScene(MainMenuLevelIndex);
        }

        #endregion SetupInstance

        #region Persisted State

        private static GameObject s_CurrentGameObject;
        private static GameObject s_SystemGameObject;
        private const string PrefKey_Started = "game.started";
        private const string PrefKey_Day = "game.day";
        private const string PrefKey_Location = "game.location";
        private const string PrefKey_AntType = "game.antType";

        /// <summary>
        /// Set in Awake and changed only when a different scene is loaded. PersistState stores an
        /// empty string while it is null.
        /// </summary>
        private string _locationName; // Used in PersistState

        public void PersistState()
        {
            AntWarPrefs.SetDateTime(PrefKey_Started, StartDate);
            AntWarPrefs.SetInt(PrefKey_Day, DayNumber);
            AntWarPrefs.SetString(PrefKey_Location, _locationName ?? string.Empty);
            AntWarPrefs.SetString(PrefKey_AntType, (AntType != null ? AntType.Name : string.Empty));

            // Player state is written before the Save below, so one flush covers both.
            Player.Current.PersistState();

            // Flushes all modified preferences to disk.
            PlayerPrefs.Save();
        }

        private void RestorePersistedState()
        {
            // Read before any restore, because the player restore depends on whether a previous
            // session existed.
            bool hasPersistedState = CanResumePersisted;

            // Integer Random.Range excludes the upper bound, so the month is 3 to 6 and the day 1
            // to 27, which is valid in every month. It is used only when no start date is stored.
            var randomStartDate = new DateTime(DateTime.Now.Year, UnityEngine.Random.Range(3, 7), UnityEngine.Random.Range(1, 28));

            StartDate = AntWarPrefs.GetDateTime(PrefKey_Started, randomStartDate);
            // With the default of 1, a new game's Date is one day after StartDate.
            DayNumber = AntWarPrefs.GetInt(PrefKey_Day, 1);
            SetChosenAntType(AntWarPrefs.GetString(PrefKey_AntType, string.Empty));
            if (hasPersistedState) {
                Player.Current.RestorePersistedState();
            }
            else {
                Player.Current.Reset();
            }
        }

        #endregion Persisted State

        #region Lifecycle

        private void Awake()
        {
            // Location is null when the active scene is not a known location.
            Location = Model.Locations.TryLookup(SceneManager.GetActiveScene().name);
            _locationName = (Location != null ? Location.Name : null);
        }

        private void OnStartNewGame(string antTypeName, string locationName)
        {
            SetChosenAntType(antTypeName);
            LoadLocationScene(locationName);
        }

        private void OnResumeGame()
        {
            // The stored name is checked below because it may not be a known location.
            string locationName = AntWarPrefs.GetString(PrefKey_Location, Model.InitialLocationName);
            if (!Model.Locations.ContainsKey(locationName)) {
                // If a random start positiion is chosen, we could wind up in a scene that can't be reloaded.
                Debug.LogWarning(string.Format("Attempted to resume location '{0}' but couldn't so assuming initial location '{1}'.", locationName, Model.InitialLocationName));
                locationName = Model.InitialLocationName;
            }

            LoadLocationScene(locationName);
        }

        private void OnPrepareForPlay()
        {
            // Kept across scene loads, since a location scene load may already have been
            // requested.
            s_SystemGameObject = Instantiate(Configuration.gameSystemPrefab);
            DontDestroyOnLoad(s_SystemGameObject);
            EventSimulator = s_SystemGameObject.GetComponent<EventSimulator>();
            WeatherSimulator = s_SystemGameObject.GetComponent<WeatherSimulator>();
            BattleSimulator = s_SystemGameObject.GetComponent<BattleSimulator>();

            // Gui must be instantiated after configuration data (see Game.Configuration). 
            var guiGO = Instantiate(Configuration.guiPrefab);
            // Starts inactive. InitGame.Awake activates it once a scene with InitGame starts.
            guiGO.SetActive(false);
            DontDestroyOnLoad(guiGO);
            GUI = guiGO.GetComponent<AntGUI.AntGUI>();

            // Called only after every simulator and the GUI are assigned.
            EventSimulator.StepToFirstDay();
        }

        private void OnCleanupAfterPlay()
        {
            if (s_SystemGameObject != null) {
                Destroy(s_SystemGameObject);
                s_SystemGameObject = null;
            }

            // Cleared so no static keeps pointing at the destroyed system object.
            EventSimulator      = null;
            WeatherSimulator    = null;
            BattleSimulator     = null;

            if (GUI != null) {
                Destroy(GUI.gameObject);
                GUI = null;
            }
        }

        /// <summary>
        /// Only entering pause saves; resuming does nothing. Mobile platforms can end a paused app
        /// without calling OnApplicationQuit.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus) {
                PersistState();
            }
        }

        private void OnApplicationQuit()
        {
            PersistState();
        }

        #endregion Lifecycle

        #region Player's Chosen Ant Type

        public AntTypeRecord AntType { get; private set; }

        private void SetChosenAntType(string antTypeName)
        {
            AntType = Model.AntTypes.TryLookup(antTypeName);
            // This fallback relies on Model.AntTypes having at least one entry.
            if (AntType == null) {
                // If we can't find one based on the name, use the first ant type.
                AntType = Model.AntTypes[0];
            }
        }

        #endregion Player's Chosen Ant Type

        #region Scene Management

        public LocationRecord Location { get; private set; }

        /// <summary>
        /// Location is updated even when the scene is already active. _locationName changes only
        /// when a new scene is loaded, because Awake already captured the active one.
        /// </summary>
        public void LoadLocationScene(string name)
        {
            Location = Model.Locations.Lookup(name);
            if (name != SceneManager.GetActiveScene().name) {
                // The load completes on a later frame, so the active scene is still the old one
                // right after this call.
                SceneManager.LoadScene(name);
                _locationName = name; // Save off copy for PersistState
            }
        }

        #endregion Scene Management

        #region Calendaring

        public DateTime StartDate { get; set; }

        public int DayNumber { get; set; }

        public DateTime Date
        {
            get 
            {
                // Days count from StartDate: with StartDate on April 10 and DayNumber 1, Date is
                // April 11.
                return StartDate.AddDays(DayNumber);
            }
        }

        /// <summary>
        /// Indexed by month minus one. March to May give season 0, June to September give 1,
        /// October to December give 2, and January and February give 3.
        /// </summary>
        private static readonly int[] MonthToSeasonMap = new int[] { 3, 3, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2 };  // [month] = season index

        public SeasonRecord Season
        {
            get
            {
                int seasonIndex = MonthToSeasonMap[Date.Month - 1];
                return Model.Seasons[seasonIndex];
            }
        }

        #endregion Calendaring

        #region Game Over

        /// <summary>
        /// Evaluates if the game is over.
        /// </summary>
        public bool CheckForGameOver()
        {
            // The game is over exactly when population reaches zero.
            return Player.Current.Resources.Population == 0;
        }

        /// <summary>
        /// Checks game over status and resets game state appropriately.
        /// </summary>
        /// <remarks>
        /// This should be called whenever state-changing events are handled.
        /// </remarks>
        public void AutoHandleGameOver()
        {
            var model = Model;
            var player = Player.Current;
            if (CheckForGameOver()) {
                int currentLevelNumber = player.Level.LevelNumber;
                // The level drops by one but never below 1. For example, 3 becomes 2 and 1 stays
                // 1.
                int newLevelNumber = Mathf.Max(1, currentLevelNumber - 1);
                // Stops the running simulation before the player state below is reset.
                EventSimulator.CancelSimulationAsap = true;
                player.Level = model.Levels.Lookup(newLevelNumber);
                player.Resources.Population = AnarchyRandomUtility.RandomDelta(model.InitialPopulation, model.InitialPopulationDelta);
                player.Resources.NestSize = AnarchyRandomUtility.RandomDelta(model.InitialNestSize, model.InitialNestSizeDelta);
                // Food starts equal to the new nest size.
                player.Resources.Food = player.Resources.NestSize;

                string title = Localization.Localize("GameOver.Title");
                string message = Localization.Localize("GameOver.Message");
                // The level-down notice is added only when the level was not 1.
                if (currentLevelNumber != 1) {
                    message += "\n\n" + string.Format(Localization.Localize("GameOver.LevelDownNotice"), newLevelNumber, currentLevelNumber);
                }

                GUI.ShowMessagePopup(title, message);
                // Returns the player to the "yard" scene after the popup is shown. Lookup must
                // find that location.
                Current.LoadLocationScene("yard");
            }
        }

        #endregion Game Over
    }
}
