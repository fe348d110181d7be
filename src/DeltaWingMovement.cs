/*
 * Flies the object in a straight line at speed units per second. It starts right of the camera
 * view at x = width × 2 + 2 (18 for a width of 8), 6 to 8 units above the lowest terrain. It heads
 * to x -2, one to two units lower, and is destroyed once past that x.
 */
using UnityEngine;

public class DeltaWingMovement : MonoBehaviour
{
    public float speed = 5.0f;

    private Vector2 _spawnPoint;
    private Vector2 _exitPoint;
    private Vector2 _direction;

	void Start ()
    {
        _spawnPoint = new Vector2(CameraExtension.GetOrtographicSizeWidth(Camera.main) * 2.0f + 2.0f, Terrain2D.GetTerrain2D().terrainMinHeight + Random.Range(6.0f, 8.0f));
        transform.position = _spawnPoint;
        _exitPoint = new Vector2(-2.0f, _spawnPoint.y - Random.Range(1.0f, 2.0f));
        _direction = (_exitPoint - _spawnPoint).normalized;
    }
	
	void Update ()
    {
        transform.position += (Vector3) _direction * this.speed * Time.deltaTime;
        if (transform.position.x < _exitPoint.x)
        {
            Destroy(this.gameObject);
        }
	}
}
