namespace AntGUI
{
    /// <summary>
    /// The screens of the interface, one shown at a time. The order indexes AntGUI's screen objects.
    /// </summary>
    public enum AntScreen
    {
        Colony,
        SimulateDay,
        Battle,
        BattleVictory,
        BattleRetreat,
        LevelUp,
        YouWin
    }
}
