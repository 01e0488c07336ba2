using System;
using System.Collections;
using UnityEngine;

namespace BxLib.BxAds.CrossPromotion {
	/// <summary>
	/// One cross-promotion ad: the address of its banner image and the address it promotes. The
	/// ad is available once its banner has been downloaded.
	/// </summary>
	public class CrossPromotionAd {
		private string _path;
		private string _url;
		private Sprite _sprite;

		public CrossPromotionAd(string path, string url)
		{
			_path = path;
			_url = url;
		}

		public Sprite sprite {
			get { return _sprite; }
		}

		public bool IsAvailable()
		{
			return _sprite != null;
		}

		/// <summary>
		/// Downloads the banner into the sprite, then calls back whether or not it worked; a failed
		/// download leaves the ad unavailable.
		/// </summary>
		public IEnumerator DownloadImage(Action callback)
		{
			WWW www = new WWW(_path);
			while(!www.isDone) {
				yield return null;
			}
			if(string.IsNullOrEmpty(www.error)) {
				Texture2D texture = www.texture;
				_sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			} else {
				Debug.Log("BxAds - Error downloading cross promotion banner: " + www.error);
			}
			if(callback != null) {
				callback();
			}
		}
	}
}
