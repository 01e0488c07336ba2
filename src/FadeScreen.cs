/*
 * Fades a SpriteRenderer over one second. Each Fade method sets the colour and starting alpha
 * through setColor, and Update counts _time down, setting alpha to _time when hiding (1 to 0) or
 * to 1-_time when showing (0 to 1).
 */
using UnityEngine;

public class FadeScreen : MonoBehaviour {

	[SerializeField] 
	private SpriteRenderer _whiteScreen;

	private float _time;

	private bool _hide;

	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
		updateWhiteScreen();
	}

	private void updateWhiteScreen()
	{
		// At 0 the colour is left unchanged until another fade starts.
		if(_time > 0)
		{
			_time -= Time.deltaTime;
			if (_time < 0){_time = 0;}
			var temp = _whiteScreen.color;
			if (_hide){
				temp.a = _time;
			}else{
				temp.a = (1 - _time);
			}
			_whiteScreen.color = temp;
		}
	}

	private void setColor(Color c,bool hide,float time)
	{
		_hide = hide;
		_time = time;
		if (hide){
			c.a = 1;
		}else{
			c.a = 0;
		}
		_whiteScreen.color = c;
	} 

	public void FadeInWhite()
	{
		setColor(Color.white,false,1);
	}

	public void FadeOutWhite()
	{
		setColor(Color.white,true,1);
	}
	public void FadeInBlack()
	{
		setColor(Color.black,false,1);
	}
	
	public void FadeOutBlack()
	{
		setColor(Color.black,true,1);
	}
}
