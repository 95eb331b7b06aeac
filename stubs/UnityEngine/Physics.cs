// Stand-in for the Unity engine: rigidbodies, colliders and physics queries (not simulated; queries find nothing
// unless the host says what a ray hits through Physics.RaycastHost, or queues results in Physics.Hits and Overlaps).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum PhysicMaterialCombine { Average = 0, Minimum = 2, Multiply = 1, Maximum = 3 }

    public class Rigidbody : Component
    {
        Vector3? com;
        bool sleeping;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
        /// <summary>Local centre of mass: the set value, else the origin of the body.</summary>
        public Vector3 centerOfMass { get { return com ?? Vector3.zero; } set { com = value; } }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        /// <summary>
        /// Unity recomputes the centre of mass from the attached colliders here; this stub only
        /// goes back to the body's origin.
        /// </summary>
        public void ResetCenterOfMass() { com = null; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>
        /// The transform moves at once. In Unity, MovePosition and MoveRotation take effect in the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.VelocityChange: return f;
                case ForceMode.Impulse: return f / mass;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                default: return f * Time.fixedDeltaTime / mass;
            }
        }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        /// <summary>
        /// Forces take effect at once: velocity changes during this call, and constraints are
        /// ignored. In Unity, forces are gathered and applied in the next physics step, and frozen
        /// axes are held. In Force mode the change is force × Time.fixedDeltaTime / mass; for
        /// example, 10 × 0.02 / 2 gives 0.1.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) { velocity += Change(force, mode); sleeping = false; } }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
        /// <summary>
        /// Torque is divided by mass, not by the inertia tensor as in Unity, and it is also added
        /// at once and ignores frozen rotation axes.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) { angularVelocity += Change(torque, mode); sleeping = false; } }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }
        /// <summary>Pushes away from the centre, falling off linearly to nothing at the radius (0 = no falloff).</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = worldCenterOfMass - from;
            float dist = (worldCenterOfMass - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float k = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce(d.normalized * explosionForce * k, mode);
        }
        public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass); }
        public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        /// <summary>
        /// A body only sleeps through Sleep here. Unity also puts bodies to sleep on its own when
        /// they slow below a threshold.
        /// </summary>
        public bool IsSleeping() { return sleeping; }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public class Collider : Component
    {
        bool enabledValue = true;
        PhysicMaterial sharedMat;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(true); } }
        public PhysicMaterial sharedMaterial { get { return sharedMat; } set { sharedMat = value; } }
        /// <summary>Like Unity: reading gives this collider its own copy of the shared material.</summary>
        public PhysicMaterial material
        {
            get
            {
                if (sharedMat == null) sharedMat = new PhysicMaterial("Default (Instance)");
                else if (!sharedMat.name.EndsWith(" (Instance)"))
                    sharedMat = new PhysicMaterial(sharedMat.name + " (Instance)")
                    {
                        dynamicFriction = sharedMat.dynamicFriction, staticFriction = sharedMat.staticFriction, bounciness = sharedMat.bounciness,
                        frictionCombine = sharedMat.frictionCombine, bounceCombine = sharedMat.bounceCombine
                    };
                return sharedMat;
            }
            set { sharedMat = value; }
        }
        /// <summary>Local-space centre and size of the shape.</summary>
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
        /// <summary>World axis-aligned box around the transformed local box.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 c = LocalCenter, e = LocalSize * 0.5f;
                var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
                // All eight corners of the local box are transformed. For a rotated sphere or
                // capsule, this gives a looser box than Unity, which bounds the shape itself.
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
        /// <summary>
        /// Both methods give the closest point on the world box from bounds, not on the collider's
        /// real shape as in Unity.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
        /// <summary>
        /// This always misses. Unity tests the ray against this collider's shape.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * (2f * radius); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize
        {
            get
            {
                Vector3 s = Vector3.one * (2f * radius);
                s[direction] = Mathf.Max(height, 2f * radius);
                return s;
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override Vector3 LocalCenter { get { return sharedMesh != null ? sharedMesh.bounds.center : Vector3.zero; } }
        internal override Vector3 LocalSize { get { return sharedMesh != null ? sharedMesh.bounds.size : Vector3.zero; } }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip { get; set; }
        public float extremumValue { get; set; }
        public float asymptoteSlip { get; set; }
        public float asymptoteValue { get; set; }
        public float stiffness { get; set; }
    }

    public struct WheelHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 forwardDir { get; set; }
        public Vector3 sidewaysDir { get; set; }
        public float force { get; set; }
        public float forwardSlip { get; set; }
        public float sidewaysSlip { get; set; }
    }

    public class WheelCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
        public WheelFrictionCurve forwardFriction { get; set; } = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
        public WheelFrictionCurve sidewaysFriction { get; set; } = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        /// <summary>Not simulated: the value the host sets (0 by default).</summary>
        public float rpm { get; set; }
        /// <summary>
        /// The wheel is never grounded and never reports a ground hit in this stub; Unity reports
        /// the wheel's contact with the ground.
        /// </summary>
        public bool isGrounded { get { return false; } }
        public float mass { get; set; } = 20f;
        public float sprungMass { get; set; }
        public float wheelDampingRate { get; set; } = 0.25f;
        public float forceAppPointDistance { get; set; }
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return new Vector3(0f, 2f * radius, 2f * radius); } }
        public bool GetGroundHit(out WheelHit hit) { hit = default(WheelHit); return false; }
        /// <summary>The wheel hangs at its suspension's rest position below the centre, turned by steerAngle about the body's up.</summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.TransformPoint(center) - transform.up * (suspensionDistance * (1f - suspensionSpring.targetPosition));
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }
        /// <summary>
        /// This does nothing here; in Unity it sets the vehicle sub-stepping.
        /// </summary>
        public void ConfigureVehicleSubsteps(float speedThreshold, int stepsBelowThreshold, int stepsAboveThreshold) { }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Vector2 textureCoord { get; set; }
        public int triangleIndex { get; set; }
        /// <summary>As in Unity: the hit rigidbody's transform, else the collider's.</summary>
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
        {
            this.point = point; this.normal = normal; this.thisCollider = thisCollider; this.otherCollider = otherCollider; this.separation = separation;
        }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
        public float separation { get; set; }
    }

    /// <summary>Host side: tests build one (public constructor/setters) and pass it to OnCollision* themselves.</summary>
    public class Collision
    {
        public Collision() { }
        public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.collider = collider; this.relativeVelocity = relativeVelocity; this.contacts = contacts;
        }
        public Collider collider { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public Vector3 impulse { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint GetContact(int index) { return contacts[index]; }
        public int GetContacts(ContactPoint[] into) { int n = Math.Min(into.Length, contacts.Length); Array.Copy(contacts, into, n); return n; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    /// <summary>Not simulated: queries find nothing (unless the host answers them) and the settings hold their values.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool autoSimulation { get; set; } = true;
        public static bool autoSyncTransforms { get; set; }
        public static float defaultContactOffset { get; set; } = 0.01f;
        public static float bounceThreshold { get; set; } = 2f;
        public static int defaultSolverIterations { get; set; } = 6;
        public static int defaultSolverVelocityIterations { get; set; } = 1;
        public static QueryTriggerInteraction queriesHitTriggers { get; set; } = QueryTriggerInteraction.Collide;
        /// <summary>Host side: stands in for the scene's colliders in Raycast and OverlapSphere; unset (after Engine.Reset), they find nothing.</summary>
        public static Func<Ray, float, int, RaycastHit?> RaycastHost;
        public static Func<Vector3, float, int, Collider[]> OverlapSphereHost;
        /// <summary>
        /// Neither method steps or syncs anything, unlike Unity.
        /// </summary>
        public static void Simulate(float step) { }
        public static void SyncTransforms() { }
        /// <summary>Host side: what the next Raycast(..., out hit, ...) calls report, one each; when empty they find nothing.</summary>
        public static readonly Queue<RaycastHit> Hits = new Queue<RaycastHit>();
        /// <summary>Host side: what the next OverlapSphere calls report, one each; when empty they find nothing.</summary>
        public static readonly Queue<Collider[]> Overlaps = new Queue<Collider[]>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
        /// <summary>
        /// The trigger argument q is ignored, unlike Unity. The layer mask only reaches
        /// RaycastHost. A queued hit is used first, and one with a null collider counts as a miss.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) 
        {
            if (Hits.Count > 0) { hitInfo = Hits.Dequeue(); return hitInfo.collider != null; }
            RaycastHit? h = RaycastHost != null ? RaycastHost(ray, maxDistance, layerMask) : null;
            hitInfo = h ?? default(RaycastHit);
            return h.HasValue;
        }
        /// <summary>
        /// The RaycastAll, SphereCast and SphereCastAll overloads always find nothing. They consult
        /// neither Hits nor RaycastHost, unlike Unity, which tests the scene.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return new RaycastHit[0]; }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { hitInfo = default(RaycastHit); return false; }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { hitInfo = default(RaycastHit); return false; }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return new RaycastHit[0]; }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return new RaycastHit[0]; }
        /// <summary>
        /// The trigger argument is ignored here, unlike Unity.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return Overlaps.Count > 0 ? Overlaps.Dequeue() : OverlapSphereHost != null ? OverlapSphereHost(position, radius, layerMask) : new Collider[0]; }
        /// <summary>
        /// OverlapCapsule, OverlapBox and CheckSphere always find nothing. They ignore Overlaps and
        /// OverlapSphereHost, even where OverlapSphere would report colliders.
        /// </summary>
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return new Collider[0]; }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return new Collider[0]; }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { return false; }
        /// <summary>
        /// Collision ignoring is not recorded in this stub, unlike Unity.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
    }
}
