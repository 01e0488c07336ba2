/*
 * Runs a two-state traffic light by recoloring its red and green sprites. It switches every
 * _TimeToChange seconds through a coroutine that restarts itself.
 */
using UnityEngine;
using System.Collections;
public class TrafficLights : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer _RedLight;
    [SerializeField]
    private SpriteRenderer _GreenLight;

    [SerializeField]
    private Color _RedLightColorOFF;
    [SerializeField]
    private Color _GreenLightColorOFF;

    [SerializeField]
    private float _TimeToChange;

    private Color _RedLightColorON;
    private Color _GreenLightColorON;

    private void InitTrafficLights() {
        SetOnColors();
        Stop();
    }

    /// <summary>
    /// The ON colors are read from the sprites as they are, so the sprites must show their lit
    /// colors when this runs.
    /// </summary>
    void SetOnColors() {
        _RedLightColorON = _RedLight.color;
        _GreenLightColorON = _GreenLight.color;
    }

    /// <summary>
    /// Sets the opening state, true for green, then begins alternating after one interval.
    /// </summary>
    public IEnumerator StartSemaphore(bool pState) {
        InitTrafficLights();
        if (pState) {
            Go();
        } else {
            Stop();
        }

        yield return new WaitForSeconds(_TimeToChange);
        StartCoroutine(ChangeState());
    }

    IEnumerator ChangeState() {
        // Red at its ON color means stopped, so the next phase is go.
        if (_RedLight.color.Equals(_RedLightColorON)) {
            Go();
        } else {
            Stop();
        }
        yield return new WaitForSeconds(_TimeToChange);
        StartCoroutine(ChangeState());
    }

    private void Go() {
        _RedLight.color = _RedLightColorOFF;
        _GreenLight.color = _GreenLightColorON;
    }

    private void Stop() {
        _RedLight.color = _RedLightColorON;
        _GreenLight.color = _GreenLightColorOFF;
    }

    /// <summary>
    /// True means go, because red is not at its ON color.
    /// </summary>
    public bool GetState() {
        if (_RedLight.color.Equals(_RedLightColorON)) {
            return false;
        } else {
            return true;
        }
    }
}
