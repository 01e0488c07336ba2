/*
 * Localizes a TextMesh on Awake and on every later ChangeLanguage call. It picks font and material
 * by the application language, scales the object by the configured language, and fills the text
 * from key _id.
 */
using UnityEngine;
using BxLib.BxAds;

public class LanguageText : MonoBehaviour {

	[SerializeField] string _id;
	string _lang;
	TextMesh _text;
	[SerializeField] int _charDivision;
	[SerializeField] bool _isToUpper=false;

	[SerializeField] float _rusianTextSizeFactor=1f;
	[SerializeField] float _germanTextSizeFactor=1f;
	[SerializeField] float _italianTextSizeFactor=1f;

	/// <summary>
	/// Vector3.zero means not yet captured. The first call stores the scale so later calls scale
	/// from it; a factor of 0.8 applied twice stays 0.8, not 0.64.
	/// </summary>
	Vector3 _originalSize=Vector3.zero;

	void Awake(){
		ChangeLanguage ();
	}

	void Update () {
	}

	public void ChangeLanguage(){
		if (_originalSize == Vector3.zero) {
			_originalSize = transform.localScale;
		}
		_text = GetComponent<TextMesh> ();
		_lang = BxAds.GetInstance().GetApplicationLanguage();
		// The color is read before the material swap and written onto the new material at the end,
		// so the text keeps its tint.
		Color c = _text.color;
		// The font is chosen by the language BxAds was given ("Ru" from Configuration), and the scale
		// below by the configured language; the switch always replaces the scale set here.
		if (_lang.ToLower() == "ru") {
			_text.font = PrefabsList.Instance.RussianFont;
			_text.GetComponent<Renderer>().material = PrefabsList.Instance.RussianFont.material;
			transform.localScale=_originalSize*_rusianTextSizeFactor;
		} else {
			_text.font = PrefabsList.Instance.NormalFont;
			_text.GetComponent<Renderer>().material = PrefabsList.Instance.NormalFont.material;
		}
		switch(Configuration.Instance.getLanguague()){
		case eLanguague.Ru: transform.localScale=_originalSize*_rusianTextSizeFactor; break;
		case eLanguague.It: transform.localScale=_originalSize*_italianTextSizeFactor; break;		
		case eLanguague.De: transform.localScale=_originalSize*_germanTextSizeFactor; break;
		default :transform.localScale=_originalSize; break;
		}
		// With an empty _id the existing text is kept and only font, scale and color change.
		if (_id != string.Empty) {
			_text.text = Configuration.Instance.GetLanguageValue(_id,_charDivision);
			if (_isToUpper) {
				_text.text = _text.text.ToUpper();
			}
		}

		_text.GetComponent<Renderer>().material.color = c;
	}
}
