/*
 * Keeps one scene-wide list of cross-promotion ads parsed from a '#'-separated string, downloads
 * their images one at a time, and hands the ads out in order to one waiting requester at a time.
 * SetAds fills the list, and the first public GetNextAd call starts the download chain. Each
 * finished download advances that chain and retries delivery to a waiting callback. _downloadIndex
 * and _currentIndex walk the same list: the first tracks downloads and the second tracks delivery.
 * RestartAdSequence rewinds only the delivery position.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BxLib.BxAds.CrossPromotion {
	public class CrossPromotionManager : MonoBehaviour {
		private static CrossPromotionManager s_instance;

		private bool isInitialized;
		public bool IsInitialized {
			get { return isInitialized; }
			set { isInitialized = value; }
		}

		private List<CrossPromotionAd> _adsList;

		public List<CrossPromotionAd> AdsList {
			get {
				return _adsList;
			}
		}

		private int _downloadIndex;

		private bool _imagesDownloadStarted;

		/// <summary>
		/// _downloadIndex counts the finished downloads of available ads.
		/// </summary>
		public int AdsDownloaded {
			get {
				return _downloadIndex;
			}
		}

		private int _currentIndex;

		public bool isInBubbleMode = false;
		
		public static CrossPromotionManager GetInstance()
		{
			return s_instance;
		}

		/// <summary>
		/// The first instance becomes the shared one, and any later copy destroys its own
		/// GameObject.
		/// </summary>
		void Awake()
		{
			if(s_instance == null) {
				s_instance = this;
				Initialize();
			} else {
				Destroy(gameObject);
			}
		}

		private void Initialize()
		{
			isInitialized = false;
			_adsList = new List<CrossPromotionAd>();
			isInBubbleMode = false;
		}

		/// <summary>
		/// Expects a count followed by path/url pairs; for example "2#p1#u1#p2#u2" yields two ads.
		/// A bad count or too few fields throws and is only logged, so ads added before the failure
		/// stay in the list and isInitialized is not set.
		/// </summary>
		public void SetAds(string crossPromotionString)
		{
			try {
				string[] crossPromotionStringArray = crossPromotionString.Split(new char[] {'#'});
				int strIndex = 0;
				int loadedAds = int.Parse(crossPromotionStringArray[strIndex]);
				strIndex++;

				for(int i = 0; i < loadedAds; i++) {
					string bannerPath = crossPromotionStringArray[strIndex];
					strIndex++;
					string bannerUrl = crossPromotionStringArray[strIndex];
					strIndex++;

					CrossPromotionAd crossPromotionAd = new CrossPromotionAd(bannerPath, bannerUrl);
					
					_adsList.Add(crossPromotionAd);

					if (BxAds.GetInstance ().Debugging) {
						Debug.Log("BxAds - Ad correclty added to crossPromotion ads list");
					}
				}

				isInitialized = true;

			} catch(Exception e) {
				Debug.Log("BxAds - Error parsing cross promotion ads: " + e.ToString());
			}	
		}

		private void DownloadNextAdImage ()
		{
			if (_downloadIndex < _adsList.Count) {
				StartCoroutine(_adsList[_downloadIndex].DownloadImage(ImageDownloadedCallback));
			}
		}

		/// <summary>
		/// An ad that is not available after its download is removed, so the same index now points
		/// at the next ad and is not advanced. Delivery is then retried and the next download
		/// starts.
		/// </summary>
		public void ImageDownloadedCallback()
		{
			if (!_adsList [_downloadIndex].IsAvailable ()) {
				_adsList.RemoveAt (_downloadIndex);
			} else {
				_downloadIndex++;
			}
			GetNextAd();
			DownloadNextAdImage ();
		}

		public delegate void GetNextAdDelegate (CrossPromotionAd crossPromotionAd);
		private GetNextAdDelegate _getNextAdCallback;

		public void GetNextAd (GetNextAdDelegate callback)
		{
			if (!_imagesDownloadStarted) {
				_imagesDownloadStarted = true;
				DownloadNextAdImage ();
			}
			_getNextAdCallback = callback;
			GetNextAd();
		}
		
		/// <summary>
		/// Delivers at most one ad per stored callback and then clears the callback. If the ad at
		/// _currentIndex is not ready yet, the callback stays stored and is retried after the next
		/// download.
		/// </summary>
		private void GetNextAd()
		{
			if(_getNextAdCallback != null && _currentIndex < _adsList.Count && _adsList[_currentIndex].IsAvailable()) {
				int aux = _currentIndex;
				_currentIndex++;
				_getNextAdCallback(_adsList[aux]);
				_getNextAdCallback = null;
			} 
		}

		public void RestartAdSequence()
		{
			_currentIndex = 0;
		}

		public void ExitBubbleMode()
		{
			foreach(CrossPromotionController cpc in FindObjectsOfType<CrossPromotionController>()) {
				cpc.OnBackgroundTouch();
				cpc.OnBackgroundRelease();
			}
		}
	}
}
