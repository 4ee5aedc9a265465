/*
 * Redraws the nest tab's four labels every frame from the current player: stored food, nest size,
 * maximum nest size and food needed per tick, each through a localized format string that receives
 * the value as its only argument.
 */
using AntWar;
using UnityEngine;

namespace AntGUI
{
    [AddComponentMenu("AntWar/UI/Screen/Colony/Nest Tab")]
    public sealed class NestTab : MonoBehaviour
    {
        public UILabel foodLabel;

        public UILabel nestSizeLabel;

        public UILabel maximumNestSizeLabel;

        public UILabel foodPerTickLabel;

        private void Update()
        {
            Player player = Player.Current;
            foodLabel.text = string.Format(Localization.Localize("Nest.Food"), player.Resources.Food);
            nestSizeLabel.text = string.Format(Localization.Localize("Nest.NestSize"), player.Resources.NestSize);
            maximumNestSizeLabel.text = string.Format(Localization.Localize("Nest.MaximumNestSize"), player.MaximumNestSize);
            foodPerTickLabel.text = string.Format(Localization.Localize("Nest.FoodPerTick"), player.RequiredFoodPerTick);
        }
    }
}
