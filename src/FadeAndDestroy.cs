/*
 * Fades this object's CanvasGroup to full opacity over 0.25 s whenever it starts or is re-enabled.
 * On request, it fades the group out and then deactivates the object instead of destroying it.
 */
using UnityEngine;

public class FadeAndDestroy : MonoBehaviour {
    void Start()
    {
        FadeIn();
    }

    void OnEnable()
    {
        FadeIn();
    }

    public void FadeAndDestroyObject()
    {
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() => {
            gameObject.SetActive(false);
        });

        // Every object tagged TutorialDiceSlotFrame is destroyed at once, not after the fade ends.
        var tutorialFrames = GameObject.FindGameObjectsWithTag("TutorialDiceSlotFrame");
        foreach (var frame in tutorialFrames)
        {
            Destroy(frame);
        }
    }

    public void FadeIn()
    {
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 0.25f);
    }
}
