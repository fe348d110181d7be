/*
 * Tracks whether the body touches terrain through trigger events on objects tagged Terrain, and
 * plays landing effects. It also sets the body upright when it hits terrain while airborne and
 * tilted.
 */
using UnityEngine;

public class MamboTerrainCollider : MonoBehaviour {
    public Rigidbody2D rigidBody;
    public Transform sfxLanding;
    public AudioClip audioClipLanding;
    
    private bool _onFloor;
    private float _lastLanding;

    #region Public Methods
    public bool onFloor {
        get {
            return this._onFloor;
        }
    }
    #endregion

    #region Unity Lifecycle
    void OnTriggerEnter2D(Collider2D collider) {
        if(collider.gameObject.tag.Equals("Terrain")) {
            // Effects play only while falling or at rest, and at most once per 0.5 seconds.
            // _lastLanding starts at 0, so landings in the first half second are silent.
            if(rigidBody.velocity.y <= 0 && Time.time - _lastLanding > 0.5f) {
                if(sfxLanding != null) {
                    Transform sfx = Instantiate(sfxLanding);
                    sfx.transform.position = this.transform.position;
                }
                if(audioClipLanding != null) {
                    AudioManager.instance.gameSource.PlayOneShot(audioClipLanding);
                }
                _lastLanding = Time.time;
            }
            this._onFloor = true;
        }
    }

    void OnTriggerExit2D(Collider2D collider) {
        if(collider.gameObject.tag.Equals("Terrain")) {
            this._onFloor = false;
        }
    }
    
    void OnCollisionEnter2D(Collision2D collision) {
        // An airborne body tilted beyond 60 degrees either way is set upright and loses its
        // vertical speed when it hits terrain.
        if (this._onFloor == false && Mathf.Abs(rigidBody.rotation) > 60 && collision.collider.gameObject.tag.Equals("Terrain")) {
            this.rigidBody.rotation = 0;
            this.rigidBody.velocity = new Vector2(this.rigidBody.velocity.x, 0);
        }
    }
    #endregion
}
