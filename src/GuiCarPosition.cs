/*
 * Keeps five camera anchor transforms for the car customization view (spoiler, exhausts, wheels,
 * paint, engine). Start opens GuiCarSelection and records each anchor's world position. Every
 * getter first puts all five anchors back at those recorded positions and then returns the
 * requested one. This undoes any movement since Start. The getters therefore rely on Start having
 * already run.
 */
using UnityEngine;

public class GuiCarPosition : MonoBehaviour {

    [SerializeField]
    private Transform _camSpoilerPosition;
    private Vector3 _camSpoilerWorldPosition;

    [SerializeField]
    private Transform _camExhaustsPosition;
    private Vector3 _camExhaustsWorldPosition;

    [SerializeField]
    private Transform _camWheelsPosition;
    private Vector3 _camWheelsWorldPosition;

    [SerializeField]
    private Transform _camPaintPosition;
    private Vector3 _camPaintWorldPosition;

    [SerializeField]
    private Transform _camEnginePosition;
    private Vector3 _camEngineWorldPosition;

    void Start () {

	    GuiManager.Instance.ChangeGui("GuiCarSelection");
        _camSpoilerWorldPosition = _camSpoilerPosition.transform.position;
        _camExhaustsWorldPosition = _camExhaustsPosition.transform.position;
        _camWheelsWorldPosition = _camWheelsPosition.transform.position;
        _camPaintWorldPosition = _camPaintPosition.transform.position;
        _camEngineWorldPosition = _camEnginePosition.transform.position;
	}
	
	void Update () 
    {
	}

    void OnDestroy()
    {
    }

    private void repositionTransforms()
    {
        // All five anchors are reset on every getter call, not just the one requested. Only
        // position is restored, not rotation.
        _camSpoilerPosition.transform.position = _camSpoilerWorldPosition;
        _camExhaustsPosition.transform.position = _camExhaustsWorldPosition;
        _camWheelsPosition.transform.position = _camWheelsWorldPosition;
        _camPaintPosition.transform.position = _camPaintWorldPosition;
        _camEnginePosition.transform.position = _camEngineWorldPosition;
    }

    public Transform getCamSpoiler()
    {
        repositionTransforms();
        return _camSpoilerPosition;
    }

    public Transform getCamExhausts()
    {
        repositionTransforms();
        return _camExhaustsPosition;
    }

    public Transform getCamWheel()
    {
        repositionTransforms();
        return _camWheelsPosition;
    }

    public Transform getCamPaint()
    {
        repositionTransforms();
        return _camPaintPosition;
    }

    public Transform getCamEngine()
    {
        repositionTransforms();
        return _camEnginePosition;
    }

}
