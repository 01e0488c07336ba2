// Stand-in for UnityEngine's Material: holds its named colours, floats and textures (a colour never set reads white); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

		/// <summary>The renderer this copy was made for by Renderer.material.</summary>
		internal Renderer owner;

		public Material()
		{
		}

		internal Material(Material source)
		{
			name = source.name;
			_colors = new Dictionary<string, Color>(source._colors);
			_floats = new Dictionary<string, float>(source._floats);
			_textures = new Dictionary<string, Texture>(source._textures);
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => _textures.TryGetValue("_MainTex", out Texture t) ? t : null; set => SetTexture("_MainTex", value); }

		public Color GetColor(string name) => _colors.TryGetValue(name, out Color c) ? c : Color.white;
		public void SetColor(string name, Color value) => _colors[name] = value;
		public void SetFloat(string name, float value) => _floats[name] = value;
		public void SetTexture(string name, Texture value) => _textures[name] = value;
	}
}
