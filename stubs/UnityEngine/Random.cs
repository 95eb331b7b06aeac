// Stand-in for the Unity engine: UnityEngine.Random, one shared generator behind a lock (safe from any thread).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static readonly object gate = new object();
        static System.Random rng = new System.Random();

        /// <summary>Restarts the sequence from seed, so the same seed gives the same numbers.</summary>
        public static void InitState(int seed)
        {
            lock (gate) rng = new System.Random(seed);
        }

        // A double in 0..1 with both ends included.
        static double Unit()
        {
            int n;
            lock (gate) n = rng.Next();          // 0 .. int.MaxValue-1
            return n / (double)(int.MaxValue - 1);
        }

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value => (float)Unit();

        /// <summary>A float between min and max, both included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            (float)(minInclusive + (maxInclusive - (double)minInclusive) * Unit());

        /// <summary>An int from min up to but not including max; min when they are equal; the two swapped when max is below min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive < minInclusive) return Range(maxExclusive, minInclusive);
            if (maxExclusive == minInclusive) return minInclusive;
            lock (gate) return rng.Next(minInclusive, maxExclusive);
        }

        /// <summary>A point uniformly inside the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = Unit() * 2.0 * Math.PI;
                double r = Math.Sqrt(Unit());
                return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
            }
        }

        /// <summary>A point uniformly on the sphere of radius 1.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = Unit() * 2.0 - 1.0;
                double angle = Unit() * 2.0 * Math.PI;
                double s = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
                return new Vector3((float)(s * Math.Cos(angle)), (float)(s * Math.Sin(angle)), (float)z);
            }
        }

        /// <summary>A point uniformly inside the ball of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                double r = Math.Pow(Unit(), 1.0 / 3.0);
                return onUnitSphere * (float)r;
            }
        }

        /// <summary>A uniformly random rotation.</summary>
        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = Unit(), u2 = Unit() * 2.0 * Math.PI, u3 = Unit() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)),
                    (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        public static Quaternion rotation => rotationUniform;

        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax) =>
            ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) =>
            ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax,
            float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color c = Color.HSVToRGB(h, s, v, true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
