/*
 * Slides a button between a start and a finish position on X and/or Y. It eases toward the finish
 * while setCanMove is true and back toward the start otherwise. Being selected or static freezes
 * it where it is, and setIsSelected also swaps the selected and unselected icons.
 */
using UnityEngine;

public class ButtonMove : MonoBehaviour 
{
	[SerializeField, Header ("Buttons Layer")] private LayerMask _LayerMask;

	[SerializeField, Header ("Positions")] private float _xFinishPosition;
    [SerializeField] private float _yFinishPosition;
    [SerializeField] private float _xStartPosition;
    [SerializeField] private float _yStartPosition;

    [SerializeField] private bool _moveInX;
    [SerializeField] private bool _moveInY;

	private bool _canMove;
	private bool _isSelected;

	[SerializeField] private GameObject _icoUnselected;
	[SerializeField] private GameObject _icoSelected;


	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
		if(!_isSelected)
		{
			// Only the enabled axes are replaced, so the other coordinates keep their current
			// value.
			Vector3 pos;

            if (_canMove)
            {
                pos = transform.position;

                if (_moveInX)
                {
                    pos.x = _xFinishPosition;
                }

                if (_moveInY)
                {
                    pos.y = _yFinishPosition;
                }

                // Covers about a tenth of the remaining distance per frame at 60 fps (6/60).
                transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * 6);
            }
            else
            {
                pos = transform.position;
                if (_moveInX)
                {
                    pos.x = _xStartPosition;
                }
                if (_moveInY)
                {
                    pos.y = _yStartPosition;
                }

                transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * 6);
            }
		}
	}

	public void setCanMove(bool pValue)
	{
        _canMove = pValue;
	}

	public void setIsSelected(bool pValue)
	{
		_isSelected = pValue;

		_icoUnselected.SetActive (!pValue);
		_icoSelected.SetActive (pValue);
	}

	/// <summary>
	/// Freezes movement like setIsSelected but leaves the icons unchanged.
	/// </summary>
	public void setStatic(bool pValue)
	{
		_isSelected = pValue;
	}
}
