/*
 * Fades the alpha of a UIWidget and/or UIPanel on the same object linearly from startAlpha to
 * finishAlpha over duration seconds. The fade restarts from startAlpha each time the object is
 * enabled.
 */
using UnityEngine;

namespace AntWar {
    [AddComponentMenu("AntWar/UI/Animated Alpha (Auto Reset)")]
    public class AnimatedAlphaAutoReset : MonoBehaviour {
        UIWidget    _widget;
        UIPanel    _panel;
        bool        _hasInit;
        float        _elapsed;
        
        public float            startAlpha = 1;
        public float            finishAlpha = 1;
        public float            duration = 0.2f;
        
        void OnEnable()
        {
            // The components are looked up only on the first enable and then reused on later
            // enables.
            if (!_hasInit) {
                _hasInit = true;
                _widget = GetComponent<UIWidget>();
                _panel = GetComponent<UIPanel>();
            }
            _elapsed = 0.0F;
            SetAlpha(startAlpha);
        }
        
        void Update()
        {
            // Elapsed time is clamped to duration, so progress stops at 1 and the alpha then stays
            // at finishAlpha. For example, with duration 0.2 and 0.1 s elapsed, progress is 0.5
            // and the alpha lies halfway between the two values.
            _elapsed = Mathf.Min(duration, _elapsed + Time.deltaTime);
            float progress = _elapsed / duration;
            
            float delta = finishAlpha - startAlpha;
            SetAlpha(startAlpha + delta * progress);
        }
        
        /// <summary>
        /// Writes to whichever of the two components exists, and to both when both are present.
        /// </summary>
        void SetAlpha(float value)
        {
            if (_widget != null) {
                _widget.alpha = value;
            }
            if (_panel != null) {
                _panel.alpha = value;
            }
        }
    }
}
