using UnityEngine;

/// <summary>
/// Raises drag smoothly between two speeds and hard-clamps speed above a maximum.
/// </summary>
public class SimpleVelocityLimiter : MonoBehaviour
{
    [SerializeField]
    private float _DragStartVelocity; // The velocity at which drag will start to increase.
    [SerializeField]
    private float _DragMaxVelocity; // The velocity at which drag will be at its maximum.
    [SerializeField]
    private float _MaxVelocity; // The absolute maximum velocity, beyond which it cannot go.
    [SerializeField]
    private float _MaxDrag = 1.0f; // The maximum drag value to be reached at maxDragVelocity.

    /// <summary>
    /// Drag goes back to this value whenever speed drops below the start threshold.
    /// </summary>
    private float _OriginalDrag; // We will store the object's initial drag in this variable, for when it goes back to normal.

	Rigidbody rb;
    private float _SqrDragStartVelocity;
    private float _SqrDragVelocityRange;
    private float _SqrMaxVelocity;

    void Awake()
    {
		rb = GetComponent<Rigidbody>();

		if(rb)
		{
        	_OriginalDrag = rb.drag; // Store the object's starting drag for reference.
        	Initialize(_DragStartVelocity, _DragMaxVelocity, _MaxVelocity, _MaxDrag); // Initialize the object.
		}
    }

    private void Initialize(float dragStartVelocity, float dragMaxVelocity, float maxVelocity, float maxDrag)
    {
        _DragStartVelocity = dragStartVelocity;
        _DragMaxVelocity = dragMaxVelocity;
        _MaxVelocity = maxVelocity;
        _MaxDrag = maxDrag;

        _SqrDragStartVelocity = dragStartVelocity * dragStartVelocity;
        // Squared values make the lerp run on squared speed, so drag rises faster near the top of
        // the range.
        _SqrDragVelocityRange = (dragMaxVelocity * dragMaxVelocity) - _SqrDragStartVelocity;
        _SqrMaxVelocity = maxVelocity * maxVelocity;
    }

    void FixedUpdate()
    {
		if(rb)
		{
	        // Get velocity.
	        Vector3 velocity = rb.velocity;

	        // Use squared magnitude because it's faster and works just as well for thresholds as the actual velocity magnitude.
	        float sqrMagnitude = velocity.sqrMagnitude;
	        if (sqrMagnitude > _SqrDragStartVelocity)
	        {
	            // If the start and maximum drag speeds are equal the divisor is zero; Clamp01 then
	            // gives 1 for any speed above them.
	            GetComponent<Rigidbody>().drag = Mathf.Lerp(_OriginalDrag, _MaxDrag, Mathf.Clamp01((sqrMagnitude - _SqrDragStartVelocity) / (_SqrDragVelocityRange)));
	            
	            // Don't blindly set velocity because we will destroy vertical velocity which is not good (gravity etc), so check for
	            // max velocity beforehand.
	            if (sqrMagnitude > _SqrMaxVelocity)
	            {
	                // Clamps the length of the whole velocity vector, including vertical speed.
	                rb.velocity = velocity.normalized * _MaxVelocity;
	            }
	        }
	        else
	        {
	            rb.drag = _OriginalDrag;
	        }
		}
    }
}
