// The Player's builders, part: SceneMenu, the showroom.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		static void BuildMenu()
		{
			GuiCamera();
			var pos = new GameObject("GuiCarPosition");
			pos.transform.position = new Vector3(0, 0, 0);
			var showroom = Under(pos, "ShowroomCamera", new Vector3(0, 2, -6));
			showroom.AddComponent<Camera>();
			showroom.AddComponent<DragMouseOrbit>();
			pos.AddComponent<GuiCarPosition>();
			new GameObject("FadeScreen").AddComponent<FadeScreen>();
			new GameObject("ShowCoins").AddComponent<ShowCoins>();
			Gifts(new GameObject("SecretsGiftsManager")).AddComponent<SecretsGiftsManager>();
			new GameObject("GuiSocial").AddComponent<GuiSocial>();
		}
		/// <summary>The city's secret gifts, one per zone, at places of their own.</summary>
		static GameObject Gifts(GameObject manager)
		{
			foreach (eZone z in Enum.GetValues(typeof(eZone)))
				Under(manager, "SecretGift" + z, new Vector3(100 + 20 * (int)z, 0, 100)).AddComponent<SecretGift>().Set("zone", z);
			return manager;
		}

		/// <summary>CarLogos with a "Logos" child per car and a "Class" child per class.</summary>
		static void Logos(GameObject gui)
		{
			var logos = Under(gui, "CarLogos");
			var names = Under(logos, "Logos");
			foreach (eCar c in Enum.GetValues(typeof(eCar))) Under(names, c.ToString());
			var classes = Under(logos, "Class");
			foreach (eCarClass c in Enum.GetValues(typeof(eCarClass))) Under(classes, c.ToString());
			logos.AddComponent<CarLogos>();
		}
	}
}
