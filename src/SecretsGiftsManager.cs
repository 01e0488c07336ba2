/*
 * Decides which SecretGift children are active and rotates them on a timer. On Start it reads the
 * rotation period and maximum count from BxAds properties. It picks a fresh random set when no
 * date is saved or the saved date is at least _HoursToGiftsRotation old. Otherwise it restores
 * each gift's saved state. Collected gifts report through removeSecretGiftActive, which raises a
 * one-shot flag for getOpenGift. After each level load, updateGifts shows the gifts only in
 * freeride.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecretsGiftsManager : MonoBehaviour {
	
	[SerializeField] private SecretGift[] _secretsGifts;
	[SerializeField] private List<SecretGift> _secretGiftsActives;
	[SerializeField] private int _HoursToGiftsRotation = 1;
	[SerializeField] private int _maxSecretGiftsActives = 3;
	private System.DateTime _lastDateGiftsRotation;
	/// <summary>
	/// Set only by a fresh pick and cleared by ShowGift, so GuiNewGift opens at most once per pick.
	/// </summary>
	private bool _canShowNewGifts;
	/// <summary>
	/// Raised by each collection and consumed by the first getOpenGift call afterwards.
	/// </summary>
	private bool _openGift;

	// Use this for initialization
	void Start () {
		_HoursToGiftsRotation = BxLib.BxAds.BxAds.GetInstance().GetIntProperty("HoursToGiftsRotation", Common.HoursToGiftsRotation);
		_maxSecretGiftsActives = BxLib.BxAds.BxAds.GetInstance().GetIntProperty("MaxSecretGiftsActives", Common.MaxSecretGiftsActives);
		_secretsGifts = GetComponentsInChildren<SecretGift>();
		string lastDate = PlayerPrefs.GetString(Common.keyLastGiftDate, string.Empty);
		if(lastDate == string.Empty){
			activeSecretObjects();
		}else{
			// The date is read in the invariant culture that ToString wrote it in.
			_lastDateGiftsRotation = System.DateTime.Parse(lastDate, System.Globalization.CultureInfo.InvariantCulture);
			// With a one-hour period, a date saved 90 minutes ago triggers a new pick and one
			// saved 30 minutes ago triggers a restore.
			if((System.DateTime.Now - _lastDateGiftsRotation).TotalHours >= _HoursToGiftsRotation){
				activeSecretObjects();
			}else{
				reactiveSecretObjects();
			}
		}
	}

	void activeSecretObjects(){
		_canShowNewGifts = true;
		PlayerPrefs.SetString(Common.keyLastGiftDate, System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
		int i = 0;
		// Index i cycles through the array while the random roll works as a chance of 1 in
		// _secretsGifts.Length: only a roll of 1 activates the not-yet-active gift at i. Rolling
		// continues until the list holds _maxSecretGiftsActives gifts.
		while(_secretGiftsActives.Count < _maxSecretGiftsActives){
			int cont = Random.Range(0,_secretsGifts.Length);
			if(cont == 1 && !_secretsGifts[i].getIsActive()){
				_secretGiftsActives.Add(_secretsGifts[i]);
				_secretsGifts[i].setIsActive(true);
				// Range(1, 101) yields 1 to 100. Rolls 1 to 90 give bills. When
				// Main.Instance.StoreIAP is true, 91 to 99 give ingots, otherwise bills. A roll of
				// 100 gives a mystery object either way.
				int chance = Random.Range(1,101);
				if(chance <= 90){
					_secretsGifts[i].setGiftType(eGiftType.bills);
				}else if(Main.Instance.StoreIAP){
					if(chance <= 99){
						_secretsGifts[i].setGiftType(eGiftType.ingots);
					}else{
						_secretsGifts[i].setGiftType(eGiftType.mysteryObject);
					}
				}else{
					if(chance <= 99){
						_secretsGifts[i].setGiftType(eGiftType.bills);
					}else{
						_secretsGifts[i].setGiftType(eGiftType.mysteryObject);
					}
				}
			}
			i++;
			if(i == _secretsGifts.Length){
				i = 0;
			}
		}
		// Saves every gift outside the list as inactive, so only listed gifts keep a saved active
		// flag.
		foreach(SecretGift secret in _secretsGifts){
			bool isActive = false;
			foreach(SecretGift activeSecret in _secretGiftsActives){
				if(secret == activeSecret){
					isActive = true;
				}
			}
			secret.setIsActive(isActive);
		}
	}

	/// <summary>
	/// Reloads each gift's saved flag and type, lists the active ones, and hides the rest.
	/// </summary>
	void reactiveSecretObjects(){
		foreach(SecretGift secret in _secretsGifts){
			secret.manageActivation();
			bool isActive = secret.getIsActive();
			if(isActive){
				_secretGiftsActives.Add(secret);
			}else{
				secret.gameObject.SetActive(false);
			}
		}
	}

	public List<SecretGift> getSecretGiftsActives(){
		return _secretGiftsActives;
	}

	public void removeSecretGiftActive(SecretGift pValue){
		_secretGiftsActives.Remove(pValue);
		_openGift = true;
	}

	/// <summary>
	/// Returns true once after each collection and then resets, so a second poll without a new
	/// pickup gets false.
	/// </summary>
	public bool getOpenGift(){
		if(_openGift){
			_openGift = false;
			return true;
		}
		return _openGift;
	}

	public void ShowGift(){
		if(_canShowNewGifts){
			if(_secretGiftsActives.Count > 0){
				_canShowNewGifts = false;
				GuiManager.Instance.AddGui("GuiNewGift");
			}
		}
	}

	void OnLevelWasLoaded(){
		// Defers updateGifts by half a second after each scene load.
		Invoke("updateGifts", 0.5f);
	}

	void updateGifts(){
		if(GuiManager.Instance.InGame){
			if(Game.Instance.MissionManager.MissionInfo.MissionType == eMission.freeride){
				// With an empty list, the list is rebuilt from the saved flags. Otherwise each
				// gift only reloads its saved state.
				if(_secretGiftsActives.Count == 0){
					reactiveSecretObjects();
				}else{
					foreach(SecretGift secret in _secretsGifts){
						secret.manageActivation();
					}
				}
			}else{
				// Outside freeride, listed gifts are only hidden, not saved as inactive, so a
				// later restore can show them again.
				foreach(SecretGift secret in _secretGiftsActives){
						secret.gameObject.SetActive(false);
				}
			}
		}else{
			foreach(SecretGift secret in _secretGiftsActives){
					secret.gameObject.SetActive(false);
			}
		}
	}
}
