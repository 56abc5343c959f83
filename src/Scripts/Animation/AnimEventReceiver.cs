using UnityEngine;

public class AnimEventReceiver : MonoBehaviour
{
    public void BulletFired()
    {
        Gunner gn = GetComponentInParent<Gunner>();
        if (gn)
            gn.BulletFired();
    }

    public void OneReloadEnded()
    {
        Gunner gn = GetComponentInParent<Gunner>();
        if (gn)
            gn.OneReloadEnded();
    }

    public void RunningFootHit()
    {
        Mover mvr = GetComponentInParent<Mover>();
        if (mvr)
            mvr.RunningFootHit();
        else
        {
            Enemy enm = GetComponentInParent<Enemy>();
            if (enm)
                enm.RunningFootHit();
        }
    }

    public void KnifeThrowStarted()
    {
        ThirPersonCharacter tpc = GetComponentInParent<ThirPersonCharacter>();
        if (tpc)
            tpc.ThrowSwingStarted();
    }
    public void KnifeThrowEnded()
    {
        ThirPersonCharacter tpc = GetComponentInParent<ThirPersonCharacter>();
        if (tpc)
            tpc.ThrowSwingEnded();
    }
    public void DipcikSwingStarted()
    {
        ThirPersonCharacter tpc = GetComponentInParent<ThirPersonCharacter>();
        if (tpc)
            tpc.DipcikSwingStarted();
    }
    public void DipcikSwingEnded()
    {
        ThirPersonCharacter tpc = GetComponentInParent<ThirPersonCharacter>();
        if (tpc)
            tpc.DipcikSwingEnded();
    }
    public void KnifeGrabbed()
    {
        ThirPersonCharacter tpc = GetComponentInParent<ThirPersonCharacter>();
        if (tpc)
            tpc.KnifeGrabbed();
    }

    public void KnifePullEnded()
    {
        ThirPersonCharacter tpc = GetComponentInParent<ThirPersonCharacter>();
        if (tpc)
            tpc.KnifePullEnded();
        else
            Debug.Log("AnimReceiver Couldn't find TPC ");
    }

    public void TryJumping()
    {
        Mover mvr = GetComponentInParent<Mover>();
        if (mvr)
            mvr.TryJumping();
    }

    public void GunGrabbed()
    {
        ThirPersonCharacter tpc = GetComponentInParent<ThirPersonCharacter>();
        if (tpc)
            tpc.GunGrabbed();
    }
    public void GunPullEnded()
    {
        ThirPersonCharacter tpc = GetComponentInParent<ThirPersonCharacter>();
        if (tpc)
            tpc.GunPullEnded();
        else
            Debug.Log("AnimReceiver Couldn't find TPC ");
    }
}
