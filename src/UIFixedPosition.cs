/*
 * Stores the object's world position at Start and puts it back every LateUpdate, which runs after
 * all Update calls, so movement from parents or scripts is undone each frame.
 */
using UnityEngine;

public class UIFixedPosition : MonoBehaviour
{
	private RectTransform _rectTransform;
	private Vector3 _fixedPosition;
	
	void Start()
	{
		_rectTransform = GetComponent<RectTransform>();
		_fixedPosition = _rectTransform.position;
	}
	
	void LateUpdate()
	{
		_rectTransform.position = _fixedPosition;
	}
}
