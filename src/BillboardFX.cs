/*
 * Keeps this object turned the same way the main camera faces, adding its starting rotation on top
 * every frame.
 */
using UnityEngine;

public class BillboardFX : MonoBehaviour
{
    void Start()
    {
        originalRotation = transform.rotation;
        mainCamera = Camera.main;
    }

    void LateUpdate()
    {
        transform.rotation = mainCamera.transform.rotation * originalRotation;
    }

    private Camera mainCamera;
    private Quaternion originalRotation;
}
