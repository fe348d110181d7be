using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the Mambo's animations on its body parts. Parts register as trunk parts (head, glasses,
/// bandana, trunk, armor, weapon), bandana parts (the ribbon) or leg parts (legs, boots) with the
/// sprite sheet they draw; InitAnimations sets them up. Whole-body moves play on every part. A
/// timed move returns its length in seconds at a global animation speed of 1.
/// </summary>
public class MamboAnimationHelper : MonoBehaviour
{
	public float framesPerSecond = 30f;

	// Frames of each clip of the Mambo sprite sheets.
	private static readonly Dictionary<string, int> _clipFrames = new Dictionary<string, int>()
	{
		{ "run", 12 },
		{ "jump", 10 },
		{ "ride", 8 },
		{ "roll", 15 },
		{ "victory", 30 },
		{ "explosion", 20 },
		{ "die", 30 },
		{ "parachute", 10 },
		{ "aim", 33 },
		{ "pull_out", 6 },
		{ "put_back", 6 },
		{ "reload_begin", 8 },
		{ "reload_put", 8 },
		{ "reload_end", 8 },
		{ "reload_one_by_one_begin", 6 },
		{ "reload_one_by_one_put", 6 },
		{ "reload_one_by_one_pick", 6 },
		{ "reload_one_by_one_end", 6 },
		{ "pump_begin", 5 },
		{ "pump_end", 5 },
		{ "throw_grenade_begin", 8 },
		{ "throw_grenade_end", 8 },
		{ "run_ride", 8 },
		{ "pull_out_ride", 6 },
		{ "put_back_ride", 6 },
	};

	// Aim frame angles, clockwise from the right: 11.25 degree steps, 10 from 90 to 180.
	private static readonly float[] _aimAngles = new float[]
	{
		0f, 11.25f, 22.5f, 33.75f, 45f, 56.25f, 67.5f, 78.75f,
		90f, 100f, 110f, 120f, 130f, 140f, 150f, 160f, 170f,
		180f, 191.25f, 202.5f, 213.75f, 225f, 236.25f, 247.5f, 258.75f,
		270f, 281.25f, 292.5f, 303.75f, 315f, 326.25f, 337.5f, 348.75f
	};

	private class Part
	{
		public string spriteName;
		public SpriteAnimationManager manager;
	}

	private List<Part> _trunkParts = new List<Part>();
	private List<Part> _bandanaParts = new List<Part>();
	private List<Part> _legsParts = new List<Part>();
	private float _globalAnimationSpeed = 1f;

	#region Parts
	public void AddTrunk(string spriteName, SpriteAnimationManager manager)
	{
		_trunkParts.Add(new Part { spriteName = spriteName, manager = manager });
	}

	public void AddBandana(string spriteName, SpriteAnimationManager manager)
	{
		_bandanaParts.Add(new Part { spriteName = spriteName, manager = manager });
	}

	public void AddLegs(string spriteName, SpriteAnimationManager manager)
	{
		_legsParts.Add(new Part { spriteName = spriteName, manager = manager });
	}

	/// <summary>
	/// Forgets the parts; what each part is playing is left as it is.
	/// </summary>
	public void ClearAll()
	{
		_trunkParts.Clear();
		_bandanaParts.Clear();
		_legsParts.Clear();
	}

	public void InitAnimations()
	{
		InitParts(_trunkParts);
		InitParts(_bandanaParts);
		InitParts(_legsParts);
	}

	private void InitParts(List<Part> parts)
	{
		for (int i = 0; i < parts.Count; i++)
		{
			SpriteAnimationManager manager = parts[i].manager;
			manager.spriteName = parts[i].spriteName;
			manager.framesPerSecond = framesPerSecond;
			manager.timeScale = _globalAnimationSpeed;
			manager.SetClips(_clipFrames);
		}
	}

	private void Play(List<Part> parts, string name, bool loop, float speed)
	{
		for (int i = 0; i < parts.Count; i++)
		{
			parts[i].manager.PlayAnimation(name, loop, speed);
		}
	}

	/// <summary>
	/// Plays a clip on the trunk parts and returns its length, e.g. 8 frames at 30 fps and speed 2
	/// last about 0.13 s.
	/// </summary>
	private float PlayTrunk(string name, float speed)
	{
		Play(_trunkParts, name, false, speed);
		return GetDuration(name, speed);
	}

	private float PlayBody(string name, bool loop)
	{
		Play(_trunkParts, name, loop, 1f);
		Play(_bandanaParts, name, loop, 1f);
		Play(_legsParts, name, loop, 1f);
		return GetDuration(name, 1f);
	}

	private float GetDuration(string name, float speed)
	{
		return _clipFrames[name] / framesPerSecond / speed;
	}
	#endregion

	#region Speed
	public float GetGlobalAnimationSpeed()
	{
		return _globalAnimationSpeed;
	}

	public void SetGlobalAnimationSpeed(float speed)
	{
		_globalAnimationSpeed = speed;
		SetSpeed(_trunkParts, speed);
		SetSpeed(_bandanaParts, speed);
		SetSpeed(_legsParts, speed);
	}

	public void SetLegsAnimationSpeed(float speed)
	{
		SetSpeed(_legsParts, speed);
	}

	private void SetSpeed(List<Part> parts, float speed)
	{
		for (int i = 0; i < parts.Count; i++)
		{
			parts[i].manager.timeScale = speed;
		}
	}
	#endregion

	#region Whole body
	public float PlayAnimationRoll()
	{
		return PlayBody("roll", false);
	}

	public float PlayAnimationVictory()
	{
		return PlayBody("victory", false);
	}

	public float PlayAnimationExplosion()
	{
		return PlayBody("explosion", false);
	}

	public float PlayAnimationDie()
	{
		return PlayBody("die", false);
	}

	public float PlayAnimationParachute()
	{
		return PlayBody("parachute", true);
	}
	#endregion

	#region Legs and bandana
	public void PlayAnimationLegsRun()
	{
		Play(_legsParts, "run", true, 1f);
	}

	public void PlayAnimationLegsJump()
	{
		Play(_legsParts, "jump", false, 1f);
	}

	/// <summary>
	/// Started only if the legs are not riding yet, so calling it every frame keeps the loop going.
	/// </summary>
	public void PlayAnimationLegsRide()
	{
		for (int i = 0; i < _legsParts.Count; i++)
		{
			SpriteAnimationManager manager = _legsParts[i].manager;
			if (manager.GetCurrentAnimationName() != "ride")
			{
				manager.PlayAnimation("ride", true, 1f);
			}
		}
	}

	public bool IsAnimationLegsRunPlaying()
	{
		for (int i = 0; i < _legsParts.Count; i++)
		{
			SpriteAnimationManager manager = _legsParts[i].manager;
			if (manager.GetCurrentAnimationName() == "run" && manager.IsPlaying())
			{
				return true;
			}
		}
		return false;
	}

	public void PlayAnimationBandanaRun()
	{
		Play(_bandanaParts, "run", true, 1f);
	}
	#endregion

	#region Trunk
	public void PlayAnimationTrunkRun()
	{
		Play(_trunkParts, "run", true, 1f);
	}

	public void PlayAnimationTrunkJump()
	{
		Play(_trunkParts, "jump", false, 1f);
	}

	public void PlayAnimationTrunkRunRide()
	{
		Play(_trunkParts, "run_ride", true, 1f);
	}

	public void PlayAnimationTrunkAim()
	{
		Aim(0f);
	}

	public void StopAnimationTrunk()
	{
		for (int i = 0; i < _trunkParts.Count; i++)
		{
			_trunkParts[i].manager.StopAnimation();
		}
	}

	/// <summary>
	/// Holds the trunk parts on the aim frame nearest the angle.
	/// </summary>
	public void Aim(float aimAngle)
	{
		int frame = getAimNumFrame(aimAngle) - 1;
		for (int i = 0; i < _trunkParts.Count; i++)
		{
			_trunkParts[i].manager.ShowFrame("aim", frame);
		}
	}

	/// <summary>
	/// 1-based aim frame for an angle clockwise from the right, the frame whose angle is nearest:
	/// e.g. 97 degrees gives frame 10 (100 degrees) and 355 wraps round to frame 1.
	/// </summary>
	public int getAimNumFrame(float aimAngle)
	{
		float angle = Mathf.Repeat(aimAngle, 360f);
		int nearest = 0;
		float nearestDistance = 360f;
		for (int i = 0; i < _aimAngles.Length; i++)
		{
			float distance = Mathf.Abs(Mathf.DeltaAngle(angle, _aimAngles[i]));
			if (distance < nearestDistance)
			{
				nearest = i;
				nearestDistance = distance;
			}
		}
		return nearest + 1;
	}

	public float PlayAnimationTrunkPullOut()
	{
		return PlayTrunk("pull_out", 1f);
	}

	public float PlayAnimationTrunkPutBack()
	{
		return PlayTrunk("put_back", 1f);
	}

	public float PlayAnimationTrunkPullOutRide()
	{
		return PlayTrunk("pull_out_ride", 1f);
	}

	public float PlayAnimationTrunkPutBackRide()
	{
		return PlayTrunk("put_back_ride", 1f);
	}

	public float PlayAnimationTrunkReloadBegin(float speed)
	{
		return PlayTrunk("reload_begin", speed);
	}

	public float PlayAnimationTrunkReloadPut(float speed)
	{
		return PlayTrunk("reload_put", speed);
	}

	public float PlayAnimationTrunkReloadEnd(float speed)
	{
		return PlayTrunk("reload_end", speed);
	}

	public float PlayAnimationTrunkReloadOneByOneBegin(float speed)
	{
		return PlayTrunk("reload_one_by_one_begin", speed);
	}

	public float PlayAnimationTrunkReloadOneByOnePut(float speed)
	{
		return PlayTrunk("reload_one_by_one_put", speed);
	}

	public float PlayAnimationTrunkReloadOneByOnePick(float speed)
	{
		return PlayTrunk("reload_one_by_one_pick", speed);
	}

	public float PlayAnimationTrunkReloadOneByOneEnd(float speed)
	{
		return PlayTrunk("reload_one_by_one_end", speed);
	}

	public float PlayAnimationTrunkPumpBegin(float speed)
	{
		return PlayTrunk("pump_begin", speed);
	}

	public float PlayAnimationTrunkPumpEnd(float speed)
	{
		return PlayTrunk("pump_end", speed);
	}

	public float PlayAnimationTrunkThrowGrenadeBegin()
	{
		return PlayTrunk("throw_grenade_begin", 1f);
	}

	public float PlayAnimationTrunkThrowGrenadeEnd()
	{
		return PlayTrunk("throw_grenade_end", 1f);
	}
	#endregion
}
