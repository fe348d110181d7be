/*
 * Tracks whether this collider is inside a trigger tagged "Water". On entering one while not
 * rising, it spawns the landing effect at the water's surface height under it and plays the
 * landing sound. Any parts without an assigned effect or clip are skipped. Landings closer than
 * 0.5 s apart are silent, but any water entry sets onWater.
 */
using UnityEngine;
using DG.Tweening;

public class MamboWaterCollider : MonoBehaviour
{
    public Rigidbody2D rigidBody;
    public Transform sfxLanding;
    public AudioClip audioClipLanding;

    private bool _onWater;

    public bool onWater { get { return _onWater; } }

    /// <summary>
    /// Starts at 0, so no landing plays until Time.time passes 0.5.
    /// </summary>
    private float _lastLanding;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag.Equals("Water"))
        {
            if (rigidBody.velocity.y <= 0f)
            {
                if (Time.time - _lastLanding > 0.5f)
                {
                    if (sfxLanding != null)
                    {
                        Water2D water = Water2D.GetWater2D();
                        float height = water.GetHeight(transform.position.x);

                        Transform sfx = GameObject.Instantiate(sfxLanding);
                        sfx.transform.position = new Vector3(transform.position.x, height, 0);
                    }

                    if (audioClipLanding != null)
                    {
                        AudioManager.instance.gameSource.PlayOneShot(audioClipLanding);
                    }
                    _lastLanding = Time.time;
                }
            }

            _onWater = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag.Equals("Water"))
        {
            _onWater = false;
        }
    }
}
