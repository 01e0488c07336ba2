using UnityEngine;

public class GuiResourcesLoader : MonoBehaviour {


	[SerializeField]
	private TextMesh text;
	[SerializeField]
	private bool WebPlayer;
	private float progress;

	private int state;
	public int State { get { return state; } set { state = value; } }

	void Awake()
	{
		if (WebPlayer)
			Destroy (this.gameObject);
	}

	// Use this for initialization
	void Start () 
	{
		state = 0;
	}

	// Update is called once per frame
	void Update () 
	{
		if (text != null) {
			// State counts tenths of the load, so state 7 shows "70 %"; it is not clamped, and
			// state 12 would show "120 %".
			text.text = (state*10).ToString () + " %";

		}
	}
}
