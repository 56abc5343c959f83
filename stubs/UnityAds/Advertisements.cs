// Stand-in for the Unity Ads SDK's UnityEngine.Advertisements namespace (the game only has a using of it): a plain placeholder.
namespace UnityEngine.Advertisements
{
    public static class Advertisement { }
}
