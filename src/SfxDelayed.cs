using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns effects later, each at its own position and delay (scaled time). The object holding it
/// destroys itself once the last effect is out.
/// </summary>
public class SfxDelayed : MonoBehaviour
{
	public class SfxDelay
	{
		public Transform prefab;
		public Vector2 position;
		public float delay;

		public SfxDelay(Transform prefab, Vector2 position, float delay)
		{
			this.prefab = prefab;
			this.position = position;
			this.delay = delay;
		}
	}

	private List<SfxDelay> _pending = new List<SfxDelay>();

	public void AddSfx(SfxDelay sfx)
	{
		_pending.Add(sfx);
		StartCoroutine(Spawn(sfx));
	}

	private IEnumerator Spawn(SfxDelay sfx)
	{
		yield return new WaitForSeconds(sfx.delay);

		Instantiate(sfx.prefab, sfx.position, Quaternion.identity);

		_pending.Remove(sfx);
		if (_pending.Count == 0)
		{
			Destroy(gameObject);
		}
	}
}
