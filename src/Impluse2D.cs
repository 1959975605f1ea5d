/*
 * Applies one-time impulses to the attached Rigidbody2D when the component wakes; the torque is a
 * single float because 2D bodies rotate about only one axis.
 */
using UnityEngine;

namespace Lorderix
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Impluse2D : MonoBehaviour
    {
        [SerializeField]
        Vector2 force;
        [SerializeField]
        Vector2 relativeForce;
        [SerializeField]
        float torque;

        void Awake()
        {
            var rigidBody = this.GetComponent<Rigidbody2D>();
            rigidBody.AddForce(force, ForceMode2D.Impulse);
            rigidBody.AddRelativeForce(relativeForce, ForceMode2D.Impulse);
            rigidBody.AddTorque(torque, ForceMode2D.Impulse);
        }
    }
}
