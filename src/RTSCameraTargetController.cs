using UnityEngine;

/// <summary>
/// Holds the camera settings and hides the game interface while the HideUI key is held.
/// </summary>
public class RTSCameraTargetController : MonoBehaviour
{
    [SerializeField] private GameObject gameUI;

    public float cameraSensitivity = 0.5f;

    public bool FreeformCamera { get; set; }

    public static RTSCameraTargetController Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void HideUI()
    {
        gameUI.SetActive(false);
    }

    public void ShowUI()
    {
        gameUI.SetActive(true);
    }

    public void ChangeCameraSensitivity(float sensitivity)
    {
        cameraSensitivity = sensitivity;
    }
}
