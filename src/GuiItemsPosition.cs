/*
 * Slides this object vertically to the GUI camera's top or bottom edge each time it is enabled,
 * choosing the edge by the sign of its local y. Reposition runs as a coroutine from OnEnable;
 * RepositionExit lerps back to the y recorded when the slide began.
 */
using UnityEngine;
using System.Collections;

public class GuiItemsPosition : MonoBehaviour {


    [SerializeField]
    private bool _startInPosition;

    private bool _isMoved;
    private float _frames;
    private float _Maxframes = 1;
    private float _originalPos;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {       
        StartCoroutine(Reposition());       
        
    }

    IEnumerator Reposition()
    {
        if (!_startInPosition)
        {
            _originalPos = transform.localPosition.y;
            _frames = 0;
            while (_frames < _Maxframes)
            {
                // Unscaled time keeps the slide running while Time.timeScale is 0.
                _frames += Time.unscaledDeltaTime;
                Vector3 pos = transform.localPosition;

                // Each frame lerps from the current y with t = elapsed / _Maxframes, so it eases
                // in and lands once 1 second has passed. Mathf.Sign gives 1 for y = 0, so such an
                // item goes up; with orthographicSize 5, y = -2 targets -5.
                pos.y = Mathf.Lerp(pos.y, GuiManager.Instance.GuiCamera.orthographicSize * Mathf.Sign(pos.y), _frames / _Maxframes);

                transform.localPosition = pos;

                yield return null;
            }
        }
        else
        {
            //wait a frame so the references get loaded correctly after the disable-enable
            yield return null;
            transform.localPosition = new Vector3(transform.localPosition.x, GuiManager.Instance.GuiCamera.orthographicSize * Mathf.Sign(transform.localPosition.y), transform.localPosition.z);
        }
    }


        // Update is called once per frame
    void Update()
    {

    }

    public void Exit()
    {
        
    }

    IEnumerator RepositionExit()
    {
        _frames = 0;
        while (_frames < _Maxframes)
        {
            _frames += Time.deltaTime;
            Vector3 pos = transform.localPosition;
            
            pos.y = Mathf.Lerp(pos.y, _originalPos, _frames / _Maxframes);

            transform.localPosition = pos;

            yield return null;
        }
    }
}
