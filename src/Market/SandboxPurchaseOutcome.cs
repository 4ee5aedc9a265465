/*
 * Names the two outcomes, succeed or fail, that a sandbox purchase can have.
 */
namespace AntWar.Market
{

    public enum SandboxPurchaseOutcome
    {
        Succeed,
        Fail
    }
}
