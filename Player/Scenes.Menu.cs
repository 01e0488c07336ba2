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
			new GameObject("GuiSocial").AddComponent<GuiSocial>();
			new GameObject("GUIMultiplayer").AddComponent<GUIMultiplayer>();
		}
		/// <summary>The city's secret gifts, one per zone, at places of their own (their saved state is keyed by place): a trigger
		/// box and the icon prefab of each gift type.</summary>
		static GameObject Gifts(GameObject manager)
		{
			GameObject[] icons = { Engine.Prefab("BillsIcon"), Engine.Prefab("IngotIcon"), Engine.Prefab("MysteryIcon") };
			foreach (eZone z in Enum.GetValues(typeof(eZone)))
			{
				GameObject gift = Trigger(Under(manager, "SecretGift" + z, new Vector3(1.3f, 1, 400 + 40 * (int)z)), new Vector3(4, 4, 4));
				Engine.AddComponent<SecretGift>(gift, g => g.Set("zone", z).Set("_billsIcon", icons[0]).Set("_ingotIcon", icons[1]).Set("_mysteryIcon", icons[2]));
			}
			return manager;
		}

		/// <summary>Adds a screen's script with some inspector links set; its other links get placeholders.</summary>
		static T Script<T>(GameObject gui, params (string field, object value)[] links) where T : Component =>
			Engine.AddComponent<T>(gui, c => { foreach (var (f, v) in links) c.Set(f, v); });

		/// <summary>GuiCarSelection: the stat bars, the buy button's pulse, and the clip that opens the garage.</summary>
		static void Showroom(GameObject gui)
		{
			Under(gui, "StatsBars").AddComponent<GuiCarStatsBars>();
			GameObject buy = Button(gui, "_btnBuyCar", new Vector3(0, -3, 0));
			Engine.AddComponent<ButtonEffect>(buy, b => b.Set("_pos", buy));
			gui.AddComponent<Animator>().HostEvent("GoGarage", 0.5f, "goGarage").HostEvent("GuiExit", 0.5f, "goMissions");
			Script<GuiCarSelection>(gui, ("_btnBuyCar", buy));
		}

		/// <summary>GuiGarage: a category button per part, the item strip with its item prefab, the stat bars, logos, the exit clip;
		/// the showroom's anchor and camera are found at start, so their links stay on an inactive stand-by.</summary>
		static void Garage(GameObject gui)
		{
			Logos(gui);
			Under(gui, "StatsBars").AddComponent<GuiCarStatsBars>();
			gui.AddComponent<Animator>().HostEvent("Exit", 0.5f, "goMenu");
			var links = new List<(string, object)>();
			string[] categories = { "_btnSpoilers", "_btnPaints", "_btnWheels", "_btnExhausts", "_btnTruckAccesories", "_btnUpgrades" };
			for (int i = 0; i < categories.Length; i++)
			{
				GameObject b = Button(gui, categories[i], new Vector3(-6, 3 - i, 0));
				b.AddComponent<AccesoryButton>();
				links.Add((categories[i], b));
			}
			GameObject strip = Under(gui, "_accesoryItemsContainer", new Vector3(0, -3, 0));
			links.Add(("_accesoryItemsContainer", strip.AddComponent<Drag>().Set("_HorizontalSlider", true)
				.Set("UpLeftPoint", Under(strip, "UpLeftPoint", new Vector3(-6, 1, 0))).Set("DownRightPoint", Under(strip, "DownRightPoint", new Vector3(6, -1, 0)))));
			GameObject item = Button(strip, "Item", Vector3.zero);
			Under(item, "Marco");
			var image = Under(item, "ItemIMG").AddComponent<SpriteRenderer>();
			GameObject selected = Under(item, "_selected", new Vector3(0, 0.6f, 0));
			selected.AddComponent<TextMesh>();
			ButtonPrice price = Under(item, "Price", new Vector3(0, -0.6f, 0)).AddComponent<ButtonPrice>();
			links.Add(("_accesoryItemPrefab", Engine.AddComponent<AccesoryItem>(item, a => a.Set("_itemImage", image).Set("_selected", selected).Set("_price", price))));
			GameObject buy = Button(gui, "_btnBuy", new Vector3(5, -3, 0));
			links.Add(("_btnBuy", buy));
			links.Add(("_textBuyCoins", Under(buy, "Price").AddComponent<ButtonPrice>()));
			GameObject standBy = Under(gui, "StandBy");
			standBy.SetActive(false);
			links.Add(("_guiCarPosition", standBy.AddComponent<GuiCarPosition>()));
			links.Add(("_camOrbit", standBy.AddComponent<DragMouseOrbit>()));
			Script<GuiGarage>(gui, links.ToArray());
		}

		/// <summary>GuiStoreIAP: the coin and ingot tabs (each a scroll of six packs with a price label per pack), its coin counters,
		/// and the reward buttons and popups, hidden until the screen shows them.</summary>
		static void CoinStore(GameObject gui)
		{
			var links = new List<(string, object)> { ("_PackBillTextList", new List<IdentificatorTextStore>()) };
			string[] nth = { "One", "Two", "Three", "Four", "Five", "Six" };
			foreach (var (tab, scroll, pack, sku, y) in new[] { ("_btnPlata", "_scroll_plata", "_btnPackBills", "PackCoins", 2), ("_btnOro", "_scroll_oro", "_btnPackIngot", "PackIngots", 1) })
			{
				GameObject t = Button(gui, tab, new Vector3(-6, y, 0));
				GameObject on = Under(t, "IconOn"), off = Under(t, "IconOff");
				on.AddComponent<SpriteRenderer>();
				off.AddComponent<SpriteRenderer>();
				Engine.AddComponent<ButtonEffectStore>(t, e => e.Set("icono_activo", on).Set("icono_inactivo", off));
				GameObject s = Under(gui, scroll);
				s.SetActive(false);
				for (int i = 0; i < 6; i++)
				{
					GameObject b = Button(s, pack + nth[i], new Vector3(-3 + 1.5f * i, 0, 0));
					var label = Under(b, "Price", new Vector3(0, -0.6f, 0));
					label.AddComponent<TextMesh>().text = "-";
					((List<IdentificatorTextStore>)links[0].Item2).Add(label.AddComponent<IdentificatorTextStore>().Set("ID", sku + (i + 1)));
					links.Add((pack + nth[i], b));
				}
				links.Add((tab, t));
				links.Add((scroll, s));
			}
			string[] hidden = { "RewardedOro", "RewardedPlata", "VideoOkPlata", "VideoOkOro" };
			for (int i = 0; i < hidden.Length; i++)
			{
				GameObject h = Button(gui, hidden[i], new Vector3(6, i - 2, 0));
				h.SetActive(false);
				links.Add((hidden[i], h));
			}
			Under(gui, "Coins").AddComponent<ShowCoins>();
			Script<GuiStoreIAP>(gui, links.ToArray());
		}

		/// <summary>SceneInGame's pickups (the gifts live under Main).</summary>
		static void CitySecrets()
		{
			foreach (var (name, kind, car, skin, z) in new[] { ("SecretCoins", "_coins", eCar.carGolf, 0, 110), ("SecretPaint", "_paint", eCar.carGolf, 2, 130), ("SecretCar", "_car", eCar.carSmart, 0, 150) })
			{
				var pickup = new GameObject(name);
				pickup.transform.position = new Vector3(1.3f, 1, z);
				Trigger(pickup, new Vector3(3, 3, 3));
				Engine.AddComponent<SecretObject>(pickup, o => o.Set(kind, true).Set("_carType", car).Set("_skinIndex", skin).Set("_SOId", z).Set("_coinsQuantity", 500));
			}
		}

		/// <summary>GuiSecretObject: the gift and part icons it fades in and out carry renderers.</summary>
		static void SecretObjectPopup(GameObject gui)
		{
			var links = new List<(string, object)>();
			foreach (string icon in new[] { "_ico_gift", "_ico_paint", "_ico_spoiler", "_ico_exhaust", "_ico_wheel", "regalo_paint", "regalo_spoiler", "regalo_exhaust", "regalo_wheel" })
				links.Add((icon, Sprite(Under(gui, icon))));
			GameObject buttons = Under(gui, "_buttons");
			links.Add(("_buttons", buttons));
			links.Add(("_btnAccept", Button(buttons, "_btnAccept", new Vector3(-1.5f, -2, 0))));
			links.Add(("_btnDuplicate", Button(buttons, "_btnDuplicate", new Vector3(1.5f, -2, 0))));
			Script<GuiSecretObject>(gui, links.ToArray());
		}

		/// <summary>CarLogos with a "Logos" child per car and a "Class" child per class; each logo's picture is its name, as a text.</summary>
		static void Logos(GameObject gui)
		{
			var logos = Under(gui, "CarLogos");
			var names = Under(logos, "Logos");
			foreach (eCar c in Enum.GetValues(typeof(eCar))) Under(names, c.ToString()).AddComponent<TextMesh>().text = c.ToString();
			var classes = Under(logos, "Class");
			foreach (eCarClass c in Enum.GetValues(typeof(eCarClass))) Under(classes, c.ToString()).AddComponent<TextMesh>().text = "class " + c;
			logos.AddComponent<CarLogos>();
		}
	}
}
