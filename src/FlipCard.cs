/*
 * On click, turns a card between its back (y near 180) and its face (y near 0) with a 0.75 s
 * rotation.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FlipCard : MonoBehaviour, IPointerClickHandler
{
    public bool isFlipped;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks while the card is mid-turn fall outside both angle windows and are ignored.
        if (transform.rotation.eulerAngles.y > 178 && !isFlipped)
        {
            LeanTween.rotateY(gameObject, 0, 0.75f);
            isFlipped = true;
        }
        else if (transform.rotation.eulerAngles.y < 2 && isFlipped) 
        {
            FlipBack();
            isFlipped = false;
        }
    }

    public void FlipBack()
    {
        LeanTween.rotateY(gameObject, 180, 0.75f);
    }
}
