/*
 * Loads the scene at build index 1 as soon as this component starts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadManager : MonoBehaviour
{
    void Awake()
    {
    }

    void Start()
    {
        SceneManager.LoadScene(1);
    }
}
