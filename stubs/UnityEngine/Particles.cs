// Stand-in for the Unity engine: particle systems (nothing is simulated; modules write through to their system).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 velocity { get; set; }
        public Component colliderComponent { get; set; }
    }

    public class ParticleSystem : Component
    {
        enum State { Initial, Playing, Paused, Stopped }
        State state;
        int count;
        // main
        bool playOnAwakeV = true, loopV = true;
        float durationV = 5f, simSpeed = 1f;
        int maxParticlesV = 1000;
        Transform customSpace;
        MinMaxCurve startSpeedV = 5f, startSizeV = 1f, startLifetimeV = 5f;
        MinMaxGradient startColorV = Color.white;
        // emission
        bool emissionOn = true;
        MinMaxCurve rateTime = 10f, rateDistance = 0f;
        // shape
        bool shapeOn = true;
        Vector3 shapeRot, shapePos, shapeScale = Vector3.one;
        // collision
        bool collisionOn;
        MinMaxCurve bounceV = 1f, dampenV = 0f;

        /// <summary>Before any Play/Stop, the system plays if playOnAwake and its object is active.</summary>
        public bool isPlaying { get { return state == State.Playing || (state == State.Initial && playOnAwakeV && gameObject.activeInHierarchy); } }
        public bool isEmitting { get { return isPlaying && emissionOn; } }
        public bool isPaused { get { return state == State.Paused; } }
        public bool isStopped { get { return !isPlaying && !isPaused && count == 0; } }
        public int particleCount { get { return count; } }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) if (p.isPlaying || p.count > 0) return true;
            return false;
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
        public void Play() { Play(true); }
        /// <summary>
        /// Play only changes the state in this stub, so no particles are ever emitted and
        /// particleCount keeps whatever Emit set, unlike Unity, where a playing system emits at its
        /// emission rate.
        /// </summary>
        public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.state = State.Playing; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.state = State.Paused; }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                // With StopEmitting the count stays as it is for good, because particles never die
                // in this stub; IsAlive therefore stays true until Clear or StopEmittingAndClear
                // runs, unlike Unity, where the remaining particles run out over their lifetime.
                p.state = State.Stopped;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.count = 0;
            }
        }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.count = 0; }
        /// <summary>Counts the particles (up to maxParticles); they never move or die.</summary>
        public void Emit(int n) { count = Mathf.Clamp(count + n, 0, maxParticlesV); }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get { return constantMax; } set { constantMax = value; } }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMax = color; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get { return colorMax; } set { colorMax = value; } }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get { return gradientMax; } set { gradientMax = value; } }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public bool playOnAwake { get { return s.playOnAwakeV; } set { s.playOnAwakeV = value; } }
            public bool loop { get { return s.loopV; } set { s.loopV = value; } }
            public float duration { get { return s.durationV; } set { s.durationV = value; } }
            public int maxParticles { get { return s.maxParticlesV; } set { s.maxParticlesV = value; } }
            public float simulationSpeed { get { return s.simSpeed; } set { s.simSpeed = value; } }
            public Transform customSimulationSpace { get { return s.customSpace; } set { s.customSpace = value; } }
            public MinMaxCurve startSpeed { get { return s.startSpeedV; } set { s.startSpeedV = value; } }
            public MinMaxCurve startSize { get { return s.startSizeV; } set { s.startSizeV = value; } }
            public MinMaxCurve startLifetime { get { return s.startLifetimeV; } set { s.startLifetimeV = value; } }
            public MinMaxGradient startColor { get { return s.startColorV; } set { s.startColorV = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get { return s.emissionOn; } set { s.emissionOn = value; } }
            public MinMaxCurve rateOverTime { get { return s.rateTime; } set { s.rateTime = value; } }
            /// <summary>
            /// The multiplier reads and writes constantMax whatever the curve's mode is, so for a
            /// curve mode it does not scale a curve as it does in Unity.
            /// </summary>
            public float rateOverTimeMultiplier { get { return s.rateTime.constantMax; } set { s.rateTime.constantMax = value; } }
            public MinMaxCurve rateOverDistance { get { return s.rateDistance; } set { s.rateDistance = value; } }
            public float rateOverDistanceMultiplier { get { return s.rateDistance.constantMax; } set { s.rateDistance.constantMax = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem s;
            internal ShapeModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get { return s.shapeOn; } set { s.shapeOn = value; } }
            public Vector3 position { get { return s.shapePos; } set { s.shapePos = value; } }
            public Vector3 rotation { get { return s.shapeRot; } set { s.shapeRot = value; } }
            public Vector3 scale { get { return s.shapeScale; } set { s.shapeScale = value; } }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem s;
            internal CollisionModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get { return s.collisionOn; } set { s.collisionOn = value; } }
            public MinMaxCurve bounce { get { return s.bounceV; } set { s.bounceV = value; } }
            public float bounceMultiplier { get { return s.bounceV.constantMax; } set { s.bounceV.constantMax = value; } }
            public MinMaxCurve dampen { get { return s.dampenV; } set { s.dampenV = value; } }
            public float dampenMultiplier { get { return s.dampenV.constantMax; } set { s.dampenV.constantMax = value; } }
        }
    }

    public static class ParticlePhysicsExtensions
    {
        static readonly ConditionalWeakTable<ParticleSystem, Dictionary<GameObject, ParticleCollisionEvent[]>> pending =
            new ConditionalWeakTable<ParticleSystem, Dictionary<GameObject, ParticleCollisionEvent[]>>();

        /// <summary>Host side: the events GetCollisionEvents(go, ...) will report for this system (the simulation makes none).</summary>
        public static void SetCollisionEvents(this ParticleSystem ps, GameObject go, params ParticleCollisionEvent[] events)
        {
            pending.GetOrCreateValue(ps)[go] = events;
        }

        /// <summary>Fills the list with this system's collision events with go: none, unless the host set some.</summary>
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            // A system with no events set for go, or a null go, fills the list with nothing and
            // returns 0.
            if (pending.TryGetValue(ps, out var d) && go != null && d.TryGetValue(go, out var evs)) collisionEvents.AddRange(evs);
            return collisionEvents.Count;
        }
    }
}
