/*
 * Switches a body's child rigidbodies and colliders between animated and physics-driven ragdoll
 * modes. Awake gathers them and starts in kinematic mode with the colliders off.
 */
using UnityEngine;

public class AnimatorToRagdoll : MonoBehaviour
{
    private Rigidbody[] childRigidBodies;
    private Collider[] childCollider;

    void Awake()
    {
        childRigidBodies = GetComponentsInChildren<Rigidbody>();
        childCollider = GetComponentsInChildren<Collider>();

        SetChildRigidBodiesKinimatic(true);
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Passing true makes each body kinematic and disables and deactivates each collider's object.
    /// Passing false does the reverse, so physics drives the ragdoll.
    /// </summary>
    public void SetChildRigidBodiesKinimatic(bool isKinematic)
    {
        if (childRigidBodies != null)
        {
            foreach (Rigidbody childRigidBody in childRigidBodies)
            {
                childRigidBody.isKinematic = isKinematic;
            }
        }
        if (childCollider != null)
        {
            foreach (Collider childCol in childCollider)
            {
                childCol.enabled = !isKinematic;
                childCol.gameObject.SetActive(!isKinematic);
            }
        }
    }
}
