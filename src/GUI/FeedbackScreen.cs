using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// A screen whose feedback lines the simulators log to.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Feedback Screen")]
    public class FeedbackScreen : MonoBehaviour
    {
        [SerializeField]
        protected FeedbackScroller _feedback;

        public FeedbackScroller Feedback { get { return _feedback; } }
    }
}
