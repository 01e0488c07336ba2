/*
 * Fades a mesh glow by the car's distance. The tint alpha eases toward distance divided by a
 * range, capped at 0.5, so the glow is faint near the car and strongest far away.
 */
using UnityEngine;

public class GlowController : MonoBehaviour {

	[SerializeField]
	private bool _isParkZone;
	private float alpha;
	private Transform _carTransform;
	private float _maxDistance = 200;

	private Material _glow;

	// Use this for initialization
	void Start () {
	
		if(Game.Instance != null)
		{
			_carTransform = Game.Instance.CarGameObject.transform;
			_glow = GetComponent<MeshRenderer>().material;
			if(_isParkZone) _maxDistance = 50;
			setColor(0);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(_carTransform != null)
		{
			// For example, a park zone 20 units away targets 20/50 = 0.4.
			alpha = Mathf.Lerp(alpha, Mathf.Clamp(Vector3.Distance(transform.position, _carTransform.position)/_maxDistance,0,0.5f), Time.deltaTime * 5);
			setColor(alpha);
		}
	}
	
	void setColor(float alpha)
	{
		Color color = _glow.GetColor("_TintColor");
		color.a = alpha;
		_glow.SetColor("_TintColor",color);
	}
}
