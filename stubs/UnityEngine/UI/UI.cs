// Stand-in for UnityEngine.UI: data holders for the widgets (they keep what is set and draw
// nothing); Button keeps its onClick listeners.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>
        /// Nothing here calls onClick on a click, unlike Unity, whose Button invokes it on pointer
        /// click or submit; listeners run only when code invokes the event.
        /// </summary>
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get; set; }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class GraphicRaycaster : Behaviour
    {
    }

    public class ContentSizeFitter : Behaviour
    {
    }

    public class GridLayoutGroup : Behaviour
    {
    }

    public class HorizontalLayoutGroup : Behaviour
    {
    }

    public class VerticalLayoutGroup : Behaviour
    {
    }
}
