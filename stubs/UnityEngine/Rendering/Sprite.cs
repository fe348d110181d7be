// Stands in for the Unity engine: Sprite, Renderer, SpriteRenderer and MeshRenderer. Nothing is
// drawn: a sprite is a rect of a texture with a pivot, and a renderer keeps its sprite, colour,
// flip, sorting order and material.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Sprite() { }

		public Texture2D texture { get; private set; }
		// In pixels of the texture.
		public Rect rect { get; private set; }
		// In pixels from the rect's lower-left corner.
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		// In the sprite's local space, in world units: the rect placed around the pivot.
		public Bounds bounds
		{
			get
			{
				Vector2 size = rect.size / pixelsPerUnit;
				Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
				return new Bounds(center, size);
			}
		}

		// pivot is given from 0 to 1 across the rect.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.pixelsPerUnit = pixelsPerUnit;
			return sprite;
		}
	}

	public class Renderer : Component
	{
		Material m_SharedMaterial;
		bool m_MaterialIsInstance;
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; m_MaterialIsInstance = false; }
		}

		// The renderer's own material: on first read, a copy of the shared material is made for this
		// renderer alone (changing it changes no other renderer); a material set here is used as is.
		public Material material
		{
			get
			{
				if (!m_MaterialIsInstance && m_SharedMaterial != null)
				{
					m_SharedMaterial = new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" };
					m_MaterialIsInstance = true;
				}
				return m_SharedMaterial;
			}
			set { m_SharedMaterial = value; m_MaterialIsInstance = true; }
		}

		// In world space.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		static Material s_DefaultMaterial;

		public SpriteRenderer()
		{
			if (s_DefaultMaterial == null)
				s_DefaultMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
			sharedMaterial = s_DefaultMaterial;
		}

		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }

		// The sprite's bounds moved to the object's position and scaled by its scale.
		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				Bounds local = sprite.bounds;
				Vector3 scale = transform.lossyScale;
				Vector3 center = transform.position + Vector3.Scale(local.center, scale);
				Vector3 size = Vector3.Scale(local.size, scale);
				return new Bounds(center, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}
}
