using UnityEngine;
using UnityEngine.UI;

public class ControlButton : MonoBehaviour
{
    public Image ControlImage;
    public Sprite KeyboardControlIcon;
    public Sprite XboxControlIcon;
    public Sprite PlaystationControlIcon;
    public Sprite SteamDeckControlIcon;

    public void OnEnable()
    {
        // InputMode 0 is keyboard, 1 Xbox, 2 PlayStation and 3 Steam Deck. Any other value keeps
        // the current sprite. It is read on each enable, so a change shows the next time the
        // button appears.
        switch(Save.instance.PlayerPrefs.GetInt("InputMode", 0))
        {
            case 0:
                ControlImage.sprite = KeyboardControlIcon;
                break;
            case 1:
                ControlImage.sprite = XboxControlIcon;
                break;
            case 2:
                ControlImage.sprite = PlaystationControlIcon;
                break;
            case 3:
                ControlImage.sprite = SteamDeckControlIcon;
                break;
            default:
                break;
        }
    }

}
