using UnityEngine;

/// <summary>
/// Spawns a copy of prefab at its own position and rotation every loopTime seconds.
/// </summary>
public class PrefabLoopSpawner : MonoBehaviour
{
	public Transform prefab;
	public float loopTime = 0.1f;

	private float _elapsed;

	private void Update()
	{
		_elapsed += Time.deltaTime;
		if (_elapsed >= loopTime)
		{
			_elapsed = 0f;
			Instantiate(prefab, transform.position, transform.rotation);
		}
	}
}
