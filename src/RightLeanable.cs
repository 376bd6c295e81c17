/*
 * At Start, moves this object 70 local units right when the main camera aspect is at least 1.7.
 */
using UnityEngine;

public class RightLeanable : MonoBehaviour
{
    void Start()
    {
        if (Camera.main.aspect >= 1.7) {
            transform.localPosition = 
            new Vector3(transform.localPosition.x + 70, transform.localPosition.y, transform.localPosition.z);
        }
    }
}
