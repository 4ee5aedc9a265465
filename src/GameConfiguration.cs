using AntWar.Market;
using UnityEngine;
using AntWar.Model;

namespace AntWar
{
    /// <summary>
    /// Data and configuration for a game management system.
    /// </summary>
    [AddComponentMenu("AntWar/System/Game Configuration")]
    public sealed class GameConfiguration : MonoBehaviour
    {
        /// <summary>
        /// Runtime data model repository.
        /// </summary>
        public AntSystemModel model;

        /// <summary>
        /// The prefab that creates the virtual market object (this object must have a component that implements the Market.IVirtualMarket interface).
        /// </summary>
        public GameObject marketPrefabGO;
        /// <summary>
        /// Created lazily by Market on first access.
        /// </summary>
        private IVirtualMarket _market;
        private bool _initMarketPrefab = false;

        public IVirtualMarket Market
        {
            get
            {
                if (!_initMarketPrefab) {
                    // The flag is set before instantiating. A missing prefab, or a prefab without
                    // an IVirtualMarket component, is therefore tried only once, and Market stays
                    // null afterwards.
                    _initMarketPrefab = true;
                    if (marketPrefabGO != null) {
                        GameObject go = Instantiate(marketPrefabGO);
                        // Kept across scene loads, like the configuration itself.
                        DontDestroyOnLoad(go);
                        _market = go.GetComponentWithInterface<IVirtualMarket>();
                    }
                }

                return _market;
            }
        }

        /// <summary>
        /// Prefab for the object that encapsulates all the singular system-driven fields of play (time, traffic, et cetera).
        /// </summary>
        public GameObject gameSystemPrefab;

        /// <summary>
        /// Prefab for the object containing GUI scene root(s) and GUI-related state (navigation, mute, et cetera).
        /// </summary>
        public GameObject guiPrefab;

        /// <summary>
        /// Optional background music.
        /// </summary>
        public AudioClip music;

        /// <summary>
        /// Whether background music should loop.
        /// </summary>
        public bool loopMusic = true;
    }
}
