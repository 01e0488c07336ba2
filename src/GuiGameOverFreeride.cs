/*
 * Shows the result screen for a mission played from freeride and then returns the player to
 * freeride. Start disables pausing and, by mission type, shows one icon and a coins message for
 * drift, bills or velocity missions. The Next button or Escape calls continueFreeride once,
 * guarded by _pressNext. That call marks the mission as entered from freeride, saves the car's x
 * and z to PlayerPrefs, switches the mission type to freeride and starts showWhiteScreen, which
 * fades to white and reloads the in-game scene on its second call. OnDestroy allows pausing again.
 */
using UnityEngine;

public class GuiGameOverFreeride : MonoBehaviour
{
	# region Variables

	[SerializeField]
	private LayerMask _LayerMask;
	/// <summary>
	/// Taken from GuiManager in Start and used for the button raycasts.
	/// </summary>
	private Camera _GuiCamera;
	private GameObject _btnPressed;
	
	[SerializeField]
	private TextMesh
	_cant_coins, 
	_seconds, 
	_meters;
	
	[SerializeField]
	private GameObject
		_btnNext,
			_ico_drift,
			_ico_velocity,
			_ico_bills,
			_drift,
			_velocity,
			_coins;
	
	/// <summary>
	/// Set once continueFreeride runs, so neither Escape nor the button can start it a second time.
	/// </summary>
	private bool _pressNext;
	/// <summary>
	/// Stays 0 until the first call of showWhiteScreen sets it to 1, which is both the Invoke delay
	/// and the marker that the fade has started.
	/// </summary>
	private float time;

	# endregion

	# region Iinicio
	
	// Use this for initialization
	void Start ()
	{
		_GuiCamera = GuiManager.Instance.GuiCamera;
		Game.Instance.canGoPause(false);

		MissionManager lMissionManager = Game.Instance.MissionManager;
		string lFinalText;
		// Length passed to DividirTexto for the coins messages.
		int lMaxLength = 35;
		switch (lMissionManager.MissionInfo.MissionType)
		{
		case eMission.drift:
			
			_ico_drift.SetActive(true);
			lFinalText = Configuration.Instance.GetLanguageValue("lbl_congratulations_you_got")
				+ " " + Configuration.Instance.NumberToString(Game.Instance.getMissionDriftTotalScore(), 0) + " " 
					+ Configuration.Instance.GetLanguageValue("lbl_coins_exclamacion");
			
			lFinalText = Configuration.Instance.DividirTexto(lFinalText, lMaxLength);
			
			_cant_coins.text = lFinalText;
			_drift.SetActive(true);
			_velocity.SetActive(false);
			
			break;
		case eMission.bills:
			
			_ico_bills.SetActive(true);
			// The coins shown are the bills collected times Common.MissionBillsCoinsMultiplier.
			string lBillsCollected = Configuration.Instance.NumberToString(Game.Instance.MissionManager.MissionInstance.GetComponent<MissionBills>().getBillsCollected()*Common.MissionBillsCoinsMultiplier, 0) + " ";
			Debug.Log("Gui gameover: " + lBillsCollected);
			lFinalText = Configuration.Instance.GetLanguageValue("lbl_congratulations_you_got")
				+ " " + lBillsCollected
					+ Configuration.Instance.GetLanguageValue("lbl_coins_exclamacion");
			
			lFinalText = Configuration.Instance.DividirTexto(lFinalText, lMaxLength);
			_cant_coins.text = lFinalText;
			_drift.SetActive(false);
			_velocity.SetActive(false);
			
			break;
		case eMission.velocity:
			
			_ico_velocity.SetActive(true);
			// The cast applies to the seconds before the multiplier, so 12.8 s counts as 12.
			string velocity_time = Configuration.Instance.NumberToString((int)Game.Instance.MissionManager.MissionInstance.GetComponent<MissionVelocity>().getTimeOverMinSpeed()*Common.MissionVelocityTimeMultiplier, 0) + " ";
			lFinalText = Configuration.Instance.GetLanguageValue("lbl_congratulations_you_got")
				+ " " + velocity_time
					+ Configuration.Instance.GetLanguageValue("lbl_coins_exclamacion");
			
			lFinalText = Configuration.Instance.DividirTexto (lFinalText, lMaxLength);
			_cant_coins.text = lFinalText;
			_drift.SetActive(false);
			_velocity.SetActive(true);
			
			// This label uses the "0" format, which rounds, so 12.8 s shows as 13.
			string seconds = Game.Instance.MissionManager.MissionInstance.GetComponent<MissionVelocity>().getTimeOverMinSpeed().ToString("0") + " ";
			_seconds.text = Configuration.Instance.DividirTexto(Configuration.Instance.GetLanguageValue("lbl_you_surprased")
			                                 +  " " + seconds
			                                 	+ Configuration.Instance.GetLanguageValue("lbl_seconds")
			                                 , 35);

			break;
			
		default:
			break;
		}
	}

	#endregion

	#region Funciones

	// Update is called once per frame
	void Update ()
	{
		UnityMobile_TouchUpdate();
		
		// Escape works like the Next button and is ignored after its first use.
		if (Input.GetKeyDown (KeyCode.Escape) && !_pressNext)
		{
			continueFreeride();
			_pressNext = true;
		}
	}

	#region input

	private void UnityEditor_WebPlayer_TouchUpdate()
	{
		// Mouse button 0 drives the same handlers with id 0: a press is down, a held button is
		// move and a release is up.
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

	private void UnityMobile_TouchUpdate()
	{
		foreach (Touch lfinger in Input.touches)
        {
            if (lfinger.phase == TouchPhase.Began)
				OnPointerDown(new Vector3(lfinger.position.x, lfinger.position.y, 0), lfinger.fingerId);

            if (lfinger.phase == TouchPhase.Ended)
				OnPointerUp(new Vector3(lfinger.position.x, lfinger.position.y, 0), lfinger.fingerId);

            if (lfinger.phase == TouchPhase.Moved)
				OnPointerMove(new Vector3(lfinger.position.x, lfinger.position.y, 0), lfinger.fingerId);
        }
	}

	private void OnPointerDown(Vector3 pointer, int id)
	{
		RaycastHit lRaycastHit = new RaycastHit();
		
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out lRaycastHit, 20f, _LayerMask))
		{
			_btnPressed = lRaycastHit.transform.gameObject;
		}
		
	}
	
	private void OnPointerMove(Vector3 pointer, int id)
	{
		
	}
	
	private void OnPointerUp(Vector3 pointer, int id)
	{
		RaycastHit lRaycastHit = new RaycastHit();

		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out lRaycastHit, 20f, _LayerMask))
		{
			GameObject lButton = lRaycastHit.transform.gameObject;

			// solo si apoyamos el dedo sobre el botón y seguimos encima de él
			if (lButton == _btnPressed)
			{
				if (lButton.Equals(_btnNext)
				    && !_pressNext
				    ) 
				{ 
					continueFreeride();
					_pressNext = true;
				}
				
				
			}
		}
		// Cleared on every release, so the next tap needs a fresh press on a button.
		_btnPressed = null;
	}

	
	#endregion
	
	
	private void continueFreeride()
	{
		Game.Instance.MissionManager.AccesFromFreeride = true;
		Game.Instance.MissionManager.MissionPlayerDataSaved = false;

		// The car position is saved to PlayerPrefs as SpawnX and SpawnZ; no y is stored.
		PlayerPrefs.SetFloat("SpawnX", Game.Instance.CarGameObject.transform.position.x);
		PlayerPrefs.SetFloat("SpawnZ", Game.Instance.CarGameObject.transform.position.z);

		Game.Instance.MissionManager.MissionInfo.MissionType = eMission.freeride;
		
		showWhiteScreen();
	}

	private void showWhiteScreen()
	{
		// The first call (time 0) starts the white fade and calls itself again after time seconds
		// through Invoke. The second call (time 1) restores the normal time scale, removes all GUI
		// and loads the in-game scene.
		if (time < 0.99)
		{
			time = 1;
			
			GameObject.FindObjectOfType<FadeScreen>().FadeInWhite();
			
			Invoke("showWhiteScreen", time);
		}else
		{
			Time.timeScale = 1.0F;
			GuiManager.Instance.DestroyAllGui();
			
			GuiManager.Instance.LoadScene(eScene.SceneInGame);
		}
	}
	
	#endregion
	
	public void OnDestroy()
	{
		// Pausing was turned off in Start for as long as this screen exists.
		Game.Instance.canGoPause(true);
	}
}
