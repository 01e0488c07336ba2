using UnityEngine;

public class AnimationTextColor : MonoBehaviour {

	[SerializeField] private Color TextColor;
	private TextMesh _text;

	// Use this for initialization
	void Start () {
		_text = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		// The colour is reapplied every frame, which overrides any other change to the text
		// colour.
		_text.color = TextColor;
	}
}
