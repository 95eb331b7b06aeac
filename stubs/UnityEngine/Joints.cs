// Stand-in for the Unity engine: joints (not simulated; they keep the values set on them).
namespace UnityEngine
{
    public enum ConfigurableJointMotion { Locked, Limited, Free }
    public enum JointProjectionMode { None, PositionAndRotation }

    public class Joint : Component
    {
        Vector3 connAnchor;
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
        public bool autoConfigureConnectedAnchor { get; set; } = true;
        /// <summary>While autoConfigureConnectedAnchor is on, the anchor's place in the connected body's space (or in the world).</summary>
        public Vector3 connectedAnchor
        {
            get
            {
                if (!autoConfigureConnectedAnchor) return connAnchor;
                Vector3 w = transform.TransformPoint(anchor);
                return connectedBody != null ? connectedBody.transform.InverseTransformPoint(w) : w;
            }
            set { connAnchor = value; }
        }
        public float breakForce { get; set; } = Mathf.Infinity;
        public float breakTorque { get; set; } = Mathf.Infinity;
        public bool enableCollision { get; set; }
        public bool enablePreprocessing { get; set; } = true;
        public float massScale { get; set; } = 1f;
        public float connectedMassScale { get; set; } = 1f;
        /// <summary>
        /// Always zero here, and so is currentTorque below, since nothing is simulated. Unity
        /// reports the force and torque the joint applied in the last physics step.
        /// </summary>
        public Vector3 currentForce { get { return Vector3.zero; } }
        public Vector3 currentTorque { get { return Vector3.zero; } }
    }

    public class FixedJoint : Joint { }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
        public JointProjectionMode projectionMode { get; set; }
        public float projectionDistance { get; set; } = 0.1f;
        public float projectionAngle { get; set; } = 180f;
        public Vector3 secondaryAxis { get; set; } = Vector3.up;
        public Vector3 targetPosition { get; set; }
        public Quaternion targetRotation { get; set; } = Quaternion.identity;
    }
}
