// Stands in for the Unity engine: Camera. Nothing is rendered. The view is orthographic and
// unrotated, centred on the camera's position: it is orthographicSize high on each side of the
// centre and aspect times that wide, over pixelWidth x pixelHeight pixels (the target texture's
// size, else the screen's).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] RenderTexture m_TargetTexture;

		// The first enabled camera, on an active object, tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.gameObject.CompareTag("MainCamera"))
						return camera;
				}
				return null;
			}
		}

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public int pixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
		public int pixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// x and y from 0 to 1 across the view; z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = position - transform.position;
			return new Vector3(local.x / (2f * m_OrthographicSize * aspect) + 0.5f, local.y / (2f * m_OrthographicSize) + 0.5f, local.z);
		}

		// x and y in pixels; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 origin = transform.position;
			return new Vector3(origin.x + (position.x / pixelWidth - 0.5f) * 2f * m_OrthographicSize * aspect,
			                   origin.y + (position.y / pixelHeight - 0.5f) * 2f * m_OrthographicSize,
			                   origin.z + position.z);
		}
	}
}
