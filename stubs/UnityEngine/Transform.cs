// Stand-in for the game engine's Transform and RectTransform (hierarchy, sibling order, positions); not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>World position = parent's world position + localPosition; rotation and scale are kept, not composed.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Vector3 localScaleValue = Vector3.one;
        internal Quaternion rotationValue = Quaternion.identity;

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 position
        {
            get { return parent == null ? localPositionValue : parent.position + localPositionValue; }
            set { localPositionValue = parent == null ? value : value - parent.position; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Quaternion rotation
        {
            get { return rotationValue; }
            set { rotationValue = value; }
        }

        List<Transform> Siblings => parent == null ? EngineLoop.roots : parent.children;

        public Transform GetChild(int index)
        {
            // An index outside 0 to childCount - 1 throws the List's ArgumentOutOfRangeException
            // here, where Unity throws a UnityException ("Transform child out of bounds").
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        internal void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentTransform))
            {
                return;
            }
            Vector3 world = position;
            Siblings.Remove(this);
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else if (!gameObject.prefab)
            {
                EngineLoop.AddRoot(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            EngineLoop.Refresh(gameObject);
        }

        public int GetSiblingIndex()
        {
            return Siblings.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public bool IsChildOf(Transform parent)
        {
            return this == parent || (this.parent != null && this.parent.IsChildOf(parent));
        }

        /// <summary>Index-based over the live child list, as the engine's enumerator is.</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < childCount; i++)
            {
                yield return GetChild(i);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// Maps straight onto localPosition's x and y with z kept, so anchors, pivot and sizeDelta
        /// play no part, unlike Unity, where anchoredPosition is the pivot's offset from the anchor
        /// reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
