/*
 * Fades the attached sprite in and out without end: a one-second countdown drives alpha down while
 * hiding and up while showing, and when it runs out the direction flips.
 */
using UnityEngine;

public class ButtonFadeEffect : MonoBehaviour
{

    private float _time;
    private bool _hide;

    private SpriteRenderer _renderer;
    private float _maxTime = 1f;

    // Use this for initialization
    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        updateColor();
    }

    private void updateColor()
    {
        if (_time > 0)
        {
            // Alpha equals the remaining time, so with _maxTime 1 it spans 0 to 1, and unscaled
            // time keeps it running while timeScale is 0.
            _time -= Time.unscaledDeltaTime;

            Color color = _renderer.color;
            if (_hide)
            {
                color.a = _time;
            }
            else
            {
                color.a = 1f - _time;
            }

            _renderer.color = color;
        }
        else
        {
            _time = _maxTime;
            _hide = !_hide;
        }
    }
}
