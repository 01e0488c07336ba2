/*
 * Debug screen for trying Play Games sign-in by hand. Each button appends its step and result to
 * an on-screen text, and the quit button closes the app.
 */
using UnityEngine;
using System;

public class GooglePlayServicesTest : Gui {

	[SerializeField] private TextMesh _text;
	[SerializeField] private GameObject _btnLoad;
	[SerializeField] private GameObject _btnLogin;
	[SerializeField] private GameObject _btnLogout;
	[SerializeField] private GameObject _btnQUIT;
	[SerializeField] private Camera _cam;

	void Start(){
		// Hands the serialized camera to the base Gui field.
		_GuiCamera = _cam;

		_text.text = "Start ()";

		bx();
	}

	private void bx(){
	}

	void logincallback(bool p){
		if(p) _text.text += Environment.NewLine + "success ";
		else _text.text += Environment.NewLine + "failure ";
	}

	void loadGame(){
	}
	
	/// <summary>
	/// Each button is checked by its own if, so the pressed object is compared against all four.
	/// </summary>
	protected override void pressButton(GameObject pButton)
	{
		if(pButton == _btnLogin)
		{
			_text.text += Environment.NewLine + "Login...";
			Login();
		}
		
		if(pButton == _btnLogout)
		{
			_text.text += Environment.NewLine + "Logout..." ;
			// Sign-out goes straight to the platform and does not touch the handler's stored
			// canceled flag.
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		}
		
		if(pButton == _btnLoad)
		{
			loadGame();
		}
		
	
		if(pButton == _btnQUIT)
		{
			_text.text += Environment.NewLine + "Quit..." ;
			Application.Quit();
		}
	}

	#region ads
	public void onAdLoadClosed(){
		_text.text += Environment.NewLine + "onAdLoadClosed";
	}
	#endregion

	void Login()
	{
		// Resets the log so each attempt starts from fresh text.
		_text.text = "Start ()";
	
        _text.text += Environment.NewLine + "PlayGamesPlatform.Activate();";

        // Unlike GooglePlayServicesHandler, this builds and activates a new platform configuration
        // on every press and also registers an invitation handler.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
        	.WithInvitationDelegate(OnInvitationReceived)
			.Build();
		
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

		GooglePlayGames.PlayGamesPlatform.Activate();

		_text.text += Environment.NewLine + "PlayGamesPlatform.Instance.Authenticate() ";

		// The result is appended when the platform answers; there is no timeout.
		GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((success) => {
			if(success){
				_text.text += Environment.NewLine + "success";
			}
			else{
				_text.text += Environment.NewLine + "failure" ;}
		});	
	}

	void OnInvitationReceived(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept)
	{
	}
}
