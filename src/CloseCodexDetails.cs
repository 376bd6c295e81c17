/*
 * Destroys this component's grandparent GameObject together with everything under it.
 */
using UnityEngine;

public class CloseCodexDetails : MonoBehaviour
{
    public void CloseCodexDetailsOnClick()
    {
        Object.Destroy(base.transform.parent.parent.gameObject);
    }
}
