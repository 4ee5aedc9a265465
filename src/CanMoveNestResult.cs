/*
 * Possible results when asking whether a nest move is allowed, including the reasons it is not.
 */
namespace AntWar
{
    public enum CanMoveNestResult
    {
        AlreadyThere,
        NotConnected,
        CantAffordTo,
        InsufficientPlayerLevel,
        Yes
    }
}
