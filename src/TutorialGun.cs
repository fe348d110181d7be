/*
 * Tutorial projectile. At spawn it is aimed at the player's position and then flies that way at 5
 * units per second. It is destroyed once it leaves the camera view as captured at start, enlarged
 * by a margin. Any trigger contact raises the tutorial player trigger event.
 */
using UnityEngine;

public class TutorialGun : MonoBehaviour
{
    private Vector2 _direction;
    private Rect _screenBoundsRect;
 
    private void Start()
    {
        Vector3 playerPosition = Mambo.GetPlayer().transform.position;
        _direction = (playerPosition-transform.position).normalized;

        Camera cam = Camera.main;
        // The margin is in world units. With orthographicSize 5 and aspect 2 the bounds are 24
        // wide and 14 high, centred on the camera.
        float offset = 2;
        float screenY = cam.orthographicSize;
        float screenX = screenY * cam.aspect;
        screenY += offset;
        screenX += offset;
        _screenBoundsRect = new Rect(cam.transform.position.x-screenX,
                                     cam.transform.position.y-screenY,
                                     screenX*2,
                                     screenY*2);
    }

    private void Update()
    {
        // The direction is fixed in Start, so the shot does not follow the player.
        transform.position += (Vector3)(_direction * 5 * Time.deltaTime);

        if(!_screenBoundsRect.Contains(transform.position))
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        EventManager.instance.onTutorialPlayerTriggerEnter.Invoke();
    }
}
