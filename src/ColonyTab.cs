namespace AntWar
{
    public enum ColonyTab
    {
        // Display player jobs and properties.
        Jobs,
        
        // Display player resources and food.
        Nest,

        // Display upgradable player resources.
        Store,

        // Display player stats from activity summary.
        Stats,

        /// <summary>
        /// Displays the how-to-play instructions.
        /// </summary>
        HowToPlay
    }
}
