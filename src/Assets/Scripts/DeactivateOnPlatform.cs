/*
 * Deactivates its GameObject at Start when the running platform matches one of the enabled flags.
 * The Android and iOS flags apply unconditionally. The macOS, Windows and Linux flags also cover
 * the editor, and they apply only when StartupManager.noPC is false.
 */
using UnityEngine;

public class DeactivateOnPlatform : MonoBehaviour
{
    public bool deactivateOnIOS;
    public bool deactivateOnMac;
    public bool deactivateOnWin;
    public bool deactivateOnAnd;
    public bool deactivateOnLnx;

    private void Start()
    {
        // Only the first matching branch runs; flags for other platforms have no effect here.
        if (Application.platform == RuntimePlatform.Android &&
            deactivateOnAnd)
        {
            gameObject.SetActive(false);
        }
        else if (deactivateOnIOS &&
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            gameObject.SetActive(false);
        }
        else if (deactivateOnMac && !StartupManager.noPC &&
            (Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.OSXEditor))
        {
            gameObject.SetActive(false);
        }
        else if (deactivateOnWin && !StartupManager.noPC &&
            (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer))
        {
            gameObject.SetActive(false);
        }
        else if (deactivateOnLnx && !StartupManager.noPC &&
            (Application.platform == RuntimePlatform.LinuxEditor ||
            Application.platform == RuntimePlatform.LinuxPlayer))
        {
            gameObject.SetActive(false);
        }
    }
}
