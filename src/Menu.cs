using UnityEngine;

/// <summary>
/// The in-game menu; panel 6 holds the codex.
/// </summary>
public class Menu : MonoBehaviour
{
    public GameObject[] panels;

    public static Menu instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows only panels[index]; index must be valid.
    /// </summary>
    public void OpenPanel(int index)
    {
        foreach (GameObject panel in panels)
        {
            panel.SetActive(false);
        }
        panels[index].SetActive(true);
    }
}
