using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class PlayerBillboard : MonoBehaviour
{
	/// <summary>
	/// Canvas offset from player position to eventually reproduce parallax effect
	/// </summary>
	public Vector2 offset;

	/// <summary>
	/// Keeps a UI element pinned to the player's world position, shifted by offset.
	/// </summary>
	private RectTransform _rectTransform;


	//---
	//Mono Behaviour Functions
	//---
	private void Awake()
	{
		_rectTransform = GetComponent<RectTransform>();

		// Positioning in Awake avoids one frame drawn at the prefab's original place.
		UpdatePosition();
	}

	private void Update()
	{
		// Repositioned every frame because the player moves independently of the canvas.
		UpdatePosition();
	}

	//---
	//Private Functions
	//---
	private void UpdatePosition()
	{
		Mambo player = Mambo.GetPlayer();
		// The offset is in world units, added before projecting to screen space.
		UITools.WorldToScreenSpace(_rectTransform, player.transform.position + (Vector3)offset);
	}

}
