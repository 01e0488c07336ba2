// The Player's builders, part: the city's cross-promotion billboards (SceneInGame).
using BxLib.BxAds.CrossPromotion;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>CartelerasManager (its material and default image are placeholders) and billboards beside the road, each a cross-promotion ad that takes touches.</summary>
		static void Billboards()
		{
			var manager = new GameObject("Carteleras");
			manager.AddComponent<CartelerasManager>();
			foreach (var (name, at) in new[] { ("Cartelera0", new Vector3(-12, 4, 150)), ("Cartelera1", new Vector3(12, 4, 250)) })
			{
				var board = Under(manager, name, at);
				board.AddComponent<BoxCollider>().size = new Vector3(6, 3, 0.2f);
				board.AddComponent<CarteleraController>();
				board.AddComponent<CrossPromotionController>();
				board.AddComponent<BillboardTouch>();
			}
		}
	}

	/// <summary>The billboard prefab's event trigger: a touch that begins on its collider (seen through the main camera) sends OnBackgroundTouch, its end OnBackgroundRelease.</summary>
	public class BillboardTouch : MonoBehaviour
	{
		void Update()
		{
			foreach (Touch t in Input.touches)
				if ((t.phase == TouchPhase.Began || t.phase == TouchPhase.Ended) && Camera.main != null
					&& GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(t.position), out RaycastHit hit, 1000f))
					SendMessage(t.phase == TouchPhase.Began ? "OnBackgroundTouch" : "OnBackgroundRelease");
		}
	}
}
