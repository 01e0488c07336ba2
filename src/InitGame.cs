/*
 * Runs at boot in the first scene: it shows the splash GUI, registers for ad events and starts the
 * ad library. When the loading ad closes, it optionally signs in to Play Games and then loads the
 * resource scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DebugWrapper;

public class InitGame : MonoBehaviour, BxLib.BxAds.IBXListener {
	// Use this for initialization
	void Start () {
		
		GameObject g = Instantiate(PrefabsList.Instance.getGui("GuiSplash")) as GameObject;

		BxLib.BxAds.BxAds.GetInstance().AddListener(this);
		
		//setea en Idioma del sistema
 		Configuration.Instance.setLanguague(Configuration.Instance.getLanguague());

		BxLib.BxAds.BxAds.GetInstance().SetBannerPosition(0);
		BxLib.BxAds.BxAds.GetInstance().OnLoaded();
	}
	
	// Update is called once per frame
	void Update () {}
	
	#region onAdLoadClosed
	public void onAdLoadClosed(){
		// Both paths load SceneLoadResources. The sign-in result is ignored, and the handler's
		// timeout ends a stalled sign-in.
		if(!Configuration.Instance.getGPSLoginCanceled())
			GooglePlayServicesHandler.Instance.Login (new LoginDelegate (logincallback));
		else
		{
			Debug2.Log("getGPSLoginCanceled");
			loadGame();
		}
	}

	void logincallback(bool p)
	{
		loadGame();
	}
	
	void loadGame()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync ("SceneLoadResources");

	}
	
	public void onAdWinClosed(){
	}
	public void onAdLoseClosed(){
	}
	public void onAdExitClosed(){
	}
	public void onAdRewardedClosed(){
	}
	#endregion
}
