// Stand-in for the Unity engine's Texture2D (UnityEngine): PNG sizes read from the header, pixels kept as a Color array.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height)
		{
		}

		// Reads width and height from a PNG's IHDR chunk; pixel data is not decoded.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			pixels = null;
			return true;
		}

		Color[] Pixels
		{
			get
			{
				if (pixels == null || pixels.Length != m_Width * m_Height)
				{
					pixels = new Color[m_Width * m_Height];
					for (int i = 0; i < pixels.Length; i++)
						pixels[i] = Color.white;
				}
				return pixels;
			}
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] all = Pixels;
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					int sx = x + i, sy = y + j;
					if (sx >= 0 && sx < m_Width && sy >= 0 && sy < m_Height)
						result[j * blockWidth + i] = all[sy * m_Width + sx];
				}
			}
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			Color[] all = Pixels;
			System.Array.Copy(colors, all, System.Math.Min(colors.Length, all.Length));
		}

		public void Apply()
		{
		}

		// No screen to read from: the pixels stay as they are.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		// Nothing is encoded here; the bytes only mark a JPEG of this size.
		public byte[] EncodeToJPG(int quality)
		{
			return new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 };
		}
	}
}
