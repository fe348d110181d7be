/*
 * Picks one of several aim sprites from the player's angle around the aim point; each sprite has
 * its own muzzle offset and burst direction. Start builds the ordered lists, mirroring them when
 * canFlipX so the sprites cover twice the arc, and derives the angle step. Each Update chooses the
 * index, sprite and flip unless aim is locked while firing, and sets canAutoFire. It then places
 * the muzzle, clamps the shot to within half of fireConeAngle of the burst direction, writes the
 * target and runs the base firing logic.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyWeaponSourceSpriteAim : EnemyWeaponSource
{
	[Header("Sprite")]
	public SpriteRenderer	spriteRenderer;
	public List<Sprite>		sprites = new List<Sprite>();

	[Header("Aim (CW desde (1,0))")]
	public float fromAngle;
	public float toAngle;
	public bool canFlipX;
	[Header("Fire")]
	public bool lockAimWhileFiring	= false;
	public bool canFireOutsideConeAngle = false;
	private Vector2 _fromVector;
	private Vector2 _toVector;
	private float _angleStep;
	private float _angleStepInv;
	private bool _reversed = false;
	private int _index;

	public Vector2 			aimOffset = Vector2.zero;
    public List<Vector2> 	burstOffsets = new List<Vector2>();
	public List<Vector2> 	burstDirections = new List<Vector2>();
	public float 			fireConeAngle = 10;
	
	private List<Sprite> 	_orderedSprites = new List<Sprite>();
	private List<Vector2>	_orderedBurstOffsets = new List<Vector2>();
	private List<Vector2>	_orderedBurstDirections = new List<Vector2>();

	/////////////////////////////////////////////////////////////////////////

	protected override void Start()
	{
		// Initialization
		base.Start();

		// Ordering per index
		_orderedSprites.AddRange(sprites);
		_orderedBurstOffsets.AddRange(burstOffsets);
		_orderedBurstDirections.AddRange(burstDirections);
		if (canFlipX)
		{
			// Mirrors the list without repeating its last entry, which becomes the centre: sprites
			// A, B, C become A, B, C, B, A, with offsets and directions x-negated; burstOffsets
			// and burstDirections need an entry for each sprite index.
			for (int i=sprites.Count-2; i>=0; --i)
			{
				_orderedSprites.Add(sprites[i]);
				Vector2 o = burstOffsets[i];
				_orderedBurstOffsets.Add(new Vector2(-o.x, o.y));
				Vector2 d = burstDirections[i];
				_orderedBurstDirections.Add(new Vector2(-d.x, d.y));
			}
		}

		// Aim
		_reversed = toAngle<fromAngle;
		float range = Mathf.Abs(toAngle-fromAngle);
		if (canFlipX)
		{
			range *= 2;
		}
		// From 0 to 90 with 4 sprites and no flip, the step is 30; with flip the range becomes 180
		// over 7 ordered sprites, which also gives 30.
		_angleStep = range / (_orderedSprites.Count-1);
		_angleStepInv = 1f / _angleStep;

		// Calculated vectors (cone-range)
		_fromVector = Vector2.right.Rotate(-fromAngle + (_reversed ? -_angleStep*0.5f : _angleStep*0.5f));
		// The far end of the arc, used below to decide which end is nearer when the player is
		// outside the arc.
		_toVector = _fromVector.Rotate(_reversed ? range : -range);

		// Ininitial configuration
		_index = 0;
	}

	/////////////////////////////////////////////////////////////////////////

	protected override void Update()
	{
		if (_player != null)
		{
			// Sprite
			if (!IsFiringBurst() || !lockAimWhileFiring)
			{
				Vector2 direction = ((Vector2)_player.transform.position) - ((Vector2)transform.position + aimOffset);
				direction = direction.Rotate(-transform.rotation.eulerAngles.z);

				// Select index from angle in [0, _orderedSprites.Count-1]
				if (_reversed)
				{
					float angle = direction.Angle360(_fromVector);
					// With a step of 30, an angle of 75 gives index 2.
					_index = Mathf.FloorToInt(angle * _angleStepInv);
				}
				else
				{
					float angle = _fromVector.Angle360(direction);
					_index = Mathf.FloorToInt(angle * _angleStepInv);
				}

				// Shooting outside range?
				if (_index>=_orderedSprites.Count)
				{
					float fromAngle = Vector2.Angle(_fromVector, direction);
					float toAngle = Vector2.Angle(_toVector, direction);
					if (fromAngle <= toAngle)
					{
						_index = 0;
					}
					else
					{
						_index = _orderedSprites.Count-1;
					}
					canAutoFire = (canFireOutsideConeAngle ? true : false);
				}
				else
				{
					canAutoFire = true;
				}

				// Final clamping and sprite
				_index = Mathf.Clamp(_index, 0, _orderedSprites.Count-1);
				spriteRenderer.sprite = _orderedSprites[_index];
				// The upper half is flipped: with 5 ordered sprites, indices 3 and 4 flip.
				spriteRenderer.flipX = (canFlipX && _index > Mathf.FloorToInt(0.5f*_orderedSprites.Count));
			}

			// Fire
			Vector2 offset = _orderedBurstOffsets[_index].Rotate(transform.rotation.eulerAngles.z);
			_weaponStartPosition = (Vector2) transform.position + offset;

			Vector2 bDirection = _orderedBurstDirections[_index];
			bDirection = bDirection.Rotate(transform.rotation.eulerAngles.z);
			Vector2 aimDirection = (Vector2) _player.transform.position - _weaponStartPosition;

			// Cone range
			float cone = -bDirection.AngleSigned(aimDirection);
			// With fireConeAngle 10 and the player 25 degrees off the burst direction, the shot
			// goes 5 degrees off it.
			cone = Mathf.Clamp(cone, -0.5f*fireConeAngle, 0.5f*fireConeAngle);
			Vector2 shotDirection = bDirection.Rotate(cone);
			
			// Target position
			float ms = ((Vector3) _weaponStartPosition-transform.position).magnitude;
			_weaponTargetPosition = _weaponStartPosition + shotDirection * ms;
		}

		base.Update();
	}

	/////////////////////////////////////////////////////////////////////////

	public int GetAimIndex ()
	{
		return _index;
	}

	public Vector2 GetBurstDirection ()
	{
        // Returns the local, unrotated direction for the current index.
        return _orderedBurstDirections[_index];
	}

	/////////////////////////////////////////////////////////////////////////

	private void OnDrawGizmosSelected()
	{
		// Draws the unrotated local offsets; the cone lines are twice the direction length.
		if (burstOffsets.Count == burstDirections.Count)
		{
			for (int i=0; i<burstOffsets.Count; ++i)
			{
				Gizmos.color = Color.red;
				Vector3 o = transform.position + (Vector3) burstOffsets[i];
				Vector3 o1 = o + (Vector3) burstDirections[i];
				Gizmos.DrawWireSphere(o, 0.05f);
				Gizmos.DrawWireSphere(o1, 0.05f);
				Gizmos.DrawLine(o, o1);

				Gizmos.color = new Color(1f, 0.3f, 0.3f);
                o1 = o + (Vector3) burstDirections[i].Rotate(-0.5f*fireConeAngle)*2;
				Gizmos.DrawLine(o, o1);
                o1 = o + (Vector3) burstDirections[i].Rotate(0.5f*fireConeAngle)*2;
				Gizmos.DrawLine(o, o1);
			}
		}

		Gizmos.color = new Color(1f, 0.5f, 0f);
		Gizmos.DrawWireSphere(transform.position + (Vector3)aimOffset, 0.1f);
	}

	/////////////////////////////////////////////////////////////////////////
}
