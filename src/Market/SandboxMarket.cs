/*
 * IVirtualMarket that contacts no store: it reports ready at once and settles every purchase by
 * the PurchaseOutcome value set on the component.
 */
using UnityEngine;
using AntWar.Market;

namespace AntWar.Market
{
    [AddComponentMenu("AntWar/Market/Sandbox Market")]
    public sealed class SandboxMarket: MonoBehaviour, IVirtualMarket
    {
        public SandboxPurchaseOutcome PurchaseOutcome;

        public event ReadyEventHandler                 Ready;
        public event PurchaseCompleteEventHandler      PurchaseComplete;
        public event PurchaseFailedEventHandler        PurchaseFailed;

        public void Initialize()
        {
            // Ready is raised synchronously, so MarketManager becomes ready during its own
            // OnEnable call to Initialize.
            if (Ready != null) {
                Ready(this);
            }
        }

        public string GetLocalizedPriceString(IMarketItem item)
        {
            // No prices exist here, so every item shows "?".
            return "?";
        }

        public void PurchaseItem(IMarketItem item)
        {
            switch (PurchaseOutcome) {
                case SandboxPurchaseOutcome.Succeed:
                    if (PurchaseComplete != null) {
                        PurchaseComplete(item);
                    }
                    break;
                case SandboxPurchaseOutcome.Fail:
                    if (PurchaseFailed != null) {
                        PurchaseFailed();
                    }
                    break;
                default:
                    // Any outcome other than Succeed or Fail throws instead of leaving the
                    // purchase unanswered.
                    throw new System.InvalidOperationException("Encountered unexpected outcome '" + PurchaseOutcome + "'.");
            }
        }
    }
}
