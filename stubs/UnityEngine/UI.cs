// Stand-in for the Unity engine: UnityEngine.UI components that keep their values (no drawing, no layout).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        /// <summary>
        /// Null is kept as null here, whereas Unity stores null text as an empty string.
        /// </summary>
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public class Image : MaskableGraphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A click presses the button only while it is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button presses here, unlike Unity, which presses only on the left
            // button.
            if (IsActive() && interactable) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
        public bool isFocused { get; private set; }

        /// <summary>
        /// Focus is set at once here, whereas Unity applies it on the next update.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
    }

    public class Slider : Selectable
    {
        float min, max = 1f, current;

        public float minValue { get => min; set { min = value; Set(current); } }
        public float maxValue { get => max; set { max = value; Set(current); } }
        public float value { get => current; set => Set(value); }

        void Set(float input)
        {
            current = Mathf.Clamp(input, min, max);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Vector2 normalizedPosition { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour { }
}
