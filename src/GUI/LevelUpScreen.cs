using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// Player.DoLevelUp fills the labels before it shows the screen.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Level Up")]
    public sealed class LevelUpScreen : MonoBehaviour
    {
        public UILabel levelNumberLabel;

        public UILabel messageLabel;
    }
}
