using UnityEngine;

/// <summary>
/// The stage camera. Its bottom-left corner sits at world (0, 0); shakes move it around that rest
/// position and fade out over their duration. Shutdown stops it for good.
/// </summary>
public class GameCamera : MonoBehaviour
{
	public static GameCamera instance = null;

	public Camera gameCamera;

	[Header("Shakes")]
	public float smallShakeStrength = 0.1f;
	public float smallShakeDuration = 0.2f;
	public float bigShakeStrength = 0.4f;
	public float bigShakeDuration = 0.6f;

	private Vector3 _restPosition;
	private float _shakeStrength;
	private float _shakeDuration;
	private float _shakeRemaining;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_restPosition = transform.position;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public Camera GetCamera()
	{
		return gameCamera;
	}

	/// <summary>
	/// World centre of the view at rest, which is also the half width and half height of the view.
	/// </summary>
	public Vector2 GetCenter()
	{
		return new Vector2(gameCamera.GetOrtographicSizeWidth(), gameCamera.orthographicSize);
	}

	public void SmallShake()
	{
		Shake(smallShakeStrength, smallShakeDuration);
	}

	public void BigShake()
	{
		Shake(bigShakeStrength, bigShakeDuration);
	}

	/// <summary>
	/// A weaker shake never cuts a stronger one short.
	/// </summary>
	private void Shake(float strength, float duration)
	{
		if (_shakeRemaining > 0f && _shakeStrength * _shakeRemaining / _shakeDuration > strength)
		{
			return;
		}
		_shakeStrength = strength;
		_shakeDuration = duration;
		_shakeRemaining = duration;
	}

	/// <summary>
	/// Puts the camera back at rest and stops every shake, as the victory screen needs a still view.
	/// </summary>
	public void Shutdown()
	{
		_shakeRemaining = 0f;
		transform.position = _restPosition;
		enabled = false;
	}

	private void LateUpdate()
	{
		if (_shakeRemaining > 0f)
		{
			// Shakes run in real time, so bullet time does not stretch them.
			_shakeRemaining = Mathf.Max(0f, _shakeRemaining - Time.unscaledDeltaTime);
			float strength = _shakeStrength * _shakeRemaining / _shakeDuration;
			transform.position = _restPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * strength;
		}
		else
		{
			transform.position = _restPosition;
		}
	}
}
