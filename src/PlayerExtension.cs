using DG.Tweening;
using UnityEngine;

/// <summary>
/// Something on the player's side that enemy guns can hit besides the player, such as the convoy.
/// </summary>
public abstract class PlayerExtension : MonoBehaviour
{
	public abstract void GunHit(Gun gun);

	/// <summary>
	/// Each sprite flashes orange for 0.06 s and returns to its colour, keeping its alpha.
	/// </summary>
	protected void GunHitTint()
	{
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
		{
			Color oldColor = sprite.color;
			Sequence seq = DOTween.Sequence();
			seq.Append(sprite.DOColor(new Color(1f, 0.25f, 0f, oldColor.a), 0.06f));
			seq.Append(sprite.DOColor(oldColor, 0.06f));
		}
	}
}
