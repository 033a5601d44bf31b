// Stand-in for the engine's Rigidbody (no engine is served here): a body moved by Physics in the fixed step.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        Vector3 acceleration, velocityChange, angularAcceleration, angularVelocityChange;

        /// <summary>
        /// Writes the transform at once; Unity's Rigidbody.position setter reaches the transform
        /// only after the next physics step.
        /// </summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => Add(ref acceleration, ref velocityChange, force, mass, mode);

        /// <summary>
        /// The body turns as a solid sphere of its sphere collider's radius (0.5 without one).
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // A single scalar inertia from a sphere; Unity derives a per-axis inertia tensor from
            // all the body's colliders.
            float r = GetComponent<SphereCollider>() is SphereCollider s ? s.worldRadius : 0.5f;
            Add(ref angularAcceleration, ref angularVelocityChange, torque, 0.4f * mass * r * r, mode);
        }

        static void Add(ref Vector3 perSecond, ref Vector3 now, Vector3 amount, float inertia, ForceMode mode)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
                amount /= inertia;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
                perSecond += amount;
            else
                now += amount;
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += ((useGravity ? Physics.gravity : Vector3.zero) + acceleration) * dt + velocityChange;
                velocity *= 1f / (1f + drag * dt);
                angularVelocity *= 1f / (1f + angularDrag * dt);
                angularVelocity = Vector3.ClampMagnitude(angularVelocity + angularAcceleration * dt + angularVelocityChange, maxAngularVelocity);
                position += velocity * dt;
                rotation = Quaternion.Normalize(Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * rotation);
            }
            acceleration = velocityChange = angularAcceleration = angularVelocityChange = Vector3.zero;
        }
    }
}
