/*
 * Ties the thruster glow alpha, audio volume and pitch to drivetrain speed.
 */
using UnityEngine;

public class ThrusterMaterialControl : MonoBehaviour {
	[SerializeField]
	private Material _material;
	[SerializeField]
	private Drivetrain _carDriveTrain;
	private Color _color;
	private AudioSource _audio;

	void Start () {
		_color = _material.GetColor("_TintColor");
		_audio = GetComponent<AudioSource>();
	}
	
	void Update () {
		// Speed 25 gives level 0.5, so alpha 0.5, volume 0.5 and pitch 1.5. Gear 0 forces level 0,
		// which gives pitch 1.
		float level = _carDriveTrain.velo/50;
		if(_carDriveTrain.gear == 0){
			level = 0;
		}
		_color.a = level;
		_audio.volume = level;
		_audio.pitch = level + 1;

		_material.SetColor("_TintColor", _color);
	}
}
