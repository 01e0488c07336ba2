using UnityEngine;

public class PointMissionFreeride : MonoBehaviour {
	[SerializeField]
	private SpriteRenderer _sprite;

	private bool canAlpha;

	void Start () {
		_sprite = GetComponent<SpriteRenderer>();
		_sprite.color = new Color(1,1,1,0);
		Invoke("activeAlpha",.5f);
	}
	
	void Update () {
		if(!canAlpha)
			return;
		// Once activeAlpha has run, fades alpha toward 1 on unscaled time, so the fade still runs
		// while the game is paused or slowed.
		_sprite.color = new Color(_sprite.color.r, _sprite.color.g,_sprite.color.b ,Mathf.Lerp(_sprite.color.a,1, Time.unscaledDeltaTime*4));
		if(_sprite.color.a == 1)
			canAlpha = false;
	}


	void activeAlpha(){
		canAlpha = true;
	}
	
}
