/*
 * Runs the multiplayer lobby screen, showing the Login, Create, Join, Leave and Start buttons
 * according to the sign-in and room state that MultiplayerController reports. Each frame, touches
 * are turned into press and release pairs. A press records the object hit by a ray from the GUI
 * camera on the buttons layer, and a release over that same object runs its button action. Actions
 * call MultiplayerController with callbacks (loginCallback, goIniciarPartida, OnRoomConected), and
 * those callbacks update the status text and which buttons are visible once the controller
 * answers. While signed in, OnGUI draws an editable address field and a button that sends its text
 * as a tagged packet, which OnMessageReceived handles on arrival.
 */
using System;
using UnityEngine;

public class GUIMultiplayer : MonoBehaviour, IMultiplayerSync
{
	[SerializeField] private GameObject _btnLogin;
	[SerializeField] private GameObject _btnCreateGame;
	[SerializeField] private GameObject _btnJoinGame;
	[SerializeField] private GameObject _btnLeaveRoom;
	[SerializeField] private GameObject _btnStartGame;

    [SerializeField]
    private TextMesh _txStatus;

    /// <summary>
    /// Holds the object hit when a pointer went down. A release only fires a button if it hits this
    /// same object. All fingers share this one slot, so a second finger's press replaces the first.
    /// </summary>
    private GameObject _btnPressed;
    private Camera _GuiCamera;

    /// <summary>
    /// Layer used to determine if GuiButtons are interactable.
    /// </summary>
    [Header("Buttons Layer")]
    [SerializeField]
    private LayerMask _LayerMask;
	
	/// <summary>
	/// Default server address handed to SetServerIp on Create and Join; OnGUI lets the player edit it while
	/// signed in, so both use whatever the field holds at that moment.
	/// </summary>
	private string ip = "192.168.1.145";
    #region MonoBehaviour
	private void Start()
    {
        // Requires GuiManager to exist with its GUI camera set before this Start runs, because
        // every raycast uses this camera.
        _GuiCamera = GuiManager.Instance.GuiCamera;
		// Registering makes the controller deliver packets to OnMessageReceived. OnDestroy undoes
		// this registration.
		MultiplayerController.Instance.AddListener (this);

		bool IsLogedIn = MultiplayerController.Instance.IsLogedIn ();
		// Start is hidden on entry; only a room that Create made turns it on, so only the hosting
		// side can start the match.
		_btnStartGame.SetActive( false);
		// Login and the Create/Join pair are mutually exclusive. Exactly one side is visible,
		// depending on whether the player is signed in.
		_btnLogin.SetActive ( !IsLogedIn );
		_btnCreateGame.SetActive ( IsLogedIn);
		_btnJoinGame.SetActive ( IsLogedIn);
		// Leave is shown on entry only if a multiplayer game is already running.
		_btnLeaveRoom.SetActive (MultiplayerController.Instance.IsMultiplayerGame);
    }
	private void OnDestroy()
	{
		// Unregistering is skipped when the controller instance is already gone.
		if (MultiplayerController.Instance)
		{
			MultiplayerController.Instance.RemoveListener(this);
		}
	}
    private void Update()
    {
        // Only touch input is polled each frame.
        UnityMobile_TouchUpdate();
    }
    #endregion

    #region Touch routing
    private void UnityEditor_WebPlayer_TouchUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnPointerDown(Input.mousePosition, 0);
        }
        else if (Input.GetMouseButton(0))
        {
            OnPointerMove(Input.mousePosition, 0);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnPointerUp(Input.mousePosition, 0);
        }
        Update_Keyboard();
    }

    private void Update_Keyboard()
    {
    }

    /// <summary>
    /// Process Touche inputs from Unity on iOS or Android build.
    /// </summary>
    private void UnityMobile_TouchUpdate()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                OnPointerDown(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
            }
            if (touch.phase == TouchPhase.Ended)
            {
                OnPointerUp(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
            }
            if (touch.phase == TouchPhase.Moved)
            {
                OnPointerMove(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
            }
        }
    }
    #endregion

    #region Handling inputs
    private void OnPointerDown(Vector3 pointer, int id)
    {
        RaycastHit raycastHit = new RaycastHit();
        // The ray reaches at most 20 units and tests only the buttons layer. A miss leaves the
        // previous _btnPressed untouched.
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycastHit, 20f, _LayerMask))
        {
            _btnPressed = raycastHit.transform.gameObject;
        }
    }

    private void OnPointerMove(Vector3 pointer, int id)
    {
    }

    private void OnPointerUp(Vector3 pointer, int id)
    {
        RaycastHit raycastHit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycastHit, 20f, _LayerMask))
        {
            GameObject go = raycastHit.transform.gameObject;

            // A tap counts only if press and release land on the same button. Dragging off a
            // button cancels it.
            if (go == _btnPressed)
			{
                // Each check compares against a different button field, so one release runs one
                // action as long as those fields hold distinct objects.
                if (go.Equals(_btnLogin))
                    Login();
                if (go.Equals(_btnCreateGame))
                    Create();
                if (go.Equals(_btnJoinGame))	
					Join();
				if (go.Equals(_btnLeaveRoom))	
					Leave();
				if( go.Equals(_btnStartGame))
					InitMultiplayerGame();
            }
        }
        // Cleared after every release, hit or miss, so an old press can't pair with a later
        // release.
        _btnPressed = null;
    }
    #endregion

    #region butons methods
	private void Login()
    {     
		MultiplayerController.Instance.SignIn(loginCallback);
    }

	private void Create()
    {
		// Uses whatever the OnGUI field holds at this moment.
		MultiplayerController.Instance.SetServerIp(ip);
		MultiplayerController.Instance.CreateWithInvitationScreen(goIniciarPartida);
		// Create and Join are hidden right away, without waiting for the callback's result. Leave
		// appears so the player can back out.
		_btnCreateGame.SetActive(false);
		_btnJoinGame.SetActive(false);
		_btnLeaveRoom.SetActive( true);
	}

	private void Leave()
	{
		MultiplayerController.Instance.LeaveRoom();
		// Visibility is re-read from the controller after leaving rather than assumed.
		_btnCreateGame.SetActive(MultiplayerController.Instance.IsLogedIn ());
		_btnJoinGame.SetActive(MultiplayerController.Instance.IsLogedIn ());
		_btnStartGame.SetActive(false);
		// Login reappears only if the session was lost; otherwise Create and Join come back.
		_btnLogin.SetActive( !MultiplayerController.Instance.IsLogedIn ());
		_btnLeaveRoom.SetActive( false);	
	}



    private void Join()
    {
		MultiplayerController.Instance.SetServerIp(ip);
		// Unlike Create, joining never reveals Start, and OnRoomConected doesn't either.
		MultiplayerController.Instance.JoinToMatch( OnRoomConected);
		_btnCreateGame.SetActive(false);
		_btnJoinGame.SetActive(false);
		_btnStartGame.SetActive(false);
		_btnLeaveRoom.SetActive( true);
    }

	private void InitMultiplayerGame()
	{
		// Requires a MissionManager in the current scene. The match always starts as freeride.
		FindObjectOfType<MissionManager>().MissionInfo.MissionType = eMission.freeride;

        GuiManager.Instance.LoadScene(eScene.SceneInGame);
        // The scene is loaded locally first, then the same load is sent through GuiManager.
        GuiManager.Instance.SendLoadScene(eScene.SceneInGame);
	}

	private void loginCallback(bool val)
	{
		if (val)	_txStatus.text = "Login successfull";
		else	 _txStatus.text = "Login failed";

		// On success, Login hides and Create/Join show. On failure, the reverse.
		_btnLogin.SetActive(!val);
		_btnCreateGame.SetActive(val);
		_btnJoinGame.SetActive(val);
	}
	private void OnGUI()
	{
		if( MultiplayerController.Instance.IsLogedIn())
		{
			// The field is limited to 25 characters. Writing the result back each frame is what
			// keeps the player's edits.
			this.ip = GUI.TextField( new Rect( 10, 235, 250, 30), ip, 25);

			if( GUI.Button( new Rect( 10, 265, 250, 30), "Send Text"))
			{
				sendText(ip);
			}
		}
	}
	private void sendText(string text)
	{
		// Example: a client sending "hi" produces "Mc/hi/" to the server. The server relays it
		// through sendText, which sends "Ms/hi/".
		if( ! MultiplayerController.Instance.IsServer){
			MultiplayerController.Instance.SendPacketToServer( "Mc/" + text + "/");
		}else {
			MultiplayerController.Instance.SendPacket( "Ms/" + text + "/");
		}
	}

	private void goIniciarPartida(bool val, string IDString, string nombreOponente, string creador)
	{
		if (val)	_txStatus.text = "Is Match Started";
		else	 _txStatus.text = "Is Match Started: Error";
		// Start becomes visible only when the create result is a success.
		_btnStartGame.SetActive(val);
	}



	public void createMatch(string IDString, string nombreOponente, string creador)
	{
	}

	private void OnRoomConected(bool success)
	{
		if (!success)
		{
			_txStatus.text = "Conectado: Error";
			return;
		}
		_txStatus.text = "Conectado";
		// A ping follows only a successful join.
		MultiplayerController.Instance.SendPing ();
	}

	private void OnIsLogedIn()
	{
		if (MultiplayerController.Instance.IsLogedIn())	_txStatus.text = "Login successfull";
		else 	_txStatus.text = "Login failed";
	}



	#region IMultiplayerSync implementation
	public void OnMessageReceived (string[] message)
	{
		// Expects message[0] to be the tag and message[1] the text whenever a tag matches. Only
		// the server relays client text; clients only log server text.
		if((message[0] =="Mc") && MultiplayerController.Instance.IsServer) {
			DebugWrapper.Debug2.Log("Text received from client: "+ message[1]);
			sendText(message[1]);
		}
		if((message[0] =="Ms") && ! MultiplayerController.Instance.IsServer) {
			DebugWrapper.Debug2.Log("Text received from server: "+ message[1]);
		}
	}
	public string GetID ()
	{
		return string.Empty;
	}

	void IMultiplayerSync.SendMessage(string message)
	{
		// Forwards to Unity's Component.SendMessage, which calls the method with that name on
		// every script on this GameObject.
		base.SendMessage(message);
	}
	#endregion
    #endregion
}
