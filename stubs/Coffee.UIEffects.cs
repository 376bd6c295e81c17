// Stand-in for the Coffee.UIEffects package (UIShiny, UIDissolve); not the package itself.
using UnityEngine;

namespace Coffee.UIEffects
{
    public class UIShiny : Behaviour
    {
        public void Play(bool reset = true)
        {
        }

        public void Stop(bool reset = true)
        {
        }
    }

    /// <summary>
    /// Dissolves over one second of scaled time once played; the frame it is played in counts as its first.
    /// </summary>
    public class UIDissolve : Component
    {
        [SerializeField] bool played;
        [SerializeField] float playedAt;

        public float effectFactor => played ? Mathf.Clamp01(Time.time - playedAt + EngineLoop.FrameStep) : 0f;

        public void Play(bool reset = true)
        {
            if (reset || !played)
            {
                played = true;
                playedAt = Time.time;
            }
        }
    }
}
