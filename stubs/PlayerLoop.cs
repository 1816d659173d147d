// A plain stand-in for Unity's player loop (UnityEngine): Time, coroutines with WaitForSeconds, and the
// order of the messages in a frame. It leaves out fixed-step catch-up (one FixedUpdate a frame),
// LateUpdate, Awake and every message that src/ does not use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static double elapsed;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed and read-only here, where Unity lets Time.fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float time => (float)elapsed;
        public static int frameCount { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int resumeFrame;
    }

    /// <summary>The host's one call a frame: RunFrame with the frame's unscaled seconds.</summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void RunFrame(float seconds)
        {
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.elapsed += Time.deltaTime;
            SceneManager.LoadPending();
            var behaviours = objects.SelectMany(g => g.components).OfType<Behaviour>().ToList();
            foreach (var b in behaviours.Where(b => b.isOn != b.wasOn))
            {
                b.wasOn = !b.wasOn;
                Send(b, b.wasOn ? "OnEnable" : "OnDisable");
            }
            foreach (var b in behaviours.Where(b => b.isOn && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            InputSystem.InputSystem.Update();
            if (Time.deltaTime > 0) { Each(behaviours, "FixedUpdate"); }
            Physics.Contacts();
            Each(behaviours, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); }
                else if (Time.frameCount >= c.resumeFrame && Time.elapsed >= c.resumeAt - 1e-5) { Advance(c); }
            }
            foreach (var obj in destroying.ToList()) { DestroyNow(obj); }
            destroying.Clear();
        }

        static void Each(List<Behaviour> behaviours, string message)
        {
            foreach (var b in behaviours.Where(b => b.started && b.isOn)) { Send(b, message); }
        }

        internal static void Advance(Coroutine c)
        {
            if (!Try(() => c.routine.MoveNext())) { coroutines.Remove(c); return; }
            c.resumeFrame = Time.frameCount + 1;
            // Any yielded value other than WaitForSeconds, a Coroutine included, waits one frame,
            // whereas Unity waits for a yielded Coroutine to finish.
            c.resumeAt = Time.elapsed + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        /// <summary>Unloads every object of the scene, with OnDisable where it was enabled.</summary>
        internal static void Clear()
        {
            foreach (var obj in objects.ToList()) { DestroyNow(obj); }
            coroutines.Clear();
            destroying.Clear();
        }

        static void DestroyNow(GameObject go)
        {
            foreach (var child in objects.Where(g => g.transform.parent == go.transform).ToList()) { DestroyNow(child); }
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is Behaviour b && b.wasOn) { b.wasOn = false; Send(b, "OnDisable"); }
            }
        }

        /// <summary>Calls the named method, public or private, with value where it takes one
        /// parameter; says whether the behaviour has it. An exception is logged, as Unity does.</summary>
        internal static bool Send(Behaviour b, string name, object value = null)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                m = methods[key] = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            if (m == null) { return false; }
            var p = m.GetParameters();
            object[] args = p.Length == 0 ? null : new[] { value ?? (p[0].HasDefaultValue ? p[0].DefaultValue : null) };
            Try(() => { m.Invoke(b, args); return true; });
            return true;
        }

        static bool Try(Func<bool> f)
        {
            try { return f(); }
            catch (Exception e)
            {
                e = e is TargetInvocationException t ? t.InnerException : e;
                Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}");
                return false;
            }
        }
    }
}
