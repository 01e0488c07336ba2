/*
 * Holds one product's id on each of six app markets and answers whether any id is set or whether a
 * given id belongs to this product. The all array mirrors the six fields in a fixed order: Google
 * Play, iTunes, Amazon, Samsung, Yandex, Nokia. It is refreshed only by Set, AnyValidId and
 * Contains.
 */
using UnityEngine;

namespace BxLib.Store {
	[System.Serializable]
	public class IAPIdProvider {
		[SerializeField]
		private string m_googlePlay;

		[SerializeField]
		private string m_itunes;
		
		[SerializeField]
		private string m_amazon;
		
		[SerializeField]
		private string m_samsung;
		
		[SerializeField]
		private string m_yandex;
		
		[SerializeField]
		private string m_nokia;

		/// <summary>
		/// Not serialized and not refreshed by the single-id setters. It is null after the
		/// parameterless constructor and can hold old ids until Set, AnyValidId or Contains runs.
		/// </summary>
		private string[] m_all;

		public IAPIdProvider (string gplay, string itunes, string amazon, string samsung, string yandex, string nokia)
		{
			Set (gplay, itunes, amazon, samsung, yandex, nokia);
		}

		public IAPIdProvider ()
		{
		}

		public string googlePlay {
			get {
				return m_googlePlay;
			}
			set {
				m_googlePlay = value;
			}
		}

		public string itunes {
			get {
				return m_itunes;
			}
			set {
				m_itunes = value;
			}
		}

		public string amazon {
			get {
				return m_amazon;
			}
			set {
				m_amazon = value;
			}
		}

		public string samsung {
			get {
				return m_samsung;
			}
			set {
				m_samsung = value;
			}
		}

		public string yandex {
			get {
				return m_yandex;
			}
			set {
				m_yandex = value;
			}
		}
		
		public string nokia {
			get {
				return m_nokia;
			}
			set {
				m_nokia = value;
			}
		}

		public string[] all {
			get {
				return m_all;
			}
		}

		public void Set (string gplay, string itunes, string amazon, string samsung, string yandex, string nokia)
		{
			googlePlay = gplay;
			this.itunes = itunes;
			this.amazon = amazon;
			this.samsung = samsung;
			this.yandex = yandex;
			this.nokia = nokia;
			UpdateAll ();
		}

		/// <summary>
		/// Null and empty ids both count as unset.
		/// </summary>
		public bool AnyValidId ()
		{
			UpdateAll ();
			foreach (string curMarketId in all) {
				if (curMarketId != null && curMarketId.Length > 0) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Uses an exact, case-sensitive match, and a null iap never matches.
		/// </summary>
		public bool Contains (string iap)
		{
			UpdateAll();
			foreach(string curMarketId in all) {
				if(curMarketId != null && curMarketId.Equals(iap)) {
					return true;
				}
			}
			
			return false;
		}

		private void UpdateAll ()
		{
			if (m_all == null) {
				m_all = new string[6];
			}
			m_all [0] = googlePlay;
			m_all [1] = itunes;
			m_all [2] = amazon;
			m_all [3] = samsung;
			m_all [4] = yandex;
			m_all [5] = nokia;
		}
	}
}
