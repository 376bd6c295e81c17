/*
 * Sets the speech source's volume to master × SpeechVolume from saved settings, each divided by 10
 * until it is at most 1. Call OnAudioSettingsChanged again after those settings change.
 */
using UnityEngine;

public class Speech : MonoBehaviour
{
    public AudioSource source;


    void Start()
    {
        OnAudioSettingsChanged();

    }

    public void OnAudioSettingsChanged()
    {
        float masterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1);
        float speechVolume = Save.instance.PlayerPrefs.GetFloat("SpeechVolume", 0.5f);

        while (masterVolume > 1)
        {
            masterVolume = masterVolume / 10;
        }
        while (speechVolume > 1)
        {
            speechVolume = speechVolume / 10;
        }

        source.volume = masterVolume * speechVolume;


    }

    void Update()
    {

    }
}
