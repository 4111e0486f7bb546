/*
 * Collider part of the rhino truck that forwards grenade hits and explosions to the active
 * CoinGoblin and knocks grenades back. Only colliders marked isDriver play the damage animation.
 * Deflection runs on trigger enter and stay, but at most once per grenade, guarded by the
 * grenade's deflectForceApplied flag.
 */
using UnityEngine;

public class RhinoCollider : MonoBehaviour
{
    public bool isDriver = false;
    public bool shouldDeflectGrenade = false;
    public float xForceToGrenade = 6.5f;
    public float yForceToGrenade = 4f;

    public void EnemyHitByNonExploding(Grenade.NonExplosionInfo nonExplodeInfo)
    {
        if (isDriver && CoinGoblin.activeInstance != null)
        {
            CoinGoblin.activeInstance.PlayDamageAnim();
        }

        if (CoinGoblin.activeInstance != null)
        {
            CoinGoblin.activeInstance.EnemyHitByNonExploding(nonExplodeInfo.grenade);
        }
    }

    public void ApplyDamageFromExplosion(Grenade.ExplosionInfo explosionInfo)
    {
        if (isDriver)
        {
            // Uses the explosion's x and z at this collider's height, so only horizontal distance
            // counts toward the 2-unit radius.
            Vector3 explosionCenter = new Vector3(explosionInfo.x, transform.position.y, explosionInfo.z);
            bool withinRadius = VectorUtil.CloserThan(explosionCenter, transform.position, 2f);

            if (withinRadius && CoinGoblin.activeInstance != null)
            {
                CoinGoblin.activeInstance.PlayDamageAnim();
            }
        }

        if (CoinGoblin.activeInstance != null)
        {
            CoinGoblin.activeInstance.ApplyDamageFromExplosion(explosionInfo);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        Grenade grenade = ApplyForce(col);

        if (grenade != null && CoinGoblin.activeInstance != null)
        {
            CoinGoblin.activeInstance.EnemyHitByNonExploding(grenade);
        }
    }

    void OnTriggerStay(Collider col)
    {
        ApplyForce(col);
    }

    private Grenade ApplyForce(Collider col)
    {
        // Only tagged grenades with a rigidbody qualify. The flag set below makes later enter or
        // stay calls skip the same grenade.
        if (shouldDeflectGrenade && col.CompareTag("Grenade") && col.rigidbody != null && !col.gameObject.GetComponent<Grenade>().deflectForceApplied)
        {
            var grenade = col.gameObject.GetComponent<Grenade>();
            grenade.deflectForceApplied = true;
            grenade.PlayHitSound();

            // A grenade that does not bounce off bikes is still marked and plays its sound, but it
            // gets no force and is not reported as a hit.
            if (grenade.shouldBounceOfBikes)
            {
                if (grenade.weaponType == GrenadeManager.GrenadeType.Rock)
                {
                    // Rocks get a fixed impulse in place of the configured x and y forces.
                    grenade.rigidbody.AddForce(3.5f, 2.5f, RandomUtil.Rnd(-2.5f, -1.5f, 1.5f, 2.5f), ForceMode.Impulse);
                }
                else
                {
                    col.rigidbody.AddForce(xForceToGrenade, yForceToGrenade, RandomUtil.Rnd(-4f, -3f, 3f, 4f), ForceMode.Impulse);
                }

                return grenade;
            }

            return null;
        }
        
        return null;
    }
}
