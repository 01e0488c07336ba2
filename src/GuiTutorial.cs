/*
 * Runs the first-play tutorial as a chain of steps. SetState hides every step button, runs the
 * step's setup (which stores the text key and _NextState), then shows the localized text. Most
 * setups wait _time seconds, through Invoke or an unscaled-time coroutine, before showing the
 * popup and that step's button. pressButton sends the skip button to Skip and any other press to
 * the handler of the current step, which acts through another GUI found in the scene and sometimes
 * schedules the next step itself. SetStateCompleted saves _NextState to Configuration. A step
 * whose handler schedules nothing stays hidden until SetState is called again.
 */
using UnityEngine;
using System.Collections;
using BxLib.BxAds;

public class GuiTutorial : Gui {
	
	[Header("text")]
	[SerializeField] private TextMesh _text1;

	[SerializeField] private GameObject _btnState1;
	[SerializeField] private GameObject _btnState2;
	[SerializeField] private GameObject _btnState3;
	[SerializeField] private GameObject _btnState4;
	[SerializeField] private GameObject _btnState5;
	[SerializeField] private GameObject _btnState6;
	[SerializeField] private GameObject _btnState7;
	[SerializeField] private GameObject _btnState8;
	[SerializeField] private GameObject _btnState9;
	[SerializeField] private GameObject _btnState10;

	[SerializeField] private GameObject _btnSkip;
	[SerializeField] private GameObject _popup;

	[SerializeField] private int _time=2;

	/// <summary>
	/// _State picks both the setup in SetState and the handler in pressButton. _NextState is the
	/// step SetStateCompleted saves.
	/// </summary>
	eTutorialState _State;
	eTutorialState _NextState;
	GameObject _owner;

	/// <summary>
	/// Each step setup writes its text key here before SetState looks it up.
	/// </summary>
	string _label=string.Empty;

	/// <summary>
	/// Reward paid by the first step. It is set only when that step's button appears.
	/// </summary>
	int _coins;

	public void SetState(eTutorialState pState, GameObject pOwner){
		_State = pState;
		_owner=pOwner;

		// Clears every step button first, so only the one the new step enables is visible.
		inactiveBtns();
	
		switch(pState){
		case eTutorialState.cashbuycar:setState1();break;
		case eTutorialState.buycar:setState2();break;
		case eTutorialState.goselectmission:setState3();break;
		case eTutorialState.godrive:setState4();break;
		case eTutorialState.missioncomplete:setState5();break;
		case eTutorialState.missionfailed:setState6();break;
		case eTutorialState.gogarage:setState7();break;
		case eTutorialState.buyupgrade:setState8();break;
		case eTutorialState.goHome:setState9();break;
		case eTutorialState.readytoplay:setState10();break;
		
		default:
			break;
		}

		// Runs after the switch because the setups assign _label. The text therefore changes at
		// once, even while the popup waits to appear.
		_text1.text=Configuration.Instance.GetLanguageValue(_label,40);
	}

	#region state1
	void setState1(){
		_NextState=eTutorialState.buycar;
		_popup.SetActive(false);
		_label="tut_state1";
		// Invoke calls by method name, so renaming setState1B stops this call without a compile
		// error. The popup stays hidden for _time seconds, 2 by default.
		Invoke("setState1B",_time);
	}

	void setState1B(){
		_btnState1.SetActive(true);
		_popup.SetActive(true);
		// Until this runs, a Skip pays whatever _coins already held, which is 0 on a fresh
		// instance.
		_coins =17000;
	}


	void btnState1(){
		// Saves buycar as reached before the coins are given.
		SetStateCompleted();
		MyStore.Instance.GiveCoins(_coins,eCurrency.coin1);
		// The reward is given once: a Skip before the next step starts gives nothing more.
		_coins = 0;
		_btnState1.SetActive(false);
		_popup.SetActive(false);
		// invsetState2 reuses the owner stored by the first SetState call.
		Invoke("invsetState2",_time);
	}

	void invsetState2(){
		SetState(eTutorialState.buycar,_owner);
	}

	#endregion

	#region state2
	void setState2(){
		_NextState=eTutorialState.goselectmission;
		_label="tut_state2";
		_popup.SetActive(true);
		_btnState2.SetActive(true);
	}


	void btnState2(){
		SetStateCompleted();
		// The purchase is carried out by the GuiCarSelection found in the scene.
		FindObjectOfType<GuiCarSelection> ().BuyFromTutorial();
		_btnState2.SetActive(false);
		_popup.SetActive(false);
		Invoke("invsetState3",_time);
	}

	void invsetState3(){
		SetState(eTutorialState.goselectmission,_owner);
	}

	#endregion

	#region state3

	void setState3(){
		_NextState=eTutorialState.godrive;
		_label="tut_state3";
		_popup.SetActive(true);
		_btnState3.SetActive(true);
	}

	/// <summary>
	/// Hands over to the car selection screen. Nothing is saved and no next step is scheduled here.
	/// </summary>
	void btnState3(){
		FindObjectOfType<GuiCarSelection>().btnGoMissions();
		_btnState3.SetActive(false);
		_popup.SetActive(false);
	}

	#endregion

	#region state4

	void setState4(){
		_NextState=eTutorialState.missioncomplete;
		_popup.SetActive(false);
		_label="tut_state4";
		Invoke("setState4B",_time);
	}

	void setState4B(){
		_btnState4.SetActive(true);
		_popup.SetActive(true);
	}

	void btnState4(){
		FindObjectOfType<GuiMissionSelection>().goIngame();
		_btnState4.SetActive(false);
		_popup.SetActive(false);
	}

	#endregion

	#region state5


	void setState5(){
		_NextState=eTutorialState.gogarage;
		// Saves gogarage as soon as this step opens, before any press.
		SetStateCompleted();
		_popup.SetActive(false);
		_label="tut_state5";
		StartCoroutine(setState5B());

	}

	/// <summary>
	/// Counts unscaled time, so the wait still ends when Time.timeScale is slowed or 0. A
	/// scaled-time Invoke would not.
	/// </summary>
	IEnumerator setState5B(){
		float time = 0;
		while(time<_time){
			time+=Time.unscaledDeltaTime;
			yield return null;
		}
		_btnState5.SetActive(true);
		_popup.SetActive(true);
	}

	void btnState5(){
		FindObjectOfType<GuiGameOver>().GoMenu();
		_btnState5.SetActive(false);
		_popup.SetActive(false);

	}

	#endregion

	#region state6

	/// <summary>
	/// Sets no _NextState. Its handler records a restart and retries the mission instead of saving
	/// progress.
	/// </summary>
	void setState6(){
		_popup.SetActive(false);
		_label="tut_state6";
		StartCoroutine(setState6B());
	}

	IEnumerator setState6B(){
		float time = 0f;
		while(time<_time){
			time+=Time.unscaledDeltaTime;
			yield return null;
		}
		_btnState6.SetActive(true);
		_popup.SetActive(true);
	}

	void btnState6(){
		// The restart count is read back in btnState10 and sent with the final event.
		Configuration.Instance.SetTutorialRestartedMission ();
		FindObjectOfType<GuiGameOver>().Restart();
		_btnState6.SetActive(false);
		_popup.SetActive(false);

	}

	#endregion

	#region state7

	void setState7(){
		_NextState=eTutorialState.buyupgrade;
		_popup.SetActive(false);
		_label="tut_state7";
		Invoke("setState7B",_time);
	}
	void setState7B(){
		_btnState7.SetActive(true);
		_popup.SetActive(true);
	}

	void btnState7(){
		FindObjectOfType<GuiCarSelection>().btnGoGarage();
		_btnState7.SetActive(false);
		_popup.SetActive(false);
	}

	#endregion

	#region state8

	void setState8(){
		_NextState=eTutorialState.goHome;
		_popup.SetActive(false);
		_label="tut_state8";
		Invoke("setState8B",_time);
	}

	void setState8B(){
		_btnState8.SetActive(true);
		_popup.SetActive(true);
	}

	void btnState8(){
		SetStateCompleted();
		// Scheduled before the upgrade purchase, so step 9 starts _time seconds later whatever
		// BuyUpgrade does.
		Invoke("invSetState9",_time);
		_btnState8.SetActive(false);
		_popup.SetActive(false);
		FindObjectOfType<GuiGarage>().BuyUpgrade();
	}

	void invSetState9(){
		SetState(eTutorialState.goHome,_owner);
	}



	#endregion

	#region state9

	void setState9(){
		_NextState=eTutorialState.readytoplay;
		// Saves readytoplay as soon as this step opens.
		SetStateCompleted();
		_popup.SetActive(false);
		_label="tut_state9";
		Invoke("setState9B",_time);
	}
	void setState9B(){
		_btnState9.SetActive(true);
		_popup.SetActive(true);
	}

	void btnState9(){
		_btnState9.SetActive(false);
		_popup.SetActive(false);
		FindObjectOfType<GuiGarage>().goMenu();
	}
	#endregion

	#region state10

	void setState10(){
		_NextState=eTutorialState.tutorialFinished;
		SetStateCompleted();
		_popup.SetActive(false);
		// The skip button is hidden in the last step, so the tutorial ends only through
		// btnState10.
		_btnSkip.SetActive(false);
		_label="tut_state10";
		Invoke("setState10B",_time);
	}

	void setState10B(){
		_btnState10.SetActive(true);
		_popup.SetActive(true);
	}

	void btnState10(){
		// Sends the restart count gathered by btnState6 as an event, then removes this GUI through
		// GuiManager.
		Configuration.Instance.BXSaveEvent("GuiTutorial","Tutorial_Difficulty","Retries","N/A",Configuration.Instance.GetTutorialRestartedMission());
		GuiManager.Instance.DestroyGui(gameObject);
	}


	#endregion

	void inactiveBtns(){
		_btnState1.SetActive(false);
		_btnState2.SetActive(false);	
		_btnState3.SetActive(false);	
		_btnState4.SetActive(false);	
		_btnState5.SetActive(false);	
		_btnState6.SetActive(false);	
		_btnState7.SetActive(false);	
		_btnState8.SetActive(false);	
		_btnState9.SetActive(false);	
		_btnState10.SetActive(false);	
	}

	void Skip(){
		if (_State == eTutorialState.cashbuycar) {//esta regalando plata por skipear el primer tuto
			MyStore.Instance.GiveCoins(_coins, eCurrency.coin1);
		}
		Configuration.Instance.SetTutorialSkiped(_State);
		// The extra button is shown only when a car selection screen is in the scene.
		if(FindObjectOfType<GuiCarSelection>()!=null){
			Configuration.Instance.ShowGooglePlusButton();
		}
		GuiManager.Instance.DestroyGui(gameObject);
	}

	protected override void pressButton (GameObject pButton)
	{
		// Presses on the object named backgr-collider are ignored, so tapping the background does
		// nothing.
		if(pButton!=null && pButton.name!="backgr-collider"){
			
			if(pButton==_btnSkip){
				Skip();
			}else{
				// Any button other than skip runs the current state's handler; which button was
				// pressed does not matter.
				switch(_State){
				case eTutorialState.cashbuycar:btnState1();break;
				case eTutorialState.buycar:btnState2();break;
				case eTutorialState.goselectmission:btnState3();break;
				case eTutorialState.godrive:btnState4();break;
				case eTutorialState.missioncomplete:btnState5();break;
				case eTutorialState.missionfailed:btnState6();break;
				case eTutorialState.gogarage:btnState7();break;
				case eTutorialState.buyupgrade:btnState8();break;
				case eTutorialState.goHome:btnState9();break;
				case eTutorialState.readytoplay:btnState10();break;
				default:break;
				}
			}
		}
	}

	/// <summary>
	/// Writes whatever the last step setup stored. Calling it before a setup runs saves the
	/// previous step's target.
	/// </summary>
	void SetStateCompleted() {
		Configuration.Instance.SetTutorialState(_NextState);
	}

	/// <summary>
	/// Empty, so this GUI goes away only through Skip or btnState10.
	/// </summary>
	protected override void Close ()
	{

	}
}
