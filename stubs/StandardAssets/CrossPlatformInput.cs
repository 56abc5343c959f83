// Stand-in for Unity Standard Assets' CrossPlatformInput (CrossPlatformInputManager, Joystick with the game's touch flags): a plain stand-in written from the game's calls.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name)
        {
            return UnityEngine.Input.GetAxis(name);
        }
    }

    public class Joystick : UnityEngine.MonoBehaviour
    {
        public int MovementRange = 100;
        public bool touch0MovesMe;
        public bool touch1MovesMe;
    }
}
