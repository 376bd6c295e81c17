using UnityEngine;

/// <summary>
/// Pauses the game's sound while the menu is open. The game clock keeps running: the codex opens
/// after waits, and a language change reloads the board from inside the menu.
/// </summary>
public class PauseManager : MonoBehaviour
{
    public static PauseManager instance { get; private set; }

    private void Awake()
    {
        instance = this;
        // The sound's pause is global and outlasts a reload of the board from the menu (a language
        // change), so each new board starts with its sound on.
        AudioListener.pause = false;
    }

    public void PauseGame()
    {
        AudioListener.pause = true;
    }

    /// <summary>
    /// The menu's close button: hides the menu and lets the sound play again.
    /// </summary>
    public void ResumeGame()
    {
        Menu.instance.gameObject.SetActive(false);
        AudioListener.pause = false;
    }
}
