/*
 * Handles in-game canvas input: Awake builds the action set and binds UI actions to handlers, and
 * the UI and Player maps, with the Controller object, are live only while this component is
 * enabled. Cancel shows the menu canvas and pauses, and the codex shortcuts go through Cancel
 * before picking a codex tab. LateUpdate moves a background overlay with the mouse.
 */
using System.Collections;
using UnityEngine;

public class GameCanvas : MonoBehaviour
{
    [SerializeField] private GameObject MenuCanvas;
    [SerializeField] private GameObject Controller;
    private PlayerControls playerInputs;

    public GameObject movableBackgroundOverlay;

    public static GameCanvas instance { get; private set; }

    private void Awake()
    {
        instance = this;

        playerInputs = new PlayerControls();
        playerInputs.UI.Cancel.started += _ => OnCancelKey();
        playerInputs.UI.Test.started += _ => OnTestKey();
        playerInputs.UI.HideUI.started += _ => OnHideUI(true);
        // HideUI acts as a held key: the UI hides on press and shows again on release.
        playerInputs.UI.HideUI.canceled += _ => OnHideUI(false);
        playerInputs.UI.SpeedUp.started += _ => OnSpeedUp();
        playerInputs.UI.SpeedDown.started += _ => OnSpeedDown();
        playerInputs.UI.SpeedZero.started += _ => OnSpeedZero();
    }

    public void OpenCodex()
    {
        OnCancelKey();
        StartCoroutine(LateOpenCodex());
    }

    public void OpenTrinkets()
    {
        OnCancelKey();
        StartCoroutine(LateOpenTrinkets());
    }

    IEnumerator LateOpenCodex()
    {
        // Menu panel 6 opens 0.1 s after the pause and tab 0 is chosen 0.3 s later;
        // LateOpenTrinkets differs only in choosing tab 3.
        yield return new WaitForSeconds(0.1f);
        Menu.instance.OpenPanel(6);
        yield return new WaitForSeconds(0.3f);
        CodexPanel.instance.OpenTab(0);
    }

    IEnumerator LateOpenTrinkets()
    {
        yield return new WaitForSeconds(0.1f);
        Menu.instance.OpenPanel(6);
        yield return new WaitForSeconds(0.3f);
        CodexPanel.instance.OpenTab(3);
    }

    public void OnHideUI(bool status)
    {
        if (status)
        {
            RTSCameraTargetController.Instance.HideUI();
        } else
        {
            RTSCameraTargetController.Instance.ShowUI();
        }
    }

    private void OnEnable()
    {
        Controller.SetActive(true);
        // This relies on Awake having created playerInputs, which Unity guarantees by calling
        // Awake before OnEnable.
        playerInputs.UI.Enable();
        playerInputs.Player.Enable();
    }

    private void OnDisable()
    {
        Controller.SetActive(false);
        playerInputs.UI.Disable();
        playerInputs.Player.Disable();
    }

    public void OnCancelKey()
    {
        // Board is looked up by name on each press; while the difficulty chooser is shown the
        // cancel key does nothing.
        if (!GameObject.Find("Board").GetComponent<BoardManager>().heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().difficultyParent.activeInHierarchy)
        {
            OnDismissKey();
            MenuCanvas.SetActive(true);
            PauseManager.instance.PauseGame();
        }
    }

    public void OnDismissKey()
    {
    }

    private void OnSpeedDown()
    {
        // Speed changes compound: two SpeedUp presses from 1 give 4, one SpeedDown then gives 2,
        // and SpeedZero resets the scale to 1, not 0.
        Time.timeScale /= 2;
    }

    private void OnSpeedUp()
    {
        Time.timeScale *= 2;
    }

    private void OnSpeedZero()
    {
        Time.timeScale = 1;
    }

    public void OnTestKey()
    {
    }

    private void OnMouseDown()
    {
    }


    void Start()
    {
        StartCoroutine(LateStart(1f));
    }

    public void OpenGaveUpPanel()
    {
    }

    IEnumerator LateStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void LateUpdate()
    {
        Vector3 mousePos = Input.mousePosition;
        mousePos.x -= Screen.width / 2;
        mousePos.y -= Screen.height / 2;
        // Example at 1920x1080: the cursor at the right edge is 960 from centre and 960 / 80 = 12,
        // inside the 32.4 limit, so the offset is 12; each axis is capped at 3% of screen height.
        float bg_RangeMax = Screen.height * 0.03f;
        movableBackgroundOverlay.GetComponent<RectTransform>().localPosition = new Vector3(Mathf.Clamp(mousePos.x / 80, -bg_RangeMax, bg_RangeMax), Mathf.Clamp(mousePos.y / 80, -bg_RangeMax, bg_RangeMax), 0);
    }
}
