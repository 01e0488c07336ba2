/*
 * Switches the listed objects off one at a time while the smoothed frame rate stays under 30 for
 * more than _maxTimer seconds. It switches them back on in reverse order while the rate stays
 * above 40. Between 30 and 40 both timers reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivableObjects : MonoBehaviour {
	
	[SerializeField] private List<GameObject> _objects;
	/// <summary>
	/// Count of objects switched off so far. Entries 0 to _index-1 are off, so the next one to
	/// restore is _index-1.
	/// </summary>
	int _index=0;

	float deltaTime = 0.0f;
	float fps;

	float _timerDown=0;
	float _timerUp=0;
	[SerializeField] private float _maxTimer=2.5f;

	void Update () {
		// Each frame moves the average 10% of the way toward the new frame time, so one slow frame
		// barely changes fps.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		fps = 1.0f / deltaTime;
		if(fps<30 && _index<_objects.Count){
			_timerDown+=Time.deltaTime;
			if(_timerDown>_maxTimer){
				_timerDown=0;
				_objects[_index].SetActive(false);
				if(_index<_objects.Count){
					_index++;
				}
			}
		}else{
			_timerDown=0;
			if (fps > 40 && _index > 0) {
				_timerUp+=Time.deltaTime;
				if(_timerUp>_maxTimer){
					_timerUp=0;
					if (_index > 0) {
						_index--;
						_objects [_index].SetActive (true);
					}
				}
			}else{
				_timerUp=0;
			}
		}//fin del if
	}
}
