// Stand-in for the game engine's UI package (UnityEngine.UI); not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>Clicked only while interactable and no CanvasGroup on it or above it is set not interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            bool groupsAllow = true;
            for (Transform t = transform; t != null; t = t.parent)
            {
                groupsAllow &= t.GetComponent<CanvasGroup>()?.interactable != false;
            }
            if (interactable && groupsAllow)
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
            set { onValueChanged.Change(ref current, value); }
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
            set { onValueChanged.Change(ref current, value); }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition;
    }

    /// <summary>Lays its active children side by side by their widths, centred, with spacing between them.</summary>
    public class HorizontalLayoutGroup : Behaviour
    {
        public float spacing;

        internal void Layout()
        {
            List<RectTransform> children = transform.Cast<RectTransform>().Where(c => c.gameObject.activeSelf).ToList();
            float x = -(children.Sum(c => c.sizeDelta.x) + spacing * (children.Count - 1)) / 2f;
            foreach (RectTransform child in children)
            {
                child.localPosition = new Vector3(x + child.sizeDelta.x / 2f, child.localPosition.y, child.localPosition.z);
                x += child.sizeDelta.x + spacing;
            }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
