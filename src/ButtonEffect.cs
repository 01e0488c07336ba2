/*
 * Gives a sprite button touch feedback. Each frame it raycasts every touch from the camera named
 * _cameraName, and when the ray hits this object it plays a click sound once per press and either
 * tints the sprite or starts a scale-up driven by ACInicio. Update runs the scale animations from
 * flags, with the start curve taking priority over the end curve. Both animations share one timer
 * and can also drive a lens flare's brightness from ACLens. Start has to run first, because it
 * captures the original scale and the curve lengths that bound the timers; other scripts can
 * trigger the animations and read back their length.
 */
using UnityEngine;

public class ButtonEffect : MonoBehaviour
{
    /// <summary>
    /// Update polls these flags. The start animation runs while the first is set, and the end
    /// animation runs only when the second is set and the first is not.
    /// </summary>
    private bool _ActivarScaleInicio = false;
    private bool _ActivarScaleFin = false;
    /// <summary>
    /// Time of ACInicio's last keyframe, read in Start. It stays 0 for an empty curve, so the start
    /// animation then ends on its first frame.
    /// </summary>
    private float _MaxTimerAnim = 0f;
    private float _MaxTimerAnimEnd = 0f;
    private float _TimerAnim = 0f;
    private float _TimerAnimEnd = 0f;
    /// <summary>
    /// LocalScale captured in Start. Each animation frame multiplies it by a curve value, and
    /// OnDisable and the end of AnimarFin restore it.
    /// </summary>
    private Vector3 _ScalaOriginal;


    /// <summary>
    /// Only a camera whose name equals this string is used for the touch raycasts.
    /// </summary>
    [SerializeField] private string _cameraName = string.Empty;
    [SerializeField] private bool _sound = true;
    [SerializeField] private AnimationCurve ACInicio;
    [SerializeField] private AnimationCurve ACFin;
    [SerializeField] private GameObject _pos;
    [SerializeField] private bool _EscalarX = false;
    [SerializeField] private bool _EscalarY = false;

    [SerializeField] private bool _conFlare = false;
    [SerializeField] private AnimationCurve ACLens;
    [SerializeField] private LensFlare _flare;


    [SerializeField] private bool _ActivarEfectoColor = false;
    private SpriteRenderer _Sprite = null;
    private Color _OrigColor;
    [SerializeField] private Color _Cambio_Color;

    private bool _yaEscalo = false;
    /// <summary>
    /// Set when a touch misses the button or the object is disabled; the next Update restores the
    /// original sprite color and clears it.
    /// </summary>
    [SerializeField] private bool _pointerUp = false;

    private float _posY;

    private bool pressButton;

    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] private AudioClip _audioClick;
    /// <summary>
    /// Keeps the click sound from repeating while a touch moves over the button; it is cleared when
    /// a touch ends.
    /// </summary>
    private bool _playSound;

    // Use this for initialization
    void Start()
    {
        _pointerUp = false;
        _ScalaOriginal = this.transform.localScale;

        // The last keyframe's time is taken as the curve's duration, e.g. a curve ending at key
        // time 0.3 gives a 0.3 s animation.
        if (ACInicio.length > 0)
        {
            Keyframe f = ACInicio[ACInicio.length - 1];
            _MaxTimerAnim = f.time;
        }

        if (ACFin.length > 0)
        {
            Keyframe f2 = ACFin[ACFin.length - 1];
            _MaxTimerAnimEnd = f2.time;
        }


        setFlareValues();

        // An assigned _renderer overrides the SpriteRenderer on this object. If neither exists,
        // _Sprite stays null and the color code skips it.
        if (_ActivarEfectoColor)
        {
            if (_renderer == null)
            {
                _Sprite = GetComponent<SpriteRenderer>();
            }
            else
            {
                _Sprite = _renderer;
            }

            if (_Sprite != null)
            {
                _OrigColor = _Sprite.material.color;
            }
        }

        if(_audioClick == null)
        {
            // Falls back to the shared touch sound from PrefabsList.
            _audioClick = PrefabsList.Instance.TouchSFX;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (_pos != null)
        {
            ConPosicionFija();
        }

        if (_ActivarScaleInicio)
        {
            AnimarInicio();
        }

        // The end animation waits while the start animation is active, so the two never write the
        // scale in the same frame.
        if (_ActivarScaleFin && !_ActivarScaleInicio)
        {
            AnimarFin();
        }

        if (_ActivarEfectoColor)
        {
            EfectoGris();
        }

        // EfectoGris tints on press and EfectoEscala starts the scale-up on press; both run if the
        // color option and a scale axis are both on.
        if (_EscalarX || _EscalarY)
        {
            EfectoEscala();
        }

        // Deferred color reset requested by a missed touch or by OnDisable.
        if (_pointerUp)
        {
            if(_Sprite)
            {
                _Sprite.color = _OrigColor;
            }
            _pointerUp = false;
        }
    }


    void OnDisable()
    {
        // Puts back the captured scale so the button is not left mid-animation; the zero check
        // skips a scale that Start never captured.
        if (transform.localScale != _ScalaOriginal && _ScalaOriginal != new Vector3(0f, 0f, 0f))
        {
            transform.localScale = _ScalaOriginal;
        }
        _pointerUp = true;
    }

    /// <summary>
    /// Agarrar una pos y fijar el boton alli
    /// </summary>
    private void ConPosicionFija()
    {
        transform.position = _pos.transform.position;
    }

    private void AnimarInicio()
    {
        // Dividing by timeScale cancels slow motion, e.g. a 0.02 s frame at timeScale 0.5 gives
        // deltaTime 0.01, which adds 0.02 here.
        _TimerAnim += Time.deltaTime / Time.timeScale;

        // Past the curve length the flag and timer reset but the last evaluated scale stays in
        // place.
        if (_TimerAnim <= _MaxTimerAnim)
        {
            Vector3 Escala = _ScalaOriginal;

            // With both axes the whole vector scales, z included. With one axis the other keeps
            // its size, e.g. a value of 1.2 on X alone turns (1,1,1) into (1.2,1,1.2).
            if (_EscalarX && _EscalarY)
            {
                Escala = _ScalaOriginal * ACInicio.Evaluate(_TimerAnim);
            }
            else if (_EscalarX)
            {
                Escala = _ScalaOriginal * ACInicio.Evaluate(_TimerAnim);
                Escala = new Vector3(Escala.x, _ScalaOriginal.y, Escala.z);
            }
            else if (_EscalarY)
            {
                Escala = _ScalaOriginal * ACInicio.Evaluate(_TimerAnim);
                Escala = new Vector3(_ScalaOriginal.x, Escala.y, Escala.z);
            }

            this.transform.localScale = Escala;

            // _flare must be assigned when _conFlare is set.
            if (_conFlare)
            {
                _flare.brightness = ACLens.Evaluate(_TimerAnim);
            }
        }
        else
        {
            _ActivarScaleInicio = false;
            _TimerAnim = 0f;
        }
    }

    private void AnimarFin()
    {
        // The end animation is timed against _MaxTimerAnimEnd, the length of ACFin.
        _TimerAnim += Time.deltaTime / Time.timeScale;

        if (_TimerAnim <= _MaxTimerAnimEnd)
        {
            Vector3 Escala = _ScalaOriginal;

            if (_EscalarX && _EscalarY)
            {

                Escala = _ScalaOriginal * ACFin.Evaluate(_TimerAnim);
            }
            else if (_EscalarX)
            {
                Escala = _ScalaOriginal * ACFin.Evaluate(_TimerAnim);
                Escala = new Vector3(Escala.x, _ScalaOriginal.y, Escala.z);
            }
            else if (_EscalarY)
            {
                Escala = _ScalaOriginal * ACFin.Evaluate(_TimerAnim);
                Escala = new Vector3(_ScalaOriginal.x, Escala.y, Escala.z);
            }


            this.transform.localScale = Escala;

            if (_conFlare)
            {
                _flare.brightness = ACLens.Evaluate(_TimerAnim);
            }
        }
        else
        {
            // Unlike the start animation, finishing snaps back to the original scale.
            _ActivarScaleFin = false;
            _TimerAnim = 0f;
            transform.localScale = _ScalaOriginal;
        }
    }


    private void EfectoGris()
    {
        // Began and Moved both re-run the hit test, so sliding onto or off the button updates the
        // tint; Ended restores the color and re-arms the click sound.
        foreach (Touch touch in Input.touches)
        {
            Vector3 touchPosition = Vector3.zero;
            touchPosition.x = touch.position.x;
            touchPosition.y = touch.position.y;
            if (touch.phase == TouchPhase.Began)
            {
                OnPointerDown(touchPosition);
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                OnPointerDown(touchPosition);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                if (_Sprite) _Sprite.color = _OrigColor;
                _playSound = false;
            }
        }
    }
    private void OnPointerMove(Vector3 position)
    {
        float posMouse = (position.y - _posY) * 0.011f;

        if (posMouse > 0.255f || posMouse < -0.25f)
        {
            _Sprite.color = _OrigColor;
        }
    }
    private void OnPointerDown(Vector3 position)
    {

        // Every camera with a matching name is tested. The ray reaches 40 units and needs a
        // collider on this object to count as a hit.
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.name == _cameraName)
            {
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(cam.ScreenPointToRay(position), out hit, 40f))
                {
                    GameObject button = hit.transform.gameObject;
                    if (button == this.gameObject)
                    {
                        if(!_playSound && _sound)
                        {
                            SoundManager.Instance.PlaySoundInterface(_audioClick);
                            _playSound = true;
                        }
                        _pointerUp = false;
                        if (_Sprite) _Sprite.color = _Cambio_Color;

                    }
                    else
                    {
                        // Hitting another object means the touch is off this button, so the tint
                        // is cleared.
                        _pointerUp = true;
                        if (_Sprite) _Sprite.color = _OrigColor;
                    }

                }
                else
                {
                    _pointerUp = true;
                    if (_Sprite) _Sprite.color = _OrigColor;
                }
            }
        }
    }

    private void EfectoEscala()
    {
        foreach (Touch touch in Input.touches)
        {
            Vector3 touchPosition = Vector3.zero;
            touchPosition.x = touch.position.x;
            touchPosition.y = touch.position.y;

            // Began and Moved both start the scale-up when the touch is over this button; Ended
            // only re-arms the sound.
            if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
            {
                OnPointerDownEscala(touchPosition);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                _playSound = false;
            }
        }
    }

    private void OnPointerDownEscala(Vector3 position)
    {
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.name == _cameraName)
            {
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(cam.ScreenPointToRay(position), out hit, 40f))
                {
                    GameObject button = hit.transform.gameObject;
                    if (button == this.gameObject)
                    {
                        if (!_playSound && _sound)
                        {
                            SoundManager.Instance.PlaySoundInterface(_audioClick);
                            _playSound = true;
                        }
                        _pointerUp = false;
                        _ActivarScaleInicio = true;

                    }
                    else
                    {
                        // A touch on another object cancels a pending end animation, while a ray
                        // that hits nothing changes no state here.
                        _pointerUp = true;
                        _ActivarScaleFin = false;
                    }
                }
            }
        }
    }

    private void setFlareValues()
    {
        if (_conFlare)
        {
            _flare.brightness = 0f;
        }
    }

    /// <summary>
    /// Returns the length in scaled seconds, e.g. a 0.3 curve at timeScale 0.5 returns 0.15.
    /// </summary>
    public float setAnimacionBoton(bool val)
    {
        _ActivarScaleInicio = val;
        return _MaxTimerAnim * Time.timeScale;
    }

    /// <summary>
    /// The returned length works the same way, but the end animation only plays once the start flag
    /// is clear.
    /// </summary>
    public float setAnimacionBotonEnd(bool val)
    {
        _ActivarScaleFin = val;
        return _MaxTimerAnimEnd * Time.timeScale;
    }

    /// <summary>
    /// The timer keeps its value, which is 0 after any finished animation.
    /// </summary>
    public void Scale()
    {
        _ActivarScaleInicio = true;
    }

    /// <summary>
    /// Only the stored original color changes; it shows the next time that color is restored.
    /// </summary>
    public void SetMaxAlpha(float a)
    {
        _OrigColor.a = a;
    }
}
