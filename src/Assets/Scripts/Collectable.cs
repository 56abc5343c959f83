/*
 * Pickup that, when a character's collider enters its trigger, grants extra bullets, knives and a
 * share of health, then plays a sound and destroys itself. Start decides once between multiplayer
 * and single-player handling by checking MultiplayerCharacter.instance, and OnTriggerEnter
 * branches on that flag. In multiplayer a live, spawned character receives bullets and healing,
 * and the pickup is consumed every time. In single player the rewards go to
 * TPSGameController.thePlayer, and the pickup is consumed only if at least one reward was actually
 * applied.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    /// <summary>
    /// Fraction of startingHitPoints restored on pickup; values at or below 0.01 count as no
    /// healing.
    /// </summary>
    public float healRate;

    public int bulletCount = 2;
    public int knifeCount = 1;

    private bool multi;
    public AudioClip collectSound;

    /// <summary>
    /// The mode is fixed here, so an instance that appears after Start does not switch this pickup
    /// to multiplayer handling.
    /// </summary>
    private void Start()
    {
        if (MultiplayerCharacter.instance)
        {
            multi = true;
        }
    }

    void OnCollect()
    {
        if (collectSound)
        {
            AudioSource.PlayClipAtPoint(collectSound, transform.position);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (multi)
        {
            GameObject eo = other.gameObject;

            MultiplayerCharacter mc = null;
            PlayerAvatar pa = null;

            // Checks the collider's own object first, then its parents, so contact through a
            // character's child colliders still counts.
            mc = eo.GetComponent<MultiplayerCharacter>();
            if (!mc)
            {
                mc = eo.GetComponentInParent<MultiplayerCharacter>();
            }

            // In this mode knives are never granted, and the pickup is destroyed even when ammo
            // and health were already full.
            if (mc && !mc.isDead && mc.isSpawned)
            {
                if (bulletCount > 0)
                {
                    MultiGunner mg = mc.GetComponent<MultiGunner>();

                    if (mg && mg.extraBulletCount < mg.extraBulletCountMax)
                    {
                        mg.extraBulletCount += bulletCount;
                        // Clamp example: extraBulletCount 9, max 10 and bulletCount 2 give 11,
                        // which is stored as 10.
                        if (mg.extraBulletCount > mg.extraBulletCountMax)
                        {
                            mg.extraBulletCount = mg.extraBulletCountMax;
                        }

                        mg.ExtraBulletCountUpdated();
                    }
                }

                if (healRate > 0.01f)
                {
                    Hittable h = mc.GetComponent<Hittable>();

                    if (h)
                    {
                        h.hitPoints += h.startingHitPoints * healRate;
                        if (h.hitPoints > h.startingHitPoints)
                        {
                            h.hitPoints = h.startingHitPoints;
                        }

                        h.HealthUpdated();
                    }
                }

                OnCollect();
                Destroy(gameObject);
            }
            else
            {
                // A PlayerAvatar that is not a live, spawned character still consumes the pickup
                // and its sound but receives nothing.
                pa = eo.GetComponent<PlayerAvatar>();
                if (!pa)
                {
                    pa = eo.GetComponentInParent<PlayerAvatar>();
                }

                if (pa && !pa.isDead)
                {
                    OnCollect();
                    Destroy(gameObject);
                }
            }
        }
        else
        {
            GameObject eo = other.gameObject;
            ThirPersonCharacter tpc = null;

            tpc = eo.GetComponent<ThirPersonCharacter>();
            if (!tpc)
            {
                tpc = eo.GetComponentInParent<ThirPersonCharacter>();
            }

            // The touching character only gates the pickup; every reward below is applied to
            // TPSGameController.thePlayer.
            if (TPSGameController.thePlayer && tpc)
            {
                bool wasUsed = false;

                if (bulletCount > 0)
                {
                    Gunner g = TPSGameController.thePlayer.GetComponent<Gunner>();

                    if (g && g.extraBulletCount < g.extraBulletCountMax)
                    {
                        wasUsed = true;

                        // The multiplied value is written back into the field, and wasUsed is
                        // already true, so the pickup is destroyed in this same call.
                        if (StartupManager.isPC || StartupManager.pcModeFiring)
                        {
                            bulletCount *= StartupManager.pcAmmoMultiplier;
                        }

                        g.extraBulletCount += bulletCount;
                        if (g.extraBulletCount > g.extraBulletCountMax)
                        {
                            g.extraBulletCount = g.extraBulletCountMax;
                        }

                        g.ExtraBulletCountUpdated();
                    }
                }

                if (knifeCount > 0)
                {
                    if (TPSGameController.thePlayer.knifeCount < TPSGameController.thePlayer.knifeCountMax)
                    {
                        wasUsed = true;

                        TPSGameController.thePlayer.knifeCount += knifeCount;
                        if (TPSGameController.thePlayer.knifeCount > TPSGameController.thePlayer.knifeCountMax)
                        {
                            TPSGameController.thePlayer.knifeCount = TPSGameController.thePlayer.knifeCountMax;
                        }

                        TPSGameController.thePlayer.UpdateKnifeSet();
                    }

                    // Called whenever the pickup carries knives, even when the player is already
                    // at the maximum.
                    TPSGameController.thePlayer.KnifeCountUpdated();
                }

                if (healRate > 0.01f)
                {
                    Hittable h = TPSGameController.thePlayer.GetComponent<Hittable>();

                    // Heals only below 98% of starting health. Example: start 100, hit points 90
                    // and healRate 0.25 give 115, which is clamped to 100.
                    if (h && h.hitPoints < h.startingHitPoints * 0.98f)
                    {
                        h.hitPoints += h.startingHitPoints * healRate;
                        if (h.hitPoints > h.startingHitPoints)
                        {
                            h.hitPoints = h.startingHitPoints;
                        }

                        h.HealthUpdated();
                        wasUsed = true;
                    }
                }

                // When nothing applied, the pickup stays in the scene and can be collected later.
                if (wasUsed)
                {
                    OnCollect();
                    Destroy(gameObject);
                }
            }
        }
    }
}
