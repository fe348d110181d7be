// Stands in for the Unity engine: Texture, Texture2D, RenderTexture, FilterMode, TextureWrapMode,
// Shader and Material. Nothing is drawn: textures hold their size and settings; a material holds
// its shader and colour.
namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		protected int m_Width, m_Height;

		protected Texture() { }

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		// Nothing is drawn, so there is no image to encode: null, as the caller has when it has no
		// screenshot.
		public byte[] EncodeToPNG()
		{
			return null;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}

		public bool autoGenerateMips { get; set; } = true;
		public bool useMipMap { get; set; }

		// Nothing is drawn, so there is no hardware texture to release.
		public void Release() { }
	}

	public sealed class Shader : Object
	{
		static readonly System.Collections.Generic.Dictionary<string, Shader> shaders = new System.Collections.Generic.Dictionary<string, Shader>();

		Shader(string name) { this.name = name; }

		// Every shader name is known here; one name always gives the same shader.
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader(name);
				shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		// A copy of the source's shader and colour, under its name.
		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			name = source.name;
		}

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
