// Stand-in for the Unity engine: components that only hold values here (no rendering), and the attributes.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        /// <summary> Perspective projection on the screen's aspect: 0..1 inside the view, z the depth. </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * Math.Abs(local.z);
            float w = h * Screen.width / Screen.height;
            return new Vector3(0.5f + local.x / (2 * w), 0.5f + local.y / (2 * h), local.z);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public enum LightShadows
    {
        None,
        Soft,
    }

    public class Light : Behaviour
    {
        public LightShadows shadows { get; set; } = LightShadows.Soft;
    }

    public static class QualitySettings
    {
        public static float shadowDistance { get; set; } = 100;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader carrying that name; Unity returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material[] _materials = { new Material() };
        public Material[] materials { get => _materials; set => _materials = value; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5;
        public Color startColor { get; set; } = Color.white;
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here; Unity's attribute keeps them as public fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    // Unity's SerializeField has no AttributeUsage limit, so it is accepted on a property, where it does nothing.
    public sealed class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        event Action _calls;

        public void AddListener(Action call)
        {
            _calls += call;
        }

        public void Invoke()
        {
            _calls?.Invoke();
        }
    }
}
