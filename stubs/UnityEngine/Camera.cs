// Stand-in for the game engine's Camera and 2D colliders; not the engine itself.
namespace UnityEngine
{
    /// <summary>Screen and world points are the same here.</summary>
    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.ActiveObjects())
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    /// <summary>A box centred on the object's world position, sized by its RectTransform.sizeDelta; EngineLoop finds overlaps.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }
}
