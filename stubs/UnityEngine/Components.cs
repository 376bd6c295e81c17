// Stand-in for the game engine's audio, animation, physics, canvas and asset types; not the engine itself.
namespace UnityEngine
{
    public class AudioSource : Component
    {
        public float volume = 1f;
        public AudioClip clip;

        public void Play()
        {
        }
    }

    /// <summary>Only the global pause flag, recorded; nothing is heard here.</summary>
    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    /// <summary>Holds no sound data, so its length is 0 seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; }
    }

    public class Animator : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
    }

    public enum ForceMode2D
    {
        Impulse,
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool simulated = true;
        public Vector2 velocity;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite("");
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public static Texture2D linearGrayTexture { get; } = new Texture2D();
    }

    public class Material : Object
    {
    }
}
