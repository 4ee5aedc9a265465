/*
 * Button that flips the global audio mute when pressed and shows a sprite and localized caption
 * that match the current mute state. The visuals are refreshed when the button is enabled and
 * after each toggle.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Toggle Audio Button")]
    public class ToggleAudioButton : MonoBehaviour
    {
        [SerializeField]
        UILabel _captionLabel;

        [SerializeField]
        string _audioOnLocalizedKey;

        [SerializeField]
        string _audioOnSpriteName;

        [SerializeField]
        string _audioOffLocalizedKey;

        [SerializeField]
        string _audioOffSpriteName;

        private void OnEnable()
        {
            UpdateVisualState();
        }

        private void OnPress(bool pressed)
        {
            if (pressed)
            {
                // Toggles only on press-down, not on release, so one tap flips mute once.
                AnarchyAudioUtility.GlobalMute = !AnarchyAudioUtility.GlobalMute;
                UpdateVisualState();
            }
        }

        private void UpdateVisualState()
        {
            // Expects a UISprite on the same GameObject; when muted, the "off" sprite and caption
            // key are used.
            UISprite sprite = GetComponent<UISprite>();
            sprite.spriteName = AnarchyAudioUtility.GlobalMute ? _audioOffSpriteName : _audioOnSpriteName;
            _captionLabel.text = Localization.Localize(AnarchyAudioUtility.GlobalMute ? _audioOffLocalizedKey : _audioOnLocalizedKey);
        }
    }
}
