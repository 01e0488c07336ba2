using UnityEngine;

public class GuiDashboard : MonoBehaviour {

    [SerializeField]
    private SpriteRenderer _spTop;

    [SerializeField]
    private SpriteRenderer _spBottom;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Both renderers must be assigned in the inspector.
    /// </summary>
    public void setSprite(Sprite pTop, Sprite pBottom)
    {
        _spTop.sprite = pTop;
        _spBottom.sprite = pBottom;
    }
}
