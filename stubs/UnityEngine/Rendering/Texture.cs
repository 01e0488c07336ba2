// Stand-in for UnityEngine's Texture and Texture2D: hold a size (8 x 8, or a downloaded PNG's own size); nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
			width = height = 8;
		}

		/// <summary>A PNG gives its size from its header; other data keeps the current size.</summary>
		internal void LoadImage(byte[] data)
		{
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
		}
	}
}
