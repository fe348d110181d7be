/*
 * Turns grenade and reload button events into Animator bool parameters. A click only marks a
 * request, and Update fires it on the first frame its check passes or drops it after 0.2 seconds
 * of scaled time. While a grenade request is pending, reload requests are not handled until the
 * grenade one is fired or dropped.
 */
using UnityEngine;

public class MamboTrunkAnimator : MonoBehaviour
{
	// Publics
	public Animator animator;

	private bool _scheduleGrenade;
	private float _elapsedGrenade;

	private bool _scheduleReload;
	private float _elapsedReload;

	void OnEnable()
	{
		// Paired with the removals in OnDisable, so a disabled animator ignores clicks.
		EventManager.instance.onGrenadeButtonClick.AddListener(this.AskThrowGrenade);
		EventManager.instance.onReloadButtonClick.AddListener(this.AskReload);
	}

	void OnDisable()
	{
		EventManager.instance.onGrenadeButtonClick.RemoveListener(this.AskThrowGrenade);
		EventManager.instance.onReloadButtonClick.RemoveListener(this.AskReload);
	}

	public void PauseAnimator()
	{
		animator.SetBool("pause", true);
		// Evaluates the Animator at once with zero elapsed time, so the pause parameter takes
		// effect this frame.
		animator.Update(0f);
	}

	public void ResumeAnimator()
	{
		animator.SetBool("pause", false);
	}

	bool CanThrowGrenade()
	{
		// Requires the player to be able to take targets, the animator not to be paused, and its
		// throwingGrenade parameter to be false.
		return Mambo.GetPlayer().canAdquireShootingTargets && !animator.GetBool("pause") && !animator.GetBool("throwingGrenade");
	}

	bool CanReload()
	{
		Magazine magazine = Mambo.GetPlayer().body.magazine;

		// Refuses when the magazine is full, for example 30 of 30, or when the reload parameter is
		// already set.
		return magazine.numBullets < magazine.maxBullets && !animator.GetBool("pause") && !animator.GetBool("reload");
	}

	void ThrowGrenade()
	{
		animator.SetBool("throwGrenade", true);
		_scheduleGrenade = false;
	}

	void Reload()
	{
		animator.SetBool("reload", true);
		_scheduleReload = false;
	}

	public void AskThrowGrenade()
	{
		_scheduleGrenade = true;
		_elapsedGrenade = 0f;
	}

	public void AskReload()
	{
		_scheduleReload = true;
		_elapsedReload = 0f;
	}

	void Update()
	{
		if (_scheduleGrenade)
		{
			if (CanThrowGrenade())
			{
				ThrowGrenade();
			}
			else
			{
				// Time.deltaTime is scaled, so during slow motion a request waits longer in real
				// time before it is dropped.
				_elapsedGrenade += Time.deltaTime;
				// Size of animation
				float duration = 0.2f;

				if (_elapsedGrenade >= duration)
				{
					_scheduleGrenade = false;
				}
			}
		}
		else if (_scheduleReload)
		{
			if (CanReload())
			{
				Reload();
			}
			else
			{
				_elapsedReload += Time.deltaTime;
				// Size of animation
				float duration = 0.2f;

				if (_elapsedReload >= duration)
				{
					_scheduleReload = false;
				}
			}
		}
	}
}
