// Stand-in for UnityEngine's LayerMask (engine core): a layer bit mask and the fixed layer name table.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the layers the game names.
		static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Car" };

		public int value;

		public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(Names, name);

		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}
}
