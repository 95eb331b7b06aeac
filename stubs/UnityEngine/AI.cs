// Stand-in for the Unity engine: the UnityEngine.AI and UnityEngine.Assertions.Comparers namespaces (the scripts only import them).
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;
    }
}

namespace UnityEngine.Assertions.Comparers
{
    /// <summary>Equal when the difference is within an absolute (or, if relative, a scaled) error.</summary>
    public class FloatComparer : IEqualityComparer<float>
    {
        public const float kEpsilon = 0.00001f;
        public static readonly FloatComparer s_ComparerWithDefaultTolerance = new FloatComparer(kEpsilon);
        readonly float error;
        readonly bool relative;
        public FloatComparer() : this(kEpsilon, false) { }
        public FloatComparer(float error) : this(error, false) { }
        public FloatComparer(bool relative) : this(kEpsilon, relative) { }
        public FloatComparer(float error, bool relative) { this.error = error; this.relative = relative; }
        public bool Equals(float a, float b) { return relative ? AreEqualRelative(a, b, error) : AreEqual(a, b, error); }
        public int GetHashCode(float obj) { return obj.GetHashCode(); }
        public static bool AreEqual(float expected, float actual, float error) { return System.Math.Abs(actual - expected) <= error; }
        public static bool AreEqualRelative(float expected, float actual, float error)
        {
            if (expected == actual) return true;
            // This stub scales the difference by expected alone, so an expected of 0 against any
            // other actual gives infinity and false; Unity scales by the larger of the two
            // magnitudes.
            float diff = System.Math.Abs((actual - expected) / expected);
            return diff <= error;
        }
    }
}
