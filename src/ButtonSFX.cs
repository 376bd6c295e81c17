/*
 * Plays the UI sound ButtonHovered when the pointer enters this element and ButtonClicked when it
 * is pressed, through UIAudioManager.instance.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class ButtonSFX : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
    public void OnPointerEnter(PointerEventData ped)
    {
        UIAudioManager.instance.Play("ButtonHovered");
    }
    public void OnPointerDown(PointerEventData ped)
    {
        UIAudioManager.instance.Play("ButtonClicked");
    }
}
