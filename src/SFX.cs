/*
 * Scales this object's sources by the saved master and effects levels, and mutes them when
 * disableForAutismFilter is set and the stored AutismFilter value is 1. Start records each
 * source's Inspector volume before scaling it. OnAudioSettingsChanged rescales from those recorded
 * values, so repeated calls never compound.
 */
using System;
using UnityEngine;

public class SFX : MonoBehaviour
{
    public AudioSource[] sources;
    public float[] sourceDefaultVolumes;

    public bool disableForAutismFilter;

    void Start()
    {
        // A pitch of 0 left in the Inspector is replaced by the 0.9 and 1.2 defaults.
        if (minPitch == 0) { minPitch = 0.9f; }
        if (maxPitch == 0) { maxPitch = 1.2f; }
        // Grows or trims the defaults array to one slot per source, so the indexing below stays in
        // range.
        Array.Resize(ref sourceDefaultVolumes, sources.Length);


        float masterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1);
        float sfxVolume = Save.instance.PlayerPrefs.GetFloat("SoundEffects", 0.5f);
        int autismFilter = Save.instance.PlayerPrefs.GetInt("AutismFilter", 0);
        while (masterVolume > 1)
        {
            masterVolume = masterVolume / 10;
        }
        while (sfxVolume > 1)
        {
            sfxVolume = sfxVolume / 10;
        }
        int r = 0;

        foreach (AudioSource src in sources)
        {
            sourceDefaultVolumes[r] = src.volume;

            src.volume = masterVolume * sfxVolume * src.volume;
            if (disableForAutismFilter && autismFilter == 1)
            {
                src.volume = 0;
            }

            r += 1;
        }
    }

    public void OnAudioSettingsChanged()
    {
        float masterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1);
        float sfxVolume = Save.instance.PlayerPrefs.GetFloat("SoundEffects", 0.5f);
        int autismFilter = Save.instance.PlayerPrefs.GetInt("AutismFilter", 0);

        // Expects a GameAudioManager on this same GameObject and passes it the raw stored values,
        // before the division below.
        GetComponent<GameAudioManager>().MasterVolumeValue = masterVolume;
        GetComponent<GameAudioManager>().SoundEffectsValue = sfxVolume;

        while (masterVolume > 1)
        {
            masterVolume = masterVolume / 10;
        }
        while (sfxVolume > 1)
        {
            sfxVolume = sfxVolume / 10;
        }
        int r = 0;
        foreach (AudioSource src in sources)
        {
            // Sources beyond the count recorded in Start stay unchanged. For example, a default of
            // 0.8 with master 1 and effects 5 (divided down to 0.5) gives 0.4.
            if (r < sourceDefaultVolumes.Length)
            {
                src.volume = masterVolume * sfxVolume * (sourceDefaultVolumes[r]);
                if (disableForAutismFilter && autismFilter == 1)
                {
                    src.volume = 0;
                }

            }

            r += 1;
        }

    }

    void Update() { }

    public float minPitch = 0.9f;
    public float maxPitch = 1.2f;
}
