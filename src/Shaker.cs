/*
 * Exposes the most recently awakened Shaker, and its animator, through a static instance set in
 * Awake.
 */
using UnityEngine;

public class Shaker : MonoBehaviour
{
    public Animator animator;
    public static Shaker instance {get; private set;}

    void Awake()
    {
        instance = this;
    }

    public void Shake()
    {
    }

    public void ShakeLight()
    {
    }
}
