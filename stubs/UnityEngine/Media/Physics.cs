// Stand-in of UnityEngine.Rigidbody, Rigidbody2D and MeshFilter (engine stand-in): forces (mass 1) add up to held velocities; no simulation.
namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse = 1
    }

    public enum ForceMode2D
    {
        Impulse = 1
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
        /// <summary>
        /// The force is added as if in world space, whereas Unity first turns a relative force by
        /// the body's rotation.
        /// </summary>
        public void AddRelativeForce(Vector3 force, ForceMode mode) { velocity += force; }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += torque; }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { angularVelocity += torque; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force; }
        public void AddRelativeForce(Vector2 force, ForceMode2D mode) { velocity += force; }
        public void AddTorque(float torque, ForceMode2D mode) { angularVelocity += torque; }
    }

    public class MeshFilter : Component
    {
    }
}
