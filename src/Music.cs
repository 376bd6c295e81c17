/*
 * Plays background music on one AudioSource, waiting musicStartDelay seconds each time and
 * applying the saved volume first. The main menu uses its first menu clip, and a game scene picks
 * a track set at random, whose clips ChangeMusicIntensity swaps by index.
 */
using System.Collections;
using UnityEngine;

public class Music : MonoBehaviour
{
    public AudioSource source;
    public int musicStartDelay = 0;




    public bool isMainMenu;


    public AudioClip[] mainmenu;

    public AudioClip[] game;

    public AudioClip[] boss;

    public AudioClip[] Track2;

    public AudioClip[] Track3;

    public int TrackId;

    private int currentMusicIntensityValue = 0;

    public static Music instance { get; private set; }

    void Awake()
    {
        instance = this;


    }


    void Start()
    {
        if (!isMainMenu)
        {
            System.Random r = new System.Random();

            // Next excludes its upper bound, so TrackId is 0 (Track2) or 1 (Track3) with equal
            // odds.
            TrackId = r.Next(0, 2);

            if (TrackId == 0)
            {
                source.clip = Track2[0];
            }
            else
            {
                source.clip = Track3[0];
            }
        }
        else
        {
            source.clip = mainmenu[0];
        }


        OnAudioSettingsChanged();




        StartCoroutine(PlayMusic());

    }


    public IEnumerator PlayMusic()
    {
        yield return new WaitForSeconds(musicStartDelay);
        source.Play();
    }

    /// <summary>
    /// value indexes the chosen set, so it must lie within that array. Intensity starts at 0, which
    /// matches Start's clip, so a first request for 0 does nothing. A new value restarts the new
    /// clip from its beginning after the delay.
    /// </summary>
    public void ChangeMusicIntensity(int value)
    {


        Debug.Log("Changing Intensity");
        if (value != currentMusicIntensityValue)
        {
            if (TrackId == 0)
            {
                source.clip = Track2[value];
            }
            else
            {
                source.clip = Track3[value];
            }


            OnAudioSettingsChanged();



            StartCoroutine(PlayMusic());
            currentMusicIntensityValue = value;
        }


    }

    public void OnAudioSettingsChanged()
    {
        float masterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1);
        float trackVolume = Save.instance.PlayerPrefs.GetFloat("TrackVolume", 0.5f);

        // Divides each stored value by 10 until it is at most 1, so 50 becomes 0.5 and 1.5 becomes
        // 0.15. The defaults give a volume of 1 × 0.5 = 0.5.
        while (masterVolume > 1)
        {
            masterVolume = masterVolume / 10;
        }
        while (trackVolume > 1)
        {
            trackVolume = trackVolume / 10;
        }
        source.volume = masterVolume * trackVolume;


    }

    void Update() { }
}
