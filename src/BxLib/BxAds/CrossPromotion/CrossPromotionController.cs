using UnityEngine;

namespace BxLib.BxAds.CrossPromotion {
	/// <summary>
	/// Screen of a cross-promotion ad shown in bubble mode: a touch on its background, once
	/// released, closes it and leaves bubble mode.
	/// </summary>
	public class CrossPromotionController : MonoBehaviour {
		private bool _backgroundTouched;

		public void OnBackgroundTouch()
		{
			_backgroundTouched = true;
		}

		public void OnBackgroundRelease()
		{
			if(_backgroundTouched) {
				_backgroundTouched = false;
				CrossPromotionManager.GetInstance().isInBubbleMode = false;
				gameObject.SetActive(false);
			}
		}
	}
}
