// Stand-in for the maker's BxAds service (ads, remote settings, analytics, rating, sharing): every ad "shows" and closes at
// once, calling the matching IBXListener callback on the next frame; a rewarded ad is always available and closes as
// watched; GetIntProperty gives the default unless a test set the setting or the environment variable GAME_REMOTE_SETTINGS
// gives it ("name=value" pairs, comma-separated, e.g. "enable_rate=1"); GetLanguageValue gives the id back; events,
// ratings, feedback and shares are logged; the application language is the one last set, else the device's (the host's,
// default "en"); the cross-promotion list is the one the environment variable GAME_CROSS_PROMOTION holds
// ("count#bannerPath#url#..."), none by default, handed to the CrossPromotionManager once one exists.
using System;
using System.Collections.Generic;
using UnityEngine;
using PluginStandIns;

namespace BxLib.BxAds {
	public class BxAds {
		/// <summary>Host hook: the device language (two-letter code).</summary>
		public static string HostLanguage = "en";
		/// <summary>Test hook: remote settings that GetIntProperty returns instead of its default (before GAME_REMOTE_SETTINGS).</summary>
		public static readonly Dictionary<string, int> HostIntProperties = new Dictionary<string, int>();

		static BxAds s_instance;
		readonly List<IBXListener> _listeners = new List<IBXListener>();
		bool _rated;
		bool _crossPromotionHanded;
		string _language;

		public bool Debugging;

		public static BxAds GetInstance()
		{
			if (s_instance == null)
				s_instance = new BxAds();
			s_instance.HandCrossPromotion();
			return s_instance;
		}

		/// <summary>Test hook: forgets listeners, rating and settings, as on a fresh install.</summary>
		public static void HostReset() { s_instance = null; HostIntProperties.Clear(); HostLanguage = "en"; }

		public void AddListener(IBXListener listener) { if (!_listeners.Contains(listener)) _listeners.Add(listener); }
		public void RemoveListener(IBXListener listener) { _listeners.Remove(listener); }

		void ShowAd(string kind, Action<IBXListener> closed)
		{
			Debug.Log("BxAds: " + kind + " ad shown and closed");
			NextFrame.Run(() => {
				// A listener removed meanwhile, or destroyed with its scene, hears nothing.
				foreach (IBXListener l in _listeners.ToArray())
					if (_listeners.Contains(l) && (!(l is UnityEngine.Object o) || o != null))
						closed(l);
			});
		}

		public void OnLoaded() { ShowAd("load", l => l.onAdLoadClosed()); }
		public void OnWin() { ShowAd("win", l => l.onAdWinClosed()); }
		public void OnLose() { ShowAd("lose", l => l.onAdLoseClosed()); }
		public void OnExitGame() { ShowAd("exit", l => l.onAdExitClosed()); }
		public void ShowRewardedAd() { ShowAd("rewarded", l => l.onAdRewardedClosed()); }
		public bool IsRewardedAdAvailableToShow() { return true; }
		public void EnterGame() { Debug.Log("BxAds: enter game"); }
		public void ExitGame() { Debug.Log("BxAds: exit game"); }

		// The list goes to the game's cross-promotion manager once, as soon as one exists. The manager is game code, which
		// this project can't reference, so it is reached by name.
		static readonly Type s_managerType = Type.GetType("BxLib.BxAds.CrossPromotion.CrossPromotionManager, Game");

		void HandCrossPromotion()
		{
			if (_crossPromotionHanded || s_managerType == null)
				return;
			UnityEngine.Object manager = s_managerType.GetMethod("GetInstance").Invoke(null, null) as UnityEngine.Object;
			if (manager == null)
				return;
			_crossPromotionHanded = true;
			string list = Environment.GetEnvironmentVariable("GAME_CROSS_PROMOTION");
			if (!string.IsNullOrEmpty(list))
				manager.GetType().GetMethod("SetAds").Invoke(manager, new object[] { list });
		}

		public int GetIntProperty(string name, int defaultValue)
		{
			int value;
			if (HostIntProperties.TryGetValue(name, out value))
				return value;
			foreach (string pair in (Environment.GetEnvironmentVariable("GAME_REMOTE_SETTINGS") ?? "").Split(','))
			{
				string[] setting = pair.Split('=');
				if (setting.Length == 2 && setting[0].Trim() == name && int.TryParse(setting[1].Trim(), out value))
					return value;
			}
			return defaultValue;
		}

		public string GetLanguageValue(string id) { return id; }
		public string GetApplicationLanguage() { return _language ?? HostLanguage; }
		public void SetApplicationLanguage(string language) { _language = language; Debug.Log("BxAds: application language " + language); }

		public void SaveEvent(string screen, string category, string action, string label)
		{
			Debug.Log("BxAds: event " + screen + "/" + category + "/" + action + "/" + label);
		}
		public void SaveEvent(string screen, string category, string action, string label, int value)
		{
			Debug.Log("BxAds: event " + screen + "/" + category + "/" + action + "/" + label + " = " + value);
		}

		public void OnRate(string url) { _rated = true; Debug.Log("BxAds: rate " + url); }
		public bool HasRated() { return _rated; }
		public int IsRateAvailable() { return _rated ? 0 : 1; }
		public void SendUserFeedback(string text, int stars) { Debug.Log("BxAds: feedback " + stars + " stars: " + text); }
		public void OnShare(string text) { Debug.Log("BxAds: share " + text); }
		public void ShowGooglePlus() { Debug.Log("BxAds: Google+ button shown"); }
		public void HideGooglePlus() { Debug.Log("BxAds: Google+ button hidden"); }
		public void SetBannerPosition(int position) { Debug.Log("BxAds: banner position " + position); }
		public void OnPurchaseCompleted() { Debug.Log("BxAds: purchase completed, ads removed"); }
	}
}
