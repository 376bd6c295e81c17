/*
 * Ten seconds after Start, calls FadeAndDestroyObject on the FadeAndDestroy component, which must
 * be on this same object.
 */
using System.Collections;
using UnityEngine;

public class AutoDestroyRandomlyAcquiredItem : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(AutoDestroyAfter10Seconds());
    }

    IEnumerator AutoDestroyAfter10Seconds()
    {
        yield return new WaitForSeconds(10);
        GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
    }
}
