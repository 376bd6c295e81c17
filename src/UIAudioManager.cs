/*
 * Plays interface sounds by cloning one of four template AudioSources, reached through the static
 * instance that Awake sets.
 */
using UnityEngine;

public class UIAudioManager : MonoBehaviour
{


    public AudioSource ButtonClicked;
    public AudioSource ButtonHovered;
    public AudioSource ScreenChange;
    public AudioSource PanelOpen;

    public static UIAudioManager instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// An unrecognized name falls back to ButtonClicked. The copy is destroyed after a fixed 1
    /// second, so any clip longer than that stops early. Its volume is whatever the template holds,
    /// since nothing here scales it.
    /// </summary>
    public void Play(string soundString)
    {
        AudioSource sfxToPlay = ButtonClicked;

        if (soundString == "ButtonClicked") { sfxToPlay = ButtonClicked; }
        if (soundString == "ButtonHovered") { sfxToPlay = ButtonHovered; }
        if (soundString == "ScreenChange") { sfxToPlay = ScreenChange; }
        if (soundString == "PanelOpen") { sfxToPlay = PanelOpen; }

        AudioSource s = Instantiate(sfxToPlay);
        s.Play();
        Destroy(s.gameObject, 1);

    }

    public bool isAutismFilterOn()
    {
        if (Save.instance.PlayerPrefs.GetInt("AutismFilter", 0) == 1)
        {
            return true;
        }
        else { return false; }
    }


}
