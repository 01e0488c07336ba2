// Stand-in for the UnityCar asset's SoundController: the car's engine sound. It sets the AudioSource on the car to a pitch that follows the engine rpm and a volume that is 0 when switched off and otherwise falls with the distance to the listener object, when one is given (3D).
using UnityEngine;

public class SoundController : MonoBehaviour
{
	/// <summary>Distance at which a 3D engine sound has faded out.</summary>
	public float maxDistance = 50f;

	private bool _volumeOn = true;
	private GameObject _listener;

	/// <summary>Makes the engine sound 3D: heard from the given object, quieter with distance. Null hears it at full volume.</summary>
	public void Set3DVolume(GameObject listener)
	{
		_listener = listener;
	}

	public void SetVolumeOn(bool on)
	{
		_volumeOn = on;
	}

	void Update()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source == null) return;
		float volume = _volumeOn ? 1f : 0f;
		if (_listener != null)
			volume *= Mathf.Clamp01(1f - Vector3.Distance(_listener.transform.position, transform.position) / maxDistance);
		source.volume = volume;
		Drivetrain drivetrain = GetComponent<Drivetrain>();
		if (drivetrain != null && drivetrain.maxRPM > 0f)
			source.pitch = 0.5f + drivetrain.rpm / drivetrain.maxRPM;
	}
}
