/*
 * Each time the object is enabled, it waits four seconds and, if still active in the hierarchy,
 * fades its CanvasGroup to zero over half a second and deactivates itself.
 */
using System.Collections;
using UnityEngine;

public class InventoryIndicatorDisabler : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(4);
        if (gameObject.activeInHierarchy)
        {
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.5f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
