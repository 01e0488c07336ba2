/*
 * Shows a price label with the icon of one of two currencies, or hides the label and both icons.
 */
using UnityEngine;

public class ButtonPrice : MonoBehaviour 
{
	[SerializeField] private TextMesh _text;

	[SerializeField] private GameObject _coin1;
	[SerializeField] private GameObject _coin2;

	// Set Price and active
	public void SetPrice(int quantity, eCurrency coin)
	{
		_text.gameObject.SetActive (true);
		// Only the icon matching coin is shown.
		_text.text = Configuration.Instance.NumberToString (quantity, 0);
		_coin1.SetActive (coin == eCurrency.coin1);
		_coin2.SetActive (coin == eCurrency.coin2);
	}

	// Set Inactive
	public void SetInactive()
	{
        _text.gameObject.SetActive(false);
        _coin1.SetActive(false);
        _coin2.SetActive(false);
	}

}
