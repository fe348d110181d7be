using DG.Tweening;
using UnityEngine;

public class PlayerHitEffect : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

	public float fadeDuration = 0.5f;

	private Color _origColor;

	//---

	/// <summary>
	/// At start: 
	/// - Determine the size of the screen to adjust the scale of the spriteRenderer (as a fullscreen image)
	/// - Initialize variables
	/// </summary>
	void Start()
	{
		//Determine screenSize
		var screenHeight = Camera.main.orthographicSize * 2;
		// Orthographic size is half the view height, so width is height times aspect.
		var screenWidth = screenHeight * Camera.main.aspect;

		//Re-adjust image position
		spriteRenderer.transform.position = new Vector3(screenWidth * 0.5f, screenHeight * 0.5f, 0);

		//Re-adjust image scale
		spriteRenderer.transform.localScale = new Vector3(screenWidth / spriteRenderer.bounds.size.x, screenHeight / spriteRenderer.bounds.size.y, 1);

		//Disable spriteRenderer in order to fix Blood-screen in first frame
		spriteRenderer.enabled = false;

		//Initialize color
		_origColor = spriteRenderer.color;

	}

	/// <summary>
	/// Show the spriteRenderer (instantly)
	/// </summary>
	public void Show()
	{
		//Show the sprite
		spriteRenderer.enabled = true;

		//Cancel fade
		spriteRenderer.DOKill();

		//Fill colors
		spriteRenderer.color = _origColor;
	}

	/// <summary>
	/// Show the spriteRenderer and fade it out
	/// </summary>
	public void ShowAndFade()
	{
		//Show the sprite
		spriteRenderer.enabled = true;

		//Cancel fade
		spriteRenderer.DOKill();

		//Fill colors
		spriteRenderer.color = _origColor;

		//Tween
		spriteRenderer.DOFade(0, fadeDuration).OnComplete(DisableRenderer);
	}

	/// <summary>
	/// Tween completion callback; disabling the renderer avoids drawing a fully transparent
	/// full-screen sprite.
	/// </summary>
	private void DisableRenderer()
	{
		spriteRenderer.enabled = false;
	}
}
