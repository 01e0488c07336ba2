using BxLib.BxAds.CrossPromotion;
using UnityEngine;

/// <summary>
/// Controlador de cartelera individual.
/// </summary>
public class CarteleraController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _renderer;
    [SerializeField]
    private SpriteRenderer _renderer2;
    [SerializeField]
    private TextMesh _text;
    [SerializeField]
    private TextMesh _text2;

    private CartelerasManager _manager;

    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Cambio de datos del Renderer de la cartelera.
    /// </summary>
    public void SetAd(Sprite pSprite, string pText)
    {
        // Both faces of the board show the same sprite and text.
        _renderer.sprite = pSprite;
        _renderer2.sprite = pSprite;
        _text.text = pText;
        _text2.text = pText;
    }

    private void OnDestroy()
    {
    }
}
