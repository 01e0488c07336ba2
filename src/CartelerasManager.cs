/*
 * Rotates advertisement textures on a shared billboard material every ten seconds. Start shows a
 * default image and asks the cross-promotion manager for an ad. Once that callback fires, each
 * tick shows the next ad in the manager's list and wraps around at the end.
 */
using BxLib.BxAds.CrossPromotion;
using UnityEngine;

/// <summary>
/// Cartelera Manager. 
/// </summary>
public class CartelerasManager : MonoBehaviour
{
    [SerializeField]
    private Material _material;
    [SerializeField]
    private Texture _defaultImage;
    private int _index;

    private bool _initiated;

    /// <summary>
    /// Asigna la imagen por defecto e inicia la rotacion de anuncios.
    /// </summary>
    void Start()
    {
        _material.SetTexture("_MainTex", _defaultImage);
        CrossPromotionManager.GetInstance().GetNextAd(onNextAdReady);
        SetNextAd();
    }

    private void Update()
    {

    }

    private void SetNextAd() {
		// The next tick is scheduled first, so the cycle keeps running while no ads are ready yet.
		Invoke ("SetNextAd", 10.0f);
		if (_initiated && CrossPromotionManager.GetInstance().AdsList.Count > 0) {
			_material.SetTexture("_MainTex", CrossPromotionManager.GetInstance().AdsList[_index].sprite.texture);
			_index++;
			// Example: with 3 ads, the index shows 0, 1, 2 and then returns to 0.
			if (_index == CrossPromotionManager.GetInstance().AdsList.Count)
				_index = 0;
		}
	}

	private void onNextAdReady(CrossPromotionAd theAd) {
		_initiated = true;
	}
}
