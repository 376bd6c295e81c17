using UnityEngine;

/// <summary>
/// Stops game time while the menu is open.
/// </summary>
public class PauseManager : MonoBehaviour
{
    public static PauseManager instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
    }
}
