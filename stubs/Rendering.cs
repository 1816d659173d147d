// A plain stand-in for Unity's TMPro, UnityEngine.Rendering, UnityEngine.Rendering.Universal and
// UnityEngine.UI: a text that keeps its string, and a volume profile that keeps its overrides. Nothing
// is drawn.
using System.Collections.Generic;
using System.Linq;

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject { }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
        public override string ToString() => string.Join(", ", components);
    }

    public class MinFloatParameter
    {
        public float value;
        public bool overrideState;
        public MinFloatParameter(float value) { this.value = value; }
        public void Override(float x)
        {
            overrideState = true;
            value = x;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class DepthOfField : VolumeComponent
    {
        public MinFloatParameter focusDistance = new MinFloatParameter(10);
        public override string ToString() => $"DepthOfField focusDistance={focusDistance.value:F2}";
    }
}

// src/Tutorial.cs only imports UnityEngine.UI; a namespace is seen from another assembly only
// through a type in it.
namespace UnityEngine.UI
{
    internal static class Namespace { }
}
