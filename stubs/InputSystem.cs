// A plain stand-in for Unity's UnityEngine.InputSystem: the project's actions with the values the host
// feeds them (no devices, bindings or interactions), and PlayerInput in its Send Messages mode.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        public static InputActionAsset actions { get; } = new InputActionAsset();

        /// <summary>Each action that became non-zero this frame is sent as On<Action> by every
        /// active PlayerInput to its own object.</summary>
        public static void Update()
        {
            var pressed = actions.list.Where(a => !a.value.Equals(a.last) && !a.value.Equals(a.rest)).ToList();
            foreach (var a in actions.list) { a.last = a.value; }
            foreach (var input in Resources.FindObjectsOfTypeAll<PlayerInput>().Where(p => p.isOn))
            {
                foreach (var a in pressed) { input.gameObject.SendMessage("On" + a.name, new InputValue(a.value), SendMessageOptions.DontRequireReceiver); }
            }
        }
    }

    public class InputActionAsset
    {
        internal readonly List<InputAction> list = new[] { "Jump", "Dash", "Interact", "Pause", "Meow" }
            .Select(n => new InputAction(n, 0f)).Prepend(new InputAction("Move", new Vector2())).ToList();

        public InputAction FindAction(string actionNameOrId) => list.FirstOrDefault(a => a.name == actionNameOrId);
    }

    public class InputAction
    {
        internal readonly object rest;
        internal object last;
        public string name { get; }
        /// <summary>What the host's input feeds: a Vector2 for Move, 1 or 0 for a button.</summary>
        public object value { get; set; }

        internal InputAction(string name, object rest) { this.name = name; value = last = this.rest = rest; }
        public T ReadValue<T>() => (T)value;
    }

    public class InputValue
    {
        readonly object value;
        internal InputValue(object value) { this.value = value; }
        public T Get<T>() => (T)value;
    }

    public class PlayerInput : MonoBehaviour { }
}
