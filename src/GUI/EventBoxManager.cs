using AntGUI;
using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// The day's events on the day screen, with the icon of the latest one.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Play/Event Box Manager")]
    public sealed class EventBoxManager : FeedbackScroller
    {
        /// <summary>
        /// Set when the day screen first shows and kept while it is hidden.
        /// </summary>
        public static EventBoxManager Instance { get; private set; }

        public UISprite icon;

        private void Awake()
        {
            Instance = this;
        }

        public void LogEvent(string iconSpriteName, string text)
        {
            icon.spriteName = iconSpriteName;
            Log(text);
        }

        public override void Clear()
        {
            base.Clear();
            icon.spriteName = null;
        }
    }
}
