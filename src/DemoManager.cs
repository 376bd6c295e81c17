/*
 * Reports the build type by searching Application.version for marker words, opens web pages
 * through the Steam overlay or the browser, and destroys the demo and congratulation panels on
 * Close. Awake publishes this object as the static instance and hooks the static quit event, which
 * OnDestroy unhooks. Start runs a coroutine that waits demoTime seconds.
 */
using System;
using System.Collections;
using UnityEngine;

public class DemoManager : MonoBehaviour
{
    public GameObject DemoPanel;
    public GameObject CongratulationPanel;

    public int demoTime = 870;
    public static DemoManager instance { get; private set; }

    public GameObject QQButton;

    void Start()
    {
        TriggerDemoEnd();
    }

    void Awake()
    {
        instance = this;

        Application.quitting += OnApplicationQuitting;
    }

    private void OnDestroy()
    {
        Application.quitting -= OnApplicationQuitting;
    }

    private void OnApplicationQuitting()
    {
        if (!Application.isEditor && !IsDemo())
        {
            if (IsBeta()) return;
        }
    }

    public bool IsDemo()
    {
        // These are plain substring tests and do not exclude each other: a version containing both
        // "demo" and "beta" makes IsDemo and IsBeta both true.
        return Application.version.Contains("demo");
    }

    public bool IsEarlyAccess()
    {
        return Application.version.Contains("early-access");
    }

    public bool IsFull()
    {
        return Application.version.Contains("full");
    }

    public bool IsBeta()
    {
        return Application.version.Contains("beta");
    }

    public void TriggerDemoEnd()
    {
        StartCoroutine(LateTriggerDemoEnd());
    }

    public void Wishlist()
    {
        Steamworks.SteamFriends.ActivateGameOverlayToWebPage("https://store.steampowered.com/app/APP_ID/Dice__Fold/?utm_source=demo", Steamworks.EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }

    public void Discord()
    {
        Application.OpenURL("https://discord.gg/INVITE_CODE");
    }

    public void QQ()
    {
        Application.OpenURL("https://qm.qq.com/q/GROUP_CODE");
    }

    public void Close()
    {
        // A panel is destroyed only if it exists and is itself active, so an inactive panel
        // survives and a later Close can still remove it.
        if (DemoPanel != null && DemoPanel.activeSelf) Destroy(DemoPanel);
        if (CongratulationPanel != null && CongratulationPanel.activeSelf) Destroy(CongratulationPanel);
    }

    

    public void InstandDemoEnd()
    {

    }

    public IEnumerator LateTriggerDemoEnd()
    {
        yield return new WaitForSeconds(demoTime);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
