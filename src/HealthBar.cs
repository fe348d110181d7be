using UnityEngine;

/// <summary>
/// Health of the player's vehicles, enemies and the convoy. Health is kept between 0 and
/// maxHealth; setting maxHealth fills the bar. Subclasses show the values in UpdateBars.
/// </summary>
public abstract class HealthBar : MonoBehaviour
{
	[Header("HUD")]
	public Sprite hudIcon;
	public Sprite hudSprite;

	[SerializeField]
	protected int _health;
	[SerializeField]
	protected int _maxHealth;

	public int health
	{
		get { return _health; }
		// Damage may push it below 0 and pickups above the maximum; both are clamped.
		set { _health = Mathf.Clamp(value, 0, _maxHealth); }
	}

	public int maxHealth
	{
		get { return _maxHealth; }
		set
		{
			_maxHealth = value;
			_health = value;
			UpdateBars();
		}
	}

	/// <summary>
	/// From 0 to 1; e.g. 3 of 4 gives 0.75. An empty maximum reads as 0.
	/// </summary>
	public float GetHealthPercentage()
	{
		if (_maxHealth <= 0)
		{
			return 0f;
		}
		return (float)_health / _maxHealth;
	}

	public abstract void UpdateBars();
}
