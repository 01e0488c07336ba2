/*
 * Shows two currency balances that count toward the stored values each frame instead of jumping.
 */
using UnityEngine;

public class ShowCoins : MonoBehaviour {

	[SerializeField] private TextMesh _coins1;
	[SerializeField] private TextMesh _coins2;

	float coins1;
	float coins2;

	float auxcoins1;
	float auxcoins2;

	// Use this for initialization
	void Start () {
		coins1=MyStore.Instance.FindCurrency(eCurrency.coin1).stock;
		coins2=MyStore.Instance.FindCurrency(eCurrency.coin2).stock;

		auxcoins1=coins1;
		auxcoins2=coins2;
		// Start shows the exact stock, so the display does not count up from 0 on the first frame.
		_coins1.text=Configuration.Instance.NumberToString(auxcoins1,0);
		_coins2.text=Configuration.Instance.NumberToString(auxcoins2,0);

	}
	
	// Update is called once per frame
	void Update () {

		UpdateCoins();
	}

	public void UpdateCoins(){

		coins1=MyStore.Instance.FindCurrency(eCurrency.coin1).stock;
		coins2=MyStore.Instance.FindCurrency(eCurrency.coin2).stock;

		// Covers deltaTime*10 of the remaining gap each frame. At 60 fps, a gap of 1000 shrinks by
		// about 167. Lerp clamps t at 1, so a frame longer than 0.1 s lands exactly on the value.
		auxcoins1=Mathf.Lerp(auxcoins1,coins1,Time.deltaTime*10);
		auxcoins2=Mathf.Lerp(auxcoins2,coins2,Time.deltaTime*10);

		//correccion para evitar que se queden los valores estancado
		if (coins1 > auxcoins1) {
			// Lerp only approaches the target, so within 3 the display snaps to the exact stock.
			if(coins1 - auxcoins1 <= 3){
				auxcoins1 = coins1;
			}
		}else{
			if(auxcoins1 - coins1 <= 3){
				auxcoins1 = coins1;
			}
		}
		if (coins2 > auxcoins2) {
			if(coins2 - auxcoins2 <= 3){
				auxcoins2 = coins2;
			}
		}else{
			if(auxcoins2 - coins2 <= 3){
				auxcoins2 = coins2;
			}
		}

		_coins1.text=Configuration.Instance.NumberToString(auxcoins1,0);
		_coins2.text=Configuration.Instance.NumberToString(auxcoins2,0);

	}
}
