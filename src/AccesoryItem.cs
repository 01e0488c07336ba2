/*
 * Shows one accessory entry. setValues stores its index and price, shows the price or hides it
 * once bought, and loads the sprite by name from PrefabsList and tints it. The other methods
 * toggle the selected label, the selection highlight and the gift frame, and scale the icon.
 */
using UnityEngine;
using DebugWrapper;

public class AccesoryItem : MonoBehaviour {
	[SerializeField] private ButtonPrice _price;
	[SerializeField] private GameObject _selected;
	[SerializeField] private GameObject _selectionImage;
	[SerializeField] private SpriteRenderer _itemImage;
	private int _index;
	private StorePrice _storePrice;

	public int Index{
		get{return _index;}
	}

	public StorePrice StorePrice{
		get{return _storePrice;}
		set{_storePrice = value;}
	}

	public void setValues(int pIndex, StorePrice pPrice, bool pBuyed, string pImageName, Color pColor){
		_index = pIndex;
		_storePrice = pPrice;
		if(!pBuyed){
			_price.SetPrice(pPrice.Price, pPrice.Currency);
		}else{
			_price.SetInactive();
		}
		_itemImage.sprite = PrefabsList.Instance.GetAccesoryImage(pImageName);
		_itemImage.color = pColor;
		// When PrefabsList returns no sprite for the name, the name is only logged and the entry
		// shows no image.
		if(_itemImage.sprite ==null){
			Debug2.Log("pImageName  "+pImageName);
		}
	}

	public void setGifted(bool gifted){
		transform.Find("Marco").gameObject.SetActive(gifted);
	}

	public void setBiggerIconGifted(float bigger){
		// The new scale multiplies the current one, so repeated calls compound: two calls with 1.5
		// give 2.25 times the size.
		transform.Find("ItemIMG").transform.localScale = transform.Find("ItemIMG").transform.localScale*bigger;
	}

	public void SetSelectedText(bool pSelected, bool pBuyed){
		_selected.SetActive(pSelected);
		_price.gameObject.SetActive(!pBuyed);
	}
	/// <summary>
	/// Unlike the two-argument overload, this also sets the label text and leaves the price
	/// object's active state alone, calling SetInactive on it only when bought.
	/// </summary>
	public void SetSelectedText(bool pSelected, bool pBuyed, string pText){
		_selected.SetActive(pSelected);
		_selected.GetComponent<TextMesh>().text = pText;
		if(pBuyed){
			_price.SetInactive();
		}
	}
	public void SetSelectionImage(bool pSelection){
		_selectionImage.SetActive(pSelection);
	}

	public SpriteRenderer getSprite(){
		return _itemImage;
	}
}
