// The Player's builders, part: the city's cross-promotion billboards (SceneInGame).
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>CartelerasManager (its material and default image are placeholders) and billboards beside the road, whose renderers share the manager's material, as in the scene.</summary>
		static void Billboards()
		{
			var manager = new GameObject("Carteleras");
			var banner = (Material)Inspector.Get(manager.AddComponent<CartelerasManager>(), "_material");
			foreach (var (name, at) in new[] { ("Cartelera0", new Vector3(-12, 4, 150)), ("Cartelera1", new Vector3(12, 4, 250)) })
			{
				var board = Under(manager, name, at);
				board.AddComponent<BoxCollider>().size = new Vector3(6, 3, 0.2f);
				board.AddComponent<CarteleraController>();
				board.AddComponent<MeshRenderer>().sharedMaterial = banner;
			}
		}
	}
}
