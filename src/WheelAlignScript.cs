/*
 * Holds inspector references to a wheel collider and a slip prefab; its Update does nothing.
 */
using UnityEngine;



public class WheelAlignScript : MonoBehaviour
{
    [SerializeField]
    private WheelCollider _CorrespondingCollider;
    [SerializeField]
    private GameObject _SlipPrefab;
    [SerializeField]
    private float _RotationValue;
    private Vector3 _lastPos;


    void Update()
    {
    }
}
