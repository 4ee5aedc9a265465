using AntWar;
using AntWar.Market;
using AntWar.Model;
using UnityEngine;

namespace AntGUI
{
    /// <summary>
    /// Moves the nest to a location, paying its gems unless the passport was bought; otherwise tells why not.
    /// Its UILabel shows the location's name, gem cost and required level.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Colony/Move Nest Button")]
    public sealed class MoveNestButton : MonoBehaviour
    {
        public string locationName;

        private void OnEnable()
        {
            LocationRecord location = Game.Model.Locations.Lookup(locationName);
            GetComponent<UILabel>().text = string.Format(Localization.Localize("MoveNest.Button"), Localization.Localize("Location." + locationName), location.GemCost, location.RequiredLevel);
        }

        private void OnPress(bool pressed)
        {
            if (!pressed)
            {
                return;
            }

            CanMoveNestResult result = Player.Current.CanMoveNestTo(locationName);
            if (result == CanMoveNestResult.Yes)
            {
                if (!MarketManager.Purchases.HasPurchasedItem("iap.passport"))
                {
                    MarketManager.Currency.DebitBalance("gems", Game.Model.Locations.Lookup(locationName).GemCost);
                }

                Game.Current.LoadLocationScene(locationName);
            }
            else
            {
                Game.GUI.ShowMessagePopup(Localization.Localize("MoveNest.Title"), Localization.Localize("MoveNest." + result));
            }
        }
    }
}
