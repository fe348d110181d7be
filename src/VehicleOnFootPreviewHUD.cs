/*
 * Lays the player's equipped glasses and bandana preview sprites over the on-foot base image,
 * matching the base's scale and pivot so the parts line up.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleOnFootPreviewHUD : MonoBehaviour
{
	public Image baseImage;
	public Image glassesImage;
	public Image bandanaImage;

	private void Start()
	{
		Sprite sprite = baseImage.sprite;

		// Sprite pivots are in pixels; dividing by the sprite size normalizes them. For example,
		// (32,16) in a 64x64 sprite gives (0.5,0.25).
		Vector2 pivot = new Vector2(sprite.pivot.x / sprite.rect.size.x, sprite.pivot.y / sprite.rect.size.y);
		UITools.SetPivotKeepingPosition(baseImage.rectTransform, pivot);

		PlayerStats playerStats = PlayerStats.instance;
		glassesImage.sprite = playerStats.equippedGlasses.item.previewSprite;
		glassesImage.material = playerStats.equippedGlasses.item.previewMaterial;
		FitPreviewImage(glassesImage);

		bandanaImage.sprite = playerStats.equippedBandana.item.previewSprite;
		bandanaImage.material = playerStats.equippedBandana.item.previewMaterial;
		FitPreviewImage(bandanaImage);
	}

	private void FitPreviewImage(Image img)
	{
		Sprite imgSprite = img.sprite;

		// With no sprite the image is hidden and not resized.
		if (imgSprite == null)
		{
			img.enabled = false;
			return;
		}

		img.enabled = true;

		Sprite sprite = baseImage.sprite;
		img.preserveAspect = true;
		img.SetNativeSize();
		RectTransform baseRect = baseImage.rectTransform;
		// After native sizing, this applies the base image's UI-to-pixel ratio. For example, a
		// 200x300 base rect over a 100x100 base sprite gives min(2,3)=2.
		float scale = Mathf.Min (baseRect.rect.width / sprite.rect.width, baseRect.rect.height / sprite.rect.height);
		img.rectTransform.localScale = Vector3.one * scale;

		// The accessory's own pivot is placed on the base's pivot position.
		img.rectTransform.pivot = new Vector2(imgSprite.pivot.x / imgSprite.rect.size.x, imgSprite.pivot.y / imgSprite.rect.size.y);
		img.rectTransform.position = baseImage.rectTransform.position;
	}
}
