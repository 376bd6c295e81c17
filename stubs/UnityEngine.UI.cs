// Stand-in for the game engine's UI package (UnityEngine.UI); not the engine itself.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Material material;
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color disabledColor;
    }

    public class Selectable : Component
    {
        public bool interactable = true;
        public ColorBlock colors;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                onClick.Invoke();
            }
        }
    }

    /// <summary>Setting value raises onValueChanged when the value differs, as the engine's slider does.</summary>
    public class Slider : Component
    {
        float current;
        public float maxValue = 1f;
        public UnityEvent onValueChanged = new UnityEvent();

        public float value
        {
            get { return current; }
            set
            {
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke();
                }
            }
        }
    }

    /// <summary>Setting isOn raises onValueChanged when the value differs, as the engine's toggle does.</summary>
    public class Toggle : Component
    {
        bool current;
        public UnityEvent onValueChanged = new UnityEvent();

        public bool isOn
        {
            get { return current; }
            set
            {
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke();
                }
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition;
    }

    public class HorizontalLayoutGroup : Behaviour
    {
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
