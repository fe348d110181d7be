using UnityEngine;

/// <summary>
/// One shot, grenade, beam or explosion. It flies from where it is spawned to its impact point at
/// speed (a speed of 0 strikes at once) and there hits what is within hitRadius: an enemy gun hits
/// the player and the player's extensions, any other gun hits the enemies that can be shot. Without
/// a targetPosition the impact point lies range units ahead along its facing.
/// </summary>
public class Gun : MonoBehaviour
{
	[Header("Hit")]
	public int firePower = 1;
	public bool enemyGun;
	public bool isCritical;
	public bool isGrenadeGun;
	public bool canBeDodged = true;
	public float hitRadius = 0.5f;
	// Explosions hit every target in reach; other guns only the nearest one.
	public bool areaDamage;
	public Transform hitEffect;

	[Header("Flight")]
	public float speed;
	public float range = 6f;
	// Homing guns keep steering to the target transform.
	public bool homing;
	public Transform target;

	[SerializeField]
	private Vector2 _targetPosition;
	[SerializeField]
	private bool _hasTargetPosition;
	private bool _hasImpact;
	private Vector2 _impact;

	public Vector2 targetPosition
	{
		get { return _targetPosition; }
		set
		{
			_targetPosition = value;
			_hasTargetPosition = true;
		}
	}

	private void Update()
	{
		if (!_hasImpact)
		{
			_hasImpact = true;
			if (_hasTargetPosition)
			{
				_impact = _targetPosition;
			}
			else if (speed > 0f)
			{
				_impact = (Vector2)transform.position + Vector2.right.Rotate(transform.rotation.eulerAngles.z) * range;
			}
			else
			{
				_impact = transform.position;
			}
		}
		if (homing && target != null)
		{
			_impact = target.position;
		}

		if (speed > 0f)
		{
			Vector2 position = Vector2.MoveTowards(transform.position, _impact, speed * Time.deltaTime);
			transform.position = new Vector3(position.x, position.y, transform.position.z);
			if (position != _impact)
			{
				return;
			}
		}

		Strike(_impact);
		Destroy(gameObject);
		enabled = false;
	}

	private void Strike(Vector2 impact)
	{
		if (hitEffect != null)
		{
			Instantiate(hitEffect, impact, Quaternion.identity);
		}
		if (hitRadius <= 0f)
		{
			return;
		}

		float reachSqr = hitRadius * hitRadius;
		if (enemyGun)
		{
			Mambo player = Mambo.GetPlayer();
			if (player != null && ((Vector2)player.transform.position - impact).sqrMagnitude <= reachSqr)
			{
				player.GunHit(this);
			}
			foreach (PlayerExtension extension in FindObjectsOfType<PlayerExtension>())
			{
				if (((Vector2)extension.transform.position - impact).sqrMagnitude <= reachSqr)
				{
					extension.GunHit(this);
				}
			}
		}
		else
		{
			Enemy nearest = null;
			float nearestSqr = reachSqr;
			foreach (GameObject enemyObject in EnemyManager.instance.GetEnemiesInScene())
			{
				Enemy enemy = enemyObject.GetComponent<Enemy>();
				if (enemy == null || !enemy.CanBeShot() || !enemy.CanSolveGunCollision())
				{
					continue;
				}
				float distanceSqr = ((Vector2)enemy.transform.position + enemy.targetOffset - impact).sqrMagnitude;
				if (distanceSqr <= reachSqr)
				{
					if (areaDamage)
					{
						enemy.GunHit(this);
					}
					else if (distanceSqr <= nearestSqr)
					{
						nearest = enemy;
						nearestSqr = distanceSqr;
					}
				}
			}
			if (nearest != null)
			{
				nearest.GunHit(this);
			}
		}
	}
}
