// A plain stand-in for Unity's object model (UnityEngine): objects, components, behaviours and the
// transform hierarchy. It leaves out serialization, prefab assets, and every member that src/, host/
// and tests/ do not call; world values follow the parent chain for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>The first component of type T on an active object of the scene, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object =>
            PlayerLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        /// <summary>Clones a GameObject and its components at the root, named "NAME(Clone)".</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject is accepted here: a component passed in leaves source null and
            // throws, whereas Unity clones the component's object and returns the matching copy.
            // Child objects are not cloned, unlike Unity, which copies the whole hierarchy. The
            // copies get OnEnable and Start from the next frame rather than during the call.
            var source = original as GameObject;
            var clone = new GameObject(source.name + "(Clone)", source.transform.GetType());
            clone.tag = source.tag;
            clone.activeSelf = source.activeSelf;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var c in source.components.Where(c => c is not Transform))
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                if (copy is Behaviour b) { b.wasOn = b.started = false; }
                clone.components.Add(copy);
            }
            return clone as T;
        }

        /// <summary>Destroys the GameObject at the end of the frame.</summary>
        public static void Destroy(Object obj) => PlayerLoop.destroying.Add((GameObject)obj);

        /// <summary>
        /// Gives the bare name, where Unity's ToString also names the type in parentheses.
        /// </summary>
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        /// <summary>A RectTransform among the types takes the place of the Transform, as in Unity.</summary>
        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            foreach (var type in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) { AddComponent(type); }
            PlayerLoop.objects.Add(this);
        }

        /// <summary>
        /// Only the flag changes here; OnEnable and OnDisable follow in the next frame, whereas
        /// Unity calls them during SetActive.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        /// <summary>Calls the method of that name on every behaviour of this object, with value as
        /// its one parameter where it takes one.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var b in components.OfType<Behaviour>().ToList()) { received |= PlayerLoop.Send(b, methodName, value); }
            if (!received && options == SendMessageOptions.RequireReceiver) { Console.Error.WriteLine($"SendMessage {methodName} has no receiver!"); }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    }

    public class Behaviour : Component
    {
        internal bool wasOn, started;
        public bool enabled { get; set; } = true;
        internal bool isOn => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield now, and on from the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            PlayerLoop.coroutines.Add(c);
            PlayerLoop.Advance(c);
            return c;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>
        /// Keeps world position and rotation but not world scale, unlike Unity, which also adjusts
        /// localScale when worldPositionStays is true.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform = p;
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 local = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
                localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
            }
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A stored value that is not tied to localPosition, unlike Unity, where setting
        /// anchoredPosition moves the transform.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
    }

    public class ScriptableObject : Object { }

    public class Texture2D : Object { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteAlwaysAttribute : Attribute { }

    /// <summary>All objects of type T in the scene, inactive ones included.</summary>
    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            PlayerLoop.objects.Cast<Object>().Concat(PlayerLoop.objects.SelectMany(g => g.components)).OfType<T>().ToArray();
    }
}
