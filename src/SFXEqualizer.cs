/*
 * Scales this object's AudioSource volume once, at start, by GameAudioManager's master and
 * sound-effect levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class SFXEqualizer : MonoBehaviour
{
    void Start()
    {
        GetComponent<AudioSource>().volume *= GameAudioManager.instance.MasterVolumeValue * GameAudioManager.instance.SoundEffectsValue;

    }
}
