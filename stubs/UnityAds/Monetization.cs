// Stand-in for the Unity Ads SDK's UnityEngine.Monetization: a plain stand-in written from the game's calls; an ad shows nothing and completes.
namespace UnityEngine.Monetization
{
    public static class Monetization
    {
        public static bool isInitialized { get; private set; }
        public static int shownCount;

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return isInitialized ? new ShowAdPlacementContent(placementId) : null;
        }
    }

    public class PlacementContent
    {
        public string placementId { get; private set; }

        internal PlacementContent(string placementId)
        {
            this.placementId = placementId;
        }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        internal ShowAdPlacementContent(string placementId) : base(placementId)
        {
        }

        public void Show()
        {
            Monetization.shownCount++;
        }
    }
}
