/*
 * Toggles a store button between a raised and a lowered state. agrandar and achicar swap the
 * sprite and set a flag, and every frame Update eases the scale, depth and active icon's alpha
 * toward that state's targets. Awake caches the icon renderers that Escalar reads.
 */
using UnityEngine;

public class ButtonEffectStore : MonoBehaviour {
	GameObject _btnPressed;
    [SerializeField] private GameObject icono_activo;
    [SerializeField] private GameObject icono_inactivo;

    [SerializeField] private Sprite _active;
    [SerializeField] private Sprite _desactive;

    [SerializeField] private SpriteRenderer _spRenderer;
    private SpriteRenderer _spIconoActivo;
    private SpriteRenderer _spIconoInactivo;


    private bool _achicar;		//  si achicar = false,. agranda, si _achicar = true, achica

	/// <summary>
	/// The raised state is 5% larger and sits at z -2; the lowered state is unit size at z -1.5.
	/// </summary>
	private Vector3 _sizeGrande = new Vector3 (1.05f, 1.05f, 1.05f);
	private Vector3 _sizeChico = new Vector3 (1f, 1f, 1f);

    private void Awake()
    {
        _spIconoActivo = icono_activo.GetComponent<SpriteRenderer>();
        _spIconoInactivo = icono_inactivo.GetComponent<SpriteRenderer>();
    }
    // Use this for initialization
    void Start ()
    {
        icono_inactivo.SetActive(false);
        icono_activo.SetActive(true);
    }
	
	// Update is called once per frame
	void Update ()
    {
        Escalar();
	}
   
    public void agrandar()
    {	
        _achicar = false;
        _spRenderer.sprite = _active;
    }

    public void achicar()
    {
        _achicar = true;
        _spRenderer.sprite = _desactive;
    }

    private void Escalar()
    {
        if (_achicar)
        {
            // Lerping by deltaTime*10 covers about a sixth of the remaining gap per frame at 60
            // fps, an exponential ease that never lands exactly on the target.
            transform.localScale = Vector3.Lerp(transform.localScale, _sizeChico, Time.deltaTime * 10);
            transform.localPosition = Vector3.Lerp(transform.localPosition,
                new Vector3(transform.localPosition.x, transform.localPosition.y, -1.5f), Time.deltaTime * 10);
            // The active icon stays on in both states; only its alpha differs, 0.5 lowered and 1
            // raised.
            icono_activo.SetActive(true);
            Color ia = _spIconoActivo.color;
            ia.a = Mathf.Lerp(ia.a, 0.5f, Time.deltaTime * 10);
            _spIconoActivo.color = ia;
        }
        else
        {
            transform.localScale = Vector3.Lerp(transform.localScale, _sizeGrande, Time.deltaTime * 10);
            transform.localPosition = Vector3.Lerp(transform.localPosition,
                new Vector3(transform.localPosition.x, transform.localPosition.y, -2f), Time.deltaTime * 10);
            icono_activo.SetActive(true);
            Color ia = _spIconoActivo.color;
            ia.a = Mathf.Lerp(ia.a, 1f, Time.deltaTime * 10);
            _spIconoActivo.color = ia;
        }
    }
}
