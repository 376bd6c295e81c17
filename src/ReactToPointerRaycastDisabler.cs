/*
 * Disables every active ReactToPointer outside this object's hierarchy while this object is
 * enabled and re-enables them on disable, leaving pointer reactions only within this hierarchy.
 */
using TwoPm.TooltipDemo;
using UnityEngine;

public class ReactToPointerRaycastDisabler : MonoBehaviour
{
    void OnEnable()
    {
        foreach (ReactToPointer obj in FindObjectsOfType<ReactToPointer>())
        {
            if (!obj.transform.IsChildOf(transform))
            {
                obj.enabled = false;
            }
        }
    }

    void OnDisable()
    {
        foreach (ReactToPointer obj in FindObjectsOfType<ReactToPointer>())
        {
            if (!obj.transform.IsChildOf(transform))
            {
                obj.enabled = true;
            }
        }
    }
}
