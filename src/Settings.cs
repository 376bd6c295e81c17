/*
 * Drives a tabbed settings menu: it shows one panel at a time, loads saved preferences into its
 * dropdowns, sliders and toggles, and writes each change back through Save.instance.PlayerPrefs.
 * Opening any panel reloads every widget from the stored values and then calls BootSettings, which
 * applies the display, render pipeline, shadow and post-processing preferences to the engine. Each
 * widget handler saves first and then applies the change at once, either to engine settings or by
 * telling live scene objects (localized texts, control buttons, the camera controller, audio
 * sources) to refresh. Integer keys hold dropdown indices, toggles are stored as 1 or 0, and
 * volumes and sensitivity are stored as floats.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class Settings : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so whichever Settings object wakes last is the one other code reaches through
    /// this property.
    /// </summary>
    public static Settings instance { get; private set; }
    /// <summary>
    /// tabs and contents are matched by index: OpenPanel(i) shows contents[i] and activates the
    /// first child of tabs[i].
    /// </summary>
    public GameObject[] tabs;
    public GameObject[] contents;

    [Space()]
    [Header("Gameplay")]
    [SerializeField]
    TMPro.TMP_Dropdown Language;
    [SerializeField]
    UnityEngine.UI.Toggle TutorialToggle;
    [SerializeField]
    TMPro.TMP_Dropdown InputDevice;
    [SerializeField]
    UnityEngine.UI.Slider CameraSensitivity;
    [SerializeField]
    TMPro.TMP_Dropdown CameraMode;


    [Space()]
    [Header("Audio")]
    [SerializeField]
    UnityEngine.UI.Slider MasterVolume;
    [SerializeField]
    UnityEngine.UI.Slider TrackVolume;
    [SerializeField]
    UnityEngine.UI.Slider SoundEffects;
    [SerializeField]
    UnityEngine.UI.Slider SpeechVolume;
    [SerializeField]
    UnityEngine.UI.Toggle AutismFilter;

    [Space()]
    [Header("Controls")]

    [Header("Graphics")]
    [SerializeField]
    UnityEngine.UI.Toggle Fullscreen;
    [SerializeField]
    TMPro.TMP_Dropdown GraphicsQuality;
    [SerializeField]
    UnityEngine.UI.Toggle VSync;
    [SerializeField]
    TMPro.TMP_Dropdown ShadowQuality;
    [SerializeField]
    TMPro.TMP_Dropdown VFXQuality;
    [SerializeField]
    TMPro.TMP_Dropdown PostProcessing;


    [Space()]
    [Header("UPR Setting Scriptables")]
    public RenderPipelineAsset[] RenderPipelineAssets;



    [Space()]
    [Header("Other")]

    [SerializeField]
    ControlButton[] ControlButtons;

    /// <summary>
    /// May be left unassigned; the camera handlers skip it when it is null.
    /// </summary>
    [SerializeField]
    RTSCameraTargetController Controller;


    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // Opening the first panel at start also fills every widget from the saved preferences and
        // applies them, through BootUISettings.
        OpenPanel(0);
    }


    /// <summary>
    /// Copies each saved preference, or its default when the key is missing, into its widget, then
    /// applies the engine-side ones through BootSettings. Assigning a widget value raises its
    /// change event when the value differs, so any handler bound to that widget runs during this
    /// load.
    /// </summary>
    void BootUISettings()
    {
        // With no saved Language, the default index comes from SteamManager rather than from a
        // constant.
        int PreferredLanguage = Save.instance.PlayerPrefs.GetInt("Language", SteamManager.s_instance.GetLanguageIndex());
        Language.value = PreferredLanguage;

        int PreferredTutorialToggle = Save.instance.PlayerPrefs.GetInt("TutorialToggle", 1);
        // Booleans are stored as ints: 1 means on, any other value means off.
        TutorialToggle.isOn = PreferredTutorialToggle == 1 ? true : false;

        int PreferredInputDevice = Save.instance.PlayerPrefs.GetInt("InputMode", 0);
        InputDevice.value = PreferredInputDevice;

        float PreferredCameraSensitivity = Save.instance.PlayerPrefs.GetFloat("CameraSensitivity", 0.5f);
        CameraSensitivity.value = PreferredCameraSensitivity;

        int PreferredCameraMode = Save.instance.PlayerPrefs.GetInt("CameraMode", 0);
        CameraMode.value = PreferredCameraMode;


        float PreferredMasterVolume = Save.instance.PlayerPrefs.GetFloat("MasterVolume", 1);
        MasterVolume.value = PreferredMasterVolume;

        float PreferredTrackVolume = Save.instance.PlayerPrefs.GetFloat("TrackVolume", 0.5f);
        TrackVolume.value = PreferredTrackVolume;

        float PreferredSoundEffects = Save.instance.PlayerPrefs.GetFloat("SoundEffects", 0.5f);
        SoundEffects.value = PreferredSoundEffects;


        float PreferredSpeechVolume = Save.instance.PlayerPrefs.GetFloat("SpeechVolume", 0.5f);
        SpeechVolume.value = PreferredSpeechVolume;

        int PreferredAutismFilter = Save.instance.PlayerPrefs.GetInt("AutismFilter", 0);
        AutismFilter.isOn = PreferredAutismFilter == 1 ? true : false;

        int PreferredFullscreen = Save.instance.PlayerPrefs.GetInt("Fullscreen", 1);
        Fullscreen.isOn = PreferredFullscreen == 1 ? true : false;

        int PreferredGraphicsQuality = Save.instance.PlayerPrefs.GetInt("GraphicsQuality", 2);
        GraphicsQuality.value = PreferredGraphicsQuality;
        // Vsync off and a 60 fps target are set on every load, whatever the widget values above.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        int PreferredShadowQuality = Save.instance.PlayerPrefs.GetInt("ShadowQuality", 2);
        ShadowQuality.value = PreferredShadowQuality;

        int PreferredVFXQuality = Save.instance.PlayerPrefs.GetInt("VFXQuality", 2);
        VFXQuality.value = PreferredVFXQuality;

        int PreferredPostProcessing = Save.instance.PlayerPrefs.GetInt("PostProcessing", 2);
        PostProcessing.value = PreferredPostProcessing;

        BootSettings();
    }

    /// <summary>
    /// Called by the language handler when the saved index changes; loading MainMenu rebuilds the
    /// scene from scratch.
    /// </summary>
    public void ChangeLanguageSendToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Applies saved preferences to the engine without touching the widgets, so it works both on
    /// its own and as the last step of BootUISettings.
    /// </summary>
    public void BootSettings()
    {
        SetWindowMode(Save.instance.PlayerPrefs.GetInt("Fullscreen", 1) == 1 ? true : false);


        int PreferredGraphicsQuality = Save.instance.PlayerPrefs.GetInt("GraphicsQuality", 2);
        // A saved index outside RenderPipelineAssets (for example 2 with only two assets) throws
        // on the first assignment, and the catch leaves the current pipeline in place.
        try
        {
            GraphicsSettings.defaultRenderPipeline = RenderPipelineAssets[PreferredGraphicsQuality];
            QualitySettings.renderPipeline = RenderPipelineAssets[PreferredGraphicsQuality];
        }
        catch (System.Exception)
        {

        }


        int PreferredShadowQuality = Save.instance.PlayerPrefs.GetInt("ShadowQuality", 2);
        // Maps 0 to no shadows, 1 to hard shadows only, and any other value, including the default
        // 2, to hard and soft shadows.
        switch (PreferredShadowQuality)
        {
            case 0:
                QualitySettings.shadows = UnityEngine.ShadowQuality.Disable;
                break;
            case 1:
                QualitySettings.shadows = UnityEngine.ShadowQuality.HardOnly;
                break;
            default:
                QualitySettings.shadows = UnityEngine.ShadowQuality.All;
                break;

        }

        int PreferredVFXQuality = Save.instance.PlayerPrefs.GetInt("VFXQuality", 2);

        int PreferredPostProcessing = Save.instance.PlayerPrefs.GetInt("PostProcessing", 2);
        // Post-processing is applied as the weight of the scene object named "Global Volume": 0
        // gives weight 0, 2 gives full weight 1, and any other value such as 1 gives 0.7. Scenes
        // without that object are left unchanged.
        if (PreferredPostProcessing == 0)
        {
            if (GameObject.Find("Global Volume"))
            {
                GameObject.Find("Global Volume").GetComponent<Volume>().weight = 0;
            }
        }
        else
        {
            if (GameObject.Find("Global Volume"))
            {
                GameObject.Find("Global Volume").GetComponent<Volume>().weight = PreferredPostProcessing == 2 ? 1 : 0.7f;
            }
        }

    }

    /// <summary>
    /// Hides every content panel and every tab's first child, then shows the pair at index, so
    /// exactly one panel is visible; an index outside either array throws. Each call reloads all
    /// widgets from the saved preferences.
    /// </summary>
    public void OpenPanel(int index)
    {
        foreach (GameObject i in contents)
        {
            i.SetActive(false);
        }
        contents[index].SetActive(true);

        foreach (var i in tabs)
        {
            i.transform.GetChild(0).gameObject.SetActive(false);
        }
        tabs[index].transform.GetChild(0).gameObject.SetActive(true);

        BootUISettings();
    }

    /// <summary>
    /// Saves the new index, makes every active LocalizedText refresh by calling its OnEnable, and
    /// reloads the main menu when the index differs from the stored one.
    /// </summary>
    public void Settings_GamePlay_ChangeLanguage(TMPro.TMP_Dropdown change)
    {
        // Reads with a default of -1 so a first-ever choice always counts as a change: with no
        // saved key, picking index 0 compares -1 with 0 and reloads MainMenu.
        int PreviousLanguage = Save.instance.PlayerPrefs.GetInt("Language", -1);

        Save.instance.PlayerPrefs.SetInt("Language", change.value);
        // FindObjectsOfType returns only active objects, so texts on inactive objects are not
        // refreshed here.
        LocalizedText[] Localized_Texts = GameObject.FindObjectsOfType(typeof(LocalizedText)) as LocalizedText[];
        foreach (LocalizedText Localized_Text in Localized_Texts)
        {
            Localized_Text.OnEnable();
        }

        if (PreviousLanguage != change.value)
        {
            ChangeLanguageSendToMainMenu();
        }
    }
    public void Settings_GamePlay_ChangeTutorialToggle(UnityEngine.UI.Toggle change)
    {
        Save.instance.PlayerPrefs.SetInt("TutorialToggle", change.isOn ? 1 : 0);

        int get = Save.instance.PlayerPrefs.GetInt("TutorialToggle", 0);
    }
    public void Settings_GamePlay_ChangeInputMode(TMPro.TMP_Dropdown change)
    {
        Save.instance.PlayerPrefs.SetInt("InputMode", change.value);

        // OnEnable is called again only after InputMode is saved, so anything it reads from that
        // key sees the new value.
        foreach (var ControlButton in ControlButtons)
        {
            ControlButton.OnEnable();
        }
    }
    public void Settings_GamePlay_ChangeCameraSensitivity(UnityEngine.UI.Slider change)
    {
        Save.instance.PlayerPrefs.SetFloat("CameraSensitivity", change.value);

        // Unity's null check: Controller is updated only when one is assigned and not destroyed.
        if (Controller)
        {
            Controller.ChangeCameraSensitivity(change.value);
        }
    }
    public void Settings_GamePlay_ChangeCameraMode(TMPro.TMP_Dropdown change)
    {
        Save.instance.PlayerPrefs.SetInt("CameraMode", change.value);

        if (Controller)
        {
            // Only index 1 turns freeform camera on; every other index turns it off.
            Controller.FreeformCamera = change.value == 1 ? true : false;
        }
    }


    /// <summary>
    /// Master volume affects all three kinds of source, so every active Music, SFX and Speech
    /// component is notified; the track, effects and speech handlers below each notify only their
    /// own kind.
    /// </summary>
    public void Settings_Audio_ChangeMasterVolume(UnityEngine.UI.Slider change)
    {

        Save.instance.PlayerPrefs.SetFloat("MasterVolume", change.value);


        var MusicSources = FindObjectsOfType<Music>();
        if (MusicSources.Length != 0)
        {
            foreach (var Source in MusicSources)
            {
                Source.OnAudioSettingsChanged();
            }
        }
        var SfxSources = FindObjectsOfType<SFX>();
        if (SfxSources.Length != 0)
        {
            foreach (var Source in SfxSources)
            {
                Source.OnAudioSettingsChanged();
            }
        }
        var SpeechSources = FindObjectsOfType<Speech>();
        if (SpeechSources.Length != 0)
        {
            foreach (var Source in SpeechSources)
            {
                Source.OnAudioSettingsChanged();
            }
        }
    }

    public void Settings_Audio_ChangeTrackVolume(UnityEngine.UI.Slider change)
    {
        Save.instance.PlayerPrefs.SetFloat("TrackVolume", change.value);

        var Sources = FindObjectsOfType<Music>();
        if (Sources.Length != 0)
        {
            foreach (var Source in Sources)
            {
                Source.OnAudioSettingsChanged();
            }
        }
    }
    public void Settings_Audio_ChangeSoundEffects(UnityEngine.UI.Slider change)
    {
        Save.instance.PlayerPrefs.SetFloat("SoundEffects", change.value);

        var Sources = FindObjectsOfType<SFX>();
        if (Sources.Length != 0)
        {
            foreach (var Source in Sources)
            {
                Source.OnAudioSettingsChanged();
            }
        }
    }
    public void Settings_Audio_ChangeSpeechVolume(UnityEngine.UI.Slider change)
    {
        Save.instance.PlayerPrefs.SetFloat("SpeechVolume", change.value);

        var Sources = FindObjectsOfType<Speech>();
        if (Sources.Length != 0)
        {
            foreach (var Source in Sources)
            {
                Source.OnAudioSettingsChanged();
            }
        }
    }
    public void Settings_Audio_ChangeAutismToggle(UnityEngine.UI.Toggle change)
    {
        Save.instance.PlayerPrefs.SetInt("AutismFilter", change.isOn ? 1 : 0);

        int get = Save.instance.PlayerPrefs.GetInt("AutismFilter", 0);
    }


    public void Settings_Graphics_ChangeFullscreen(UnityEngine.UI.Toggle change)
    {
        // Saves first, then switches the window mode at once; BootSettings applies the same saved
        // flag on later loads.
        Save.instance.PlayerPrefs.SetInt("Fullscreen", change.isOn ? 1 : 0);
        SetWindowMode(change.isOn);
    }


    /// <summary>
    /// Fullscreen uses borderless FullScreenWindow at the display's current resolution, while
    /// windowed mode always uses 1600x900; both request 60 Hz.
    /// </summary>
    static void SetWindowMode(bool value)
    {
        if (value)
        {
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            Resolution res = Screen.currentResolution;
            Screen.SetResolution(res.width, res.height, FullScreenMode.FullScreenWindow, 60);
        }
        else
        {
            Screen.fullScreenMode = FullScreenMode.Windowed;
            Screen.SetResolution(1600, 900, false, 60);
        }

    }
    /// <summary>
    /// Unlike BootSettings there is no catch here: a dropdown index beyond RenderPipelineAssets
    /// throws after the preference is already saved, and later BootSettings calls then fall into
    /// their catch for that index.
    /// </summary>
    public void Settings_Graphics_ChangeGraphicsQuality(TMPro.TMP_Dropdown change)
    {
        Save.instance.PlayerPrefs.SetInt("GraphicsQuality", change.value);
        Debug.Log("Running it" + change.value);

        GraphicsSettings.defaultRenderPipeline = RenderPipelineAssets[change.value];
        QualitySettings.renderPipeline = RenderPipelineAssets[change.value];
    }
    public void Settings_Graphics_ChangeVSync(UnityEngine.UI.Toggle change)
    {
        Save.instance.PlayerPrefs.SetInt("VSync", change.isOn ? 1 : 0);
    }
    public void Settings_Graphics_ChangeShadowQuality(TMPro.TMP_Dropdown change)
    {
        Save.instance.PlayerPrefs.SetInt("ShadowQuality", change.value);

        // Same mapping as BootSettings: 0 disables shadows, 1 allows hard only, anything else
        // allows all.
        switch (change.value)
        {
            case 0:
                QualitySettings.shadows = UnityEngine.ShadowQuality.Disable;
                break;
            case 1:
                QualitySettings.shadows = UnityEngine.ShadowQuality.HardOnly;
                break;
            default:
                QualitySettings.shadows = UnityEngine.ShadowQuality.All;
                break;

        }
    }
    public void Settings_Graphics_ChangeVFXQuality(TMPro.TMP_Dropdown change)
    {
        Save.instance.PlayerPrefs.SetInt("VFXQuality", change.value);


    }
    public void Settings_Graphics_ChangePostProcessing(TMPro.TMP_Dropdown change)
    {
        // Uses the same weights as BootSettings, and like it changes nothing when no "Global
        // Volume" object is in the scene.
        Save.instance.PlayerPrefs.SetInt("PostProcessing", change.value);
        if (!GameObject.Find("Global Volume"))
        {
            return;
        }
        if (change.value == 0)
        {
            GameObject.Find("Global Volume").GetComponent<Volume>().weight = 0;
        }
        else
        {
            GameObject.Find("Global Volume").GetComponent<Volume>().weight = change.value == 2 ? 1 : 0.7f;
        }
    }
}
