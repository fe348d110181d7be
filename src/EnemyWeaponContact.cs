/*
 * Deals contact damage on collision or trigger. A Player-layer hit damages the player from
 * Mambo.GetPlayer, whichever player object was touched. A Convoy-layer hit damages the
 * PlayerExtension on the touched object. Objects on other layers, or Convoy objects without that
 * component, are ignored. The hit sound plays only when damage was dealt.
 */
using UnityEngine;

public class EnemyWeaponContact : MonoBehaviour
{
    public EnemyWeaponData weapon;
    public AudioClip audioClipOnHit;

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        SolveCollision(collision.gameObject);
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        SolveCollision(other.gameObject);
    }

    protected virtual void SolveCollision(GameObject other)
    {
        Mambo mambo = null;
        PlayerExtension pl = null;
        if (other.layer == LayerMask.NameToLayer("Player"))
        {
            mambo = Mambo.GetPlayer();
        }
        else if (other.layer == LayerMask.NameToLayer("Convoy"))
        {
            pl = other.GetComponent<PlayerExtension>();
        }
        if (mambo != null || pl != null)
        {
            // Damage goes through a temporary dummy Gun that carries the weapon's firePower. It is
            // destroyed right after the single hit.
            Gun gun = Instantiate(GunManager.instance.gunDummy).GetComponent<Gun>();
            gun.firePower = weapon.firePower;
            if (mambo != null)
            {
                mambo.GunHit(gun);
            }
            else if (pl != null)
            {
                pl.GunHit(gun);
            }
            Destroy(gun.gameObject);

            if (audioClipOnHit)
            {
                AudioManager.instance.gameSource.PlayOneShot(audioClipOnHit);
            }
        }
    }
}
