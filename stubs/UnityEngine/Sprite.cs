// Stand-in for the Unity engine's Sprite (UnityEngine): a rectangle of a texture.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect;

		Sprite(Texture2D texture, Rect rect)
		{
			m_Texture = texture;
			m_Rect = rect;
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite(texture, rect);
		}

		internal static Sprite FromTexture(string name, Texture2D texture)
		{
			Sprite s = new Sprite(texture, new Rect(0f, 0f, texture.width, texture.height));
			s.m_Name = name;
			return s;
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }

		// Texture coordinates of the four corners: top-left, bottom-right, bottom-left, top-right.
		public Vector2[] uv
		{
			get
			{
				float w = m_Texture.width, h = m_Texture.height;
				float x0 = m_Rect.xMin / w, x1 = m_Rect.xMax / w, y0 = m_Rect.yMin / h, y1 = m_Rect.yMax / h;
				return new Vector2[] { new Vector2(x0, y1), new Vector2(x1, y0), new Vector2(x0, y0), new Vector2(x1, y1) };
			}
		}
	}
}
