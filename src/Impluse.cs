/*
 * Applies one-time impulses to the attached Rigidbody when the component wakes. These are a
 * world-space force and torque plus a local-space force and torque, each read from serialized
 * fields that default to zero.
 */
using UnityEngine;

namespace Lorderix
{
    [RequireComponent(typeof(Rigidbody))]
    public class Impluse : MonoBehaviour
    {
        [SerializeField]
        Vector3 force;
        [SerializeField]
        Vector3 relativeForce;
        [SerializeField]
        Vector3 torque;
        [SerializeField]
        Vector3 relativeTorque;

        void Awake()
        {
            var rigidBody = this.GetComponent<Rigidbody>();
            rigidBody.AddForce(force, ForceMode.Impulse);
            rigidBody.AddRelativeForce(relativeForce, ForceMode.Impulse);
            rigidBody.AddTorque(torque, ForceMode.Impulse);
            rigidBody.AddRelativeTorque(relativeTorque, ForceMode.Impulse);
        }
    }
}
