// Stand-in for the Unity engine's UI library: widgets that hold values; a click is the host's call of onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        float _fillAmount = 1;

        /// <summary> Kept between 0 and 1, as in the engine. </summary>
        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
    }
}
