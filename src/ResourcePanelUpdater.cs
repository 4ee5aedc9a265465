/*
 * Each frame, reads the current player's resources and refreshes the labels and progress bars for
 * food, gems, offence, defence, nest size, population and level. The last shown values are cached
 * in private fields that start at -1, so the first pass with ordinary non-negative values writes
 * each widget, and later passes update a widget group only when its cached value differs. The gem
 * total adds the player's in-game gems to the market currency balance for "gems". If no game or
 * player is current, it puts a message in the level-progress label and stops.
 */
using AntWar.Market;
using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Class that manages the updating of labels and widget size/style
    /// states in response to changes in the game system.
    /// </summary>
    [AddComponentMenu("AntWar/UI/Screen/Resource Panel Updater")]
    public sealed class ResourcePanelUpdater : MonoBehaviour
    {
        public UILabel labelFood;

        public UILabel labelGems;

        public UILabel labelOffence;

        public UILabel labelDefence;

        public UILabel labelNestSize;

        public UILabel labelLevelProgress;

        public UILabel labelLevel;

        public UISlider progressLevelProgress;

        public UISprite progressLevelEndTriangle;

        public UISlider progressFood;

        public UISlider progressNestSize;

        private int _food = -1;

        private int _gems = -1;

        private float _offence = -1;

        private float _defence = -1;

        private int _nestSize = -1;

        private int _population = -1;

        private int _level = -1;

        private void Start()
        {
            // Runs one refresh right away, so the panel is filled before the first frame's Update.
            Update();
        }

        private void Update()
        {
            if (Game.Current == null || Player.Current == null)
            {
                labelLevelProgress.text = "Game has not been initialized.";
                return;
            }

            var player = Player.Current;
            ResourceMetrics realResources = player.Resources;

            if (_food != realResources.Food)
            {
                _food = realResources.Food;
                labelFood.text = _food.ToString();
                // The food bar is food divided by nest size. On the first pass _nestSize is still
                // -1 here, so this value is replaced when the nest-size block below recomputes it.
                progressFood.value = ((float)_food / _nestSize);
            }

            int gemBalance = realResources.Gems + MarketManager.Currency.GetBalance("gems");

            if (_gems != gemBalance)
            {
                _gems = gemBalance;
                labelGems.text = _gems.ToString();
            }

            int totalOffence = player.TotalColonyOffence;
            int totalDefence = player.TotalColonyDefence;

            if (_offence != totalOffence)
            {
                _offence = totalOffence;
                labelOffence.text = _offence.ToString();
            }

            if (_defence != totalDefence)
            {
                _defence = totalDefence;
                labelDefence.text = _defence.ToString();
            }

            // Population is part of this test, but _population is only updated in the level block
            // below, so a population change also reaches that block on the same pass.
            if (_nestSize != realResources.NestSize || _population != realResources.Population)
            {
                _nestSize = realResources.NestSize;
                labelNestSize.text = _nestSize.ToString();
                // Recomputed here because the food fraction also depends on nest size; for
                // example, 50 food in a nest of 200 gives 0.25.
                progressFood.value = ((float)_food / _nestSize);
                // The nest bar is the current nest size as a fraction of the player's maximum nest
                // size.
                progressNestSize.value = ((float)_nestSize / player.MaximumNestSize);
            }

            // Tested before _level is updated below, so a level change also refreshes the
            // population text against the new level's maximum.
            if (_level != player.Level.LevelNumber || _population != realResources.Population)
            {
                _population = realResources.Population;
                labelLevelProgress.text = string.Format(Localization.Localize("Resources.PopulationBar"), _population, player.Level.MaximumPopulation);

                // Population is capped at the level maximum so the bar stays at or below full; for
                // example, 120 of 100 gives 1.0 and turns the end triangle on.
                int cappedPopulation = Mathf.Min(realResources.Population, player.Level.MaximumPopulation);
                progressLevelProgress.value = ((float)cappedPopulation / player.Level.MaximumPopulation);
                progressLevelEndTriangle.enabled = (cappedPopulation == player.Level.MaximumPopulation);
            }

            if (_level != player.Level.LevelNumber)
            {
                _level = player.Level.LevelNumber;
                labelLevel.text = string.Format(Localization.Localize("Resources.Level"), _level);
            }
        }
    }
}
