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
		foreach (SpriteRenderer item in GetComponentsInChildren<SpriteRenderer>())
		{
			Color oldColor = item.color;
			Sequence seq = DOTween.Sequence();
			seq.Append(item.DOColor(new Color(1f, 0.25f, 0f, oldColor.a), 0.06f));
			seq.Append(item.DOColor(oldColor, 0.06f));
		}
	}
}
