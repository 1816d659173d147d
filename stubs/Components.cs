// A plain stand-in for Unity's data components and services (UnityEngine): lights, audio, animator,
// particles, camera, gizmos, Application and PlayerPrefs. It draws nothing, outputs no sound and plays
// no animation clips: each keeps the values the scripts set, and AudioSource what it last started.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool paused;
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;
        public bool playOnAwake { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>What it last started, and how many starts so far, for the host to print.</summary>
        public AudioClip lastStarted { get; private set; }
        public int starts { get; private set; }

        void OnEnable()
        {
            if (playOnAwake) { Play(); }
        }

        public void Play()
        {
            isPlaying = true;
            paused = false;
            PlayOneShot(clip);
        }
        public void PlayOneShot(AudioClip clip)
        {
            lastStarted = clip;
            starts++;
        }
        public void Stop() => isPlaying = paused = false;
        public void Pause()
        {
            paused |= isPlaying;
            isPlaying = false;
        }
        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
        public override string ToString() => string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"));
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => Resources.FindObjectsOfTypeAll<Camera>().FirstOrDefault(c => c.isOn && c.tag == "MainCamera");
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
    }
}
