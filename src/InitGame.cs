/*
 * Boots game-wide services from whichever scene holds this component. On Awake it builds the
 * configuration once and starts music, makes sure one MarketManager exists, and starts a fresh
 * game when the active scene is a known location and no game is running. It then shows the GUI
 * that Game.OnPrepareForPlay created inactive.
 */
using AntWar.Market;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AntWar
{
    [AddComponentMenu("AntWar/System/Init Game")]
    public sealed class InitGame : MonoBehaviour
    {
        [SerializeField]
        private GameConfiguration _configurationPrefab;

        private void Awake()
        {
            // The configuration survives scene loads, so only the first scene with this component
            // builds it and starts the music.
            if (Game.Configuration == null) {
                Game.InitConfiguration(_configurationPrefab);
                AnarchyAudioUtility.PlayMusic(Game.Configuration.music, Game.Configuration.loopMusic);
            }

            // Must come after InitConfiguration, because MarketManager.OnEnable reads
            // Game.Configuration.Market.
            AutoInitializeMarketManager();

            if (Game.Current == null) {
                if (Game.Model.Locations.ContainsKey(SceneManager.GetActiveScene().name)) {
                    // Goes through Game.StartNew, which first deletes persisted progress, so
                    // opening a location scene directly always begins a new session.
                    Game.StartNew(null, SceneManager.GetActiveScene().name);
                }
            }

            if (Game.GUI != null) {
                Game.GUI.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Initializes the Chartboost Analytics prior to the first scene changeover.
        /// </summary>
        private void OnEnable() {
            Chartboost.CreateWithAppId(
                "YOUR_CHARTBOOST_APP_ID" /* appId */,
                "YOUR_CHARTBOOST_APP_SIGNATURE" /* Chartboost App Signature */
            );
        }

        private void AutoInitializeMarketManager()
        {
            if (MarketManager.Instance != null) {
                return;
            }

            var go = AnarchyGameUtility.CreateUtilityObject("Virtual Market Manager", doNotDestroyOnLoad: true);
            go.AddComponent<MarketManager>();
        }
    }
}
