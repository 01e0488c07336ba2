using System.Collections;
using UnityEngine;

/// <summary>
/// Crash shake for the main camera. ShakeCamera starts a shake on the camera's right and up axes
/// that fades out over its duration; the CarCamerasController on the same camera adds Offset to
/// the camera's place every frame.
/// </summary>
public class CarCameras : MonoBehaviour
{
	private Vector3 _offset;
	private Coroutine _shakeRoutine;

	/// <summary>
	/// World-space shift of the camera from its place, this frame.
	/// </summary>
	public Vector3 Offset { get { return _offset; } }

	/// <summary>
	/// A new shake replaces the running one. The offset stays within half the magnitude and falls
	/// to zero at the end of the duration; speed is how fast the noise moves.
	/// </summary>
	public void ShakeCamera(float duration, float magnitude, float speed)
	{
		if (_shakeRoutine != null)
			StopCoroutine(_shakeRoutine);
		_offset = Vector3.zero;
		_shakeRoutine = StartCoroutine(Shake(duration, magnitude, speed));
	}

	IEnumerator Shake(float duration, float magnitude, float speed)
	{
		float elapsed = 0f;
		float seedX = Random.Range(-1000f, 1000f);
		float seedY = Random.Range(-1000f, 1000f);
		while (elapsed < duration)
		{
			elapsed += Time.deltaTime;
			float damper = 1f - elapsed / duration;
			float noise = speed * elapsed;
			_offset = (transform.right * (Mathf.PerlinNoise(seedX, noise) * 2f - 1f) + transform.up * (Mathf.PerlinNoise(seedY, noise) * 2f - 1f)) * magnitude * damper * 0.5f;
			yield return null;
		}
		_offset = Vector3.zero;
		_shakeRoutine = null;
	}
}
