/*
 * Scrolls two fog layers leftwards together at a tenth of this object's width per second, wrapping
 * into [0, width), so a full cycle takes 10 seconds. Example: width 800 and a 0.016 s frame move
 * 1.28 units, so 0 wraps to 798.72.
 */
using UnityEngine;

public class UIFog : MonoBehaviour 
{
	public RectTransform fog1;
	public RectTransform fog2;

	private float _width;
	private float _offsetX = 0f;

	void Start()
	{
		_width = GetComponent<RectTransform>().rect.width;
	}

	void Update()
	{
		_offsetX = Mathf.Repeat(_offsetX - Time.deltaTime * _width * 0.1f, _width);
		fog1.localPosition = new Vector3(_offsetX, fog1.localPosition.y, fog1.localPosition.z);
		fog2.localPosition = new Vector3(_offsetX, fog2.localPosition.y, fog2.localPosition.z);
	}
}
