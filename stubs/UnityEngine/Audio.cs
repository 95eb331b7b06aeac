// Stand-in for the Unity engine: audio sources, clips, the listener and mixers. Nothing is played:
// a playing source only advances its time with the frames.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
        public int frequency { get; set; } = 44100;
        public int samples { get { return (int)(length * frequency); } }
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    public class AudioSource : Behaviour
    {
        float started = -1f;
        float timeAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public int timeSamples { get { return clip == null ? 0 : (int)(time * clip.frequency); } set { time = clip == null ? 0f : (float)value / clip.frequency; } }
        /// <summary>The clips PlayOneShot was asked for, newest last.</summary>
        public List<AudioClip> oneShots { get; } = new List<AudioClip>();
        public bool isPlaying
        {
            get
            {
                if (started < 0f || clip == null) return false;
                return loop || clip.length <= 0f || time < clip.length;
            }
        }
        public float time
        {
            get { return started < 0f ? timeAt : timeAt + (Time.time - started) * pitch; }
            set { timeAt = value; if (started >= 0f) started = Time.time; }
        }
        public void Play() { timeAt = 0f; started = Time.time; }
        public void Stop() { started = -1f; timeAt = 0f; }
        public void Pause() { if (started >= 0f) { timeAt = time; started = -1f; } }
        public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
        /// <summary>
        /// The volume scale is ignored here and only the clip is recorded; in Unity it multiplies
        /// the source's volume for that one shot.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { oneShots.Add(c); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>
        /// Every name is accepted and the call always returns true; Unity returns false when the
        /// mixer exposes no parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Rendering.PostProcessing
{
    // Stand-in for the post-processing stack: profiles hold their effect settings; nothing is drawn.
    public class ParameterOverride<T> { public T value; public bool overrideState; }
    public sealed class BoolParameter : ParameterOverride<bool> { }
    public sealed class FloatParameter : ParameterOverride<float> { }

    public abstract class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter { value = true };
    }
    public sealed class DepthOfField : PostProcessEffectSettings { public FloatParameter focusDistance = new FloatParameter { value = 10f }; }
    public sealed class MotionBlur : PostProcessEffectSettings { public FloatParameter shutterAngle = new FloatParameter { value = 270f }; }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
        /// <summary>
        /// Adding a second effect of a type already in the list just appends another; the
        /// post-processing package throws instead.
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings, new() { var s = new T(); settings.Add(s); return s; }
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.Find(s => s is T) as T;
            return outSetting != null;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
        public float weight = 1f;
        public bool isGlobal;
    }
}
