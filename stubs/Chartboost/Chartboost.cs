// Stand-in for the Chartboost SDK (outside code no registry serves): an ad service that shows nothing.
namespace ChartboostSDK
{
    public static class Chartboost
    {
        public static void CreateWithAppId(string appId, string appSignature) { }

        public static void showInterstitial(CBLocation location) { }

        public static bool isImpressionVisible() { return false; }
    }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }
}
