// Stand-in for the Unity engine: Animator (keeps its parameters), AnimationCurve and Gradient (real evaluation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly List<string> names = new List<string>();
        readonly List<object> values = new List<object>();
        public float speed { get; set; } = 1f;
        /// <summary>The state last asked for with Play (nothing is animated).</summary>
        public string currentState { get; private set; }

        void Set(string name, object v)
        {
            int i = names.IndexOf(name);
            if (i < 0) { names.Add(name); values.Add(v); } else values[i] = v;
        }
        T Get<T>(string name) { int i = names.IndexOf(name); return i >= 0 && values[i] is T v ? v : default(T); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetBool(string name, bool value) { Set(name, value); }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public int GetInteger(string name) { return Get<int>(name); }
        /// <summary>
        /// In this stub a trigger stays true until ResetTrigger is called, unlike Unity, where a
        /// transition that uses the trigger clears it.
        /// </summary>
        public void SetTrigger(string name) { Set(name, true); }
        public void ResetTrigger(string name) { Set(name, false); }
        /// <summary>
        /// Play only records the name in this stub, unlike Unity, which moves the state machine to
        /// that state; the layer and time are ignored.
        /// </summary>
        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime = 0f) { currentState = stateName; }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this() { this.time = time; this.value = value; }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this(time, value) { this.inTangent = inTangent; this.outTangent = outTangent; }
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    /// <summary>Evaluates by straight lines between keys, holding the end values outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] keyArray;
        public AnimationCurve() { keyArray = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys
        {
            get { return (Keyframe[])keyArray.Clone(); }
            set { keyArray = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(keyArray, (a, b) => a.time.CompareTo(b.time)); }
        }
        public int length { get { return keyArray.Length; } }
        public Keyframe this[int index] { get { return keyArray[index]; } }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key)
        {
            foreach (Keyframe k in keyArray) if (k.time == key.time) return -1;
            var l = new List<Keyframe>(keyArray) { key };
            keys = l.ToArray();
            return Array.FindIndex(keyArray, k => k.time == key.time);
        }
        /// <summary>
        /// This stub draws straight lines between keys and ignores tangents, unlike Unity, which
        /// builds a curve from each key's in and out tangents. Values between keys therefore differ
        /// unless the tangents follow those lines.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = keyArray.Length;
            if (n == 0) return 0f;
            if (time <= keyArray[0].time) return keyArray[0].value;
            if (time >= keyArray[n - 1].time) return keyArray[n - 1].value;
            int i = 1;
            while (keyArray[i].time < time) i++;
            Keyframe a = keyArray[i - 1], b = keyArray[i];
            return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    /// <summary>Colour and alpha each interpolate linearly between their keys, holding the end values outside them.</summary>
    [Serializable]
    public class Gradient
    {
        GradientColorKey[] ck = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] ak = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])ck.Clone(); }
            set { ck = (GradientColorKey[])value.Clone(); Array.Sort(ck, (a, b) => a.time.CompareTo(b.time)); }
        }
        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])ak.Clone(); }
            set { ak = (GradientAlphaKey[])value.Clone(); Array.Sort(ak, (a, b) => a.time.CompareTo(b.time)); }
        }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (ck.Length > 0)
            {
                int i = 0;
                while (i < ck.Length && ck[i].time < time) i++;
                if (i == 0) c = ck[0].color;
                else if (i == ck.Length) c = ck[i - 1].color;
                else c = Color.Lerp(ck[i - 1].color, ck[i].color, (time - ck[i - 1].time) / (ck[i].time - ck[i - 1].time));
            }
            float a = 1f;
            if (ak.Length > 0)
            {
                int i = 0;
                while (i < ak.Length && ak[i].time < time) i++;
                if (i == 0) a = ak[0].alpha;
                else if (i == ak.Length) a = ak[i - 1].alpha;
                else a = Mathf.Lerp(ak[i - 1].alpha, ak[i].alpha, (time - ak[i - 1].time) / (ak[i].time - ak[i - 1].time));
            }
            c.a = a;
            return c;
        }
    }
}
