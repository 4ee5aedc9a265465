using System.Collections.Generic;
using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// Lines logged to a screen, shown one per line in the UILabel on this object.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Feedback Scroller")]
    public class FeedbackScroller : MonoBehaviour
    {
        private List<string> _lines = new List<string>();

        public void Log(string line)
        {
            _lines.Add(line);
            Show();
        }

        public virtual void Clear()
        {
            _lines.Clear();
            Show();
        }

        private void Show()
        {
            GetComponent<UILabel>().text = string.Join("\n", _lines);
        }
    }
}
