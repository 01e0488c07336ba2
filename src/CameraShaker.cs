/*
 * Shakes the camera around its starting local position using Perlin noise that fades out over the
 * given duration. A coroutine writes a shared offset each frame, and LateUpdate applies that
 * offset along the camera's right and up axes after other Update movement. Starting a new shake
 * stops the one that is running.
 */
using System.Collections;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    private Vector3 _originalPosition;
    private Vector3 _shakeOffset;

    private Coroutine _shakeRoutine;
    private bool _isShaking;

    public bool _enabled = true;
    
    void Awake()
    {
        // The rest position is captured once, and every shake ends by returning here.
        _originalPosition = transform.localPosition;
    }

    void LateUpdate()
    {
        if (!_enabled)
            return;
        
        if (_shakeOffset.sqrMagnitude != 0)
        {
            transform.localPosition = _originalPosition + _shakeOffset.x * transform.right + _shakeOffset.y * transform.up;
        }
    }

    public void ShakeCamera(float duration, float magnitude, float speed)
    {
        if (!_enabled)
            return;

        // The stopped routine leaves its last offset in place until the new routine resets it to
        // zero.
        if (_shakeRoutine != null)
            StopCoroutine(_shakeRoutine);

        _shakeRoutine = StartCoroutine(ShakeCameraRoutine(duration, magnitude, speed));
    }

    public IEnumerator ShakeCameraRoutine(float duration, float magnitude, float speed)
    {
        _isShaking = true;
        float elapsed = 0.0f;

        // A random time start and random sample rows make each shake trace a different noise path.
        float randomStart = Random.Range(-1000.0f, 1000.0f);
        _shakeOffset = Vector3.zero;

        float randX = Random.Range(-32000.0f, 32000.0f);
        float randY = Random.Range(-32000.0f, 32000.0f);

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration; 
            // The damper falls linearly from 1 to 0. Example: halfway through, the offset on each
            // axis is at most about 0.25 × magnitude (noise mapped to ±1, then × magnitude × 0.5 ×
            // 0.5).
            float damper = 1.0f - percentComplete;
            float alpha = randomStart + speed * percentComplete;

            _shakeOffset.x = Mathf.PerlinNoise(randX, alpha) * 2 - 1;
            _shakeOffset.y = Mathf.PerlinNoise(randY, alpha) * 2 - 1;

            _shakeOffset.x *= magnitude * damper * 0.5f;
            _shakeOffset.y *= magnitude * damper * 0.5f;

            yield return null;
        }

        _shakeOffset = Vector3.zero;
        transform.localPosition = _originalPosition;
        _isShaking = false;
    }
}
