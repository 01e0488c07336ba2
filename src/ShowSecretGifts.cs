/*
 * Lights minimap zone markers for zones holding active secret gifts, and only during freeride
 * missions. activeZonesGifts hides every marker, then shows the zone of each active gift once the
 * SecretsGiftsManager is known; until then a pass only looks the manager up. In freeride each pass
 * schedules another 0.1 s later, and Update also reruns it while the manager reports an open gift.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowSecretGifts : MonoBehaviour {

	//Minimap
	[Header("Minimap Zones")]
	[SerializeField] private GameObject _portZone;
	[SerializeField] private GameObject _nuclearZone;
	[SerializeField] private GameObject _militaryBaseZone;
	[SerializeField] private GameObject _raceTrackZone;
	[SerializeField] private GameObject _hospitalZone;
	[SerializeField] private GameObject _parkZone;
	[SerializeField] private GameObject _cliffZone;
	[SerializeField] private GameObject _urbanZoneNorth;
	[SerializeField] private GameObject _residentialZoneNorth;
	[SerializeField] private GameObject _urbanZoneSouth;
	[SerializeField] private GameObject _residentialZoneSouth;

	/// <summary>
	/// Stays null until a freeride pass finds it. Unity's bool check also treats a destroyed
	/// manager as missing.
	/// </summary>
	SecretsGiftsManager _secretsGiftsManager;

	// Use this for initialization
	void Start () {
		activeZonesGifts ();
	}


	void activeZonesGifts(){
		//Minimap
		_portZone.SetActive(false);
		_nuclearZone.SetActive(false);
		_militaryBaseZone.SetActive(false);
		_raceTrackZone.SetActive(false);
		_hospitalZone.SetActive(false);
		_parkZone.SetActive(false);
		_cliffZone.SetActive(false);
		_urbanZoneNorth.SetActive(false);
		_residentialZoneNorth.SetActive(false);
		_urbanZoneSouth.SetActive(false);
		_residentialZoneSouth.SetActive(false);


		// Outside freeride all markers stay off and no further pass is scheduled.
		if (Game.Instance.MissionManager.MissionInfo.MissionType == eMission.freeride) {
			if (_secretsGiftsManager) {
				List<SecretGift> secretGiftsActives = _secretsGiftsManager.getSecretGiftsActives ();

				// Several gifts in one zone just enable the same marker, and a zone without a case
				// is ignored.
				foreach (SecretGift sg in secretGiftsActives) {
					switch(sg.getZone()){
						//Mapa chico
					case eZone.port:
						_portZone.SetActive(true);
						break;

					case eZone.nuclear:
						_nuclearZone.SetActive(true);
						break;

					case eZone.militaryBase:
						_militaryBaseZone.SetActive(true);
						break;
						
					case eZone.racetrack:
						_raceTrackZone.SetActive(true);
						break;

					case eZone.hospital:
						_hospitalZone.SetActive(true);
						break;
						
					case eZone.park:
						_parkZone.SetActive(true);
						break;
						
					case eZone.cliff:
						_cliffZone.SetActive(true);
						break;

					case eZone.urbanNorth:
						_urbanZoneNorth.SetActive(true);
						break;
						
					case eZone.residentialNorth:
						_residentialZoneNorth.SetActive(true);
						break;
						
					case eZone.urbanSouth:
						_urbanZoneSouth.SetActive(true);
						break;
						
					case eZone.residentialSouth:
						_residentialZoneSouth.SetActive(true);
						break;
					default:break;
					}
				}
			} else {
				// This pass only does the lookup, so markers appear on the next pass. If no
				// manager exists, the lookup repeats every pass.
				_secretsGiftsManager = FindObjectOfType<SecretsGiftsManager> ();
			}
			// Invoke calls by method name, so renaming activeZonesGifts stops the repeat without a
			// compile error.
			Invoke ("activeZonesGifts", 0.1f);
		}
	}

	void Update(){
		// Runs a full pass every frame while getOpenGift returns true.
		if (_secretsGiftsManager && _secretsGiftsManager.getOpenGift()) {
			activeZonesGifts ();
		}
	}	
}
