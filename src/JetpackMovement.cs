/*
 * Flies an object in from above the view toward a point above its target, never below the water
 * line, then after a difficulty-scaled stay time climbs back up and destroys itself at its spawn
 * height.
 */
using UnityEngine;

public class JetpackMovement : MonoBehaviour
{
    public Transform target;
    public float maxSpeed = 5f;
    public float yOffset = 2f;
    public float targetRadius = 3f;
    public bool playerTarget = true;
    [RangeFloat]
    public RangeFloat stayTime;
    private float _elapsedTime;
    private bool exit = false;
    
    private Vector2 _linearVelocity = Vector2.zero;
    private float _minY;
    private float _exitY;
    
    private void Start ()
    {
        _exitY = yOffset + Camera.main.orthographicSize * 2;
        float x = UnityEngine.Random.Range(0f, Camera.main.GetOrtographicSizeWidth() * 2f);
        transform.position = new Vector3(x, _exitY, 0);
        _minY = Water2D.GetWater2D().waterHeight;
        if (playerTarget)
        {
        	target = Mambo.GetPlayer().transform;
        }
    }
    
    private void Update ()
    {
        _elapsedTime += Time.deltaTime;
        if (_elapsedTime >= stayTime.LerpByGameDifficulty())
        {
            exit = true;
        }

        if (exit && transform.position.y >= _exitY)
        {
            Destroy(gameObject);
        }
        else
        {
            Vector2 position = new Vector2(target.position.x, Mathf.Max(_minY, target.position.y + targetRadius));
            Vector2 velocityDir = (position - (Vector2)transform.position).normalized;
            if (exit)
            {
                // While exiting, the horizontal pull toward the target remains but the vertical
                // part is forced upward.
                velocityDir.y = 1f;
            }
            // Velocity changes by at most maxSpeed per second, so from rest it takes one second to
            // reach full speed.
            _linearVelocity = Vector2.MoveTowards(_linearVelocity, velocityDir * maxSpeed, Time.deltaTime * maxSpeed);
            transform.Translate(_linearVelocity * Time.deltaTime);
        }
    }
}
