// Stand-in for the game engine's UnityEngine.GameObject; not the engine itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeFlag = true;
        internal string tagName = "Untagged";
        [NonSerialized] internal bool prefab;
        [NonSerialized] internal bool dontDestroyOnLoad;

        /// <summary>Makes an active root object in the scene.</summary>
        internal GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool prefab)
        {
            objectName = name;
            this.prefab = prefab;
            transformComponent = AddComponent<RectTransform>();
            if (!prefab)
            {
                EngineLoop.AddRoot(transformComponent);
            }
        }

        public Transform transform => transformComponent;

        public GameObject gameObject => this;

        public bool activeSelf => activeFlag;

        public bool activeInHierarchy => activeFlag && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy);

        public string tag
        {
            get { return tagName; }
            // The setter is internal here and accepts any string. Unity's tag setter is public and
            // throws for a tag that is not defined.
            internal set { tagName = value; }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeFlag != value)
            {
                activeFlag = value;
                EngineLoop.Refresh(this);
            }
        }

        public bool CompareTag(string tag)
        {
            return tagName == tag;
        }

        internal T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.Register(mb);
                EngineLoop.Refresh(this);
            }
            return c;
        }

        /// <summary>
        /// Only an exact object name matches in this stub. Unity also reads a name containing '/'
        /// as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.ActiveObjects())
            {
                if (go.objectName == name)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in EngineLoop.ActiveObjects())
            {
                if (go.tagName == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }
    }
}
