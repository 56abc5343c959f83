// Stand-in for Unity Standard Assets' Utility.FPSCounter (the game only declares a field of it): a plain stand-in written from the game's calls.
namespace UnityStandardAssets.Utility
{
    public class FPSCounter : UnityEngine.MonoBehaviour
    {
    }
}
