/*
 * Opens the Steam overlay at the store or discussion page, and in demo builds unlocks the Warrior
 * hero when the player uses the wishlist button. Awake caches the UnlockManager from the "Board"
 * object. Start hides this panel in builds whose version lacks "demo".
 */
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class Wishlist : MonoBehaviour
{
    UnlockManager unlockManager;
    public GameObject WishlistToUnlockButtonObject;

    void Awake()
    {
        unlockManager = GameObject.Find("Board").GetComponent<UnlockManager>();
    }

    void Start()
    {
        // Without a CanvasGroup nothing changes; otherwise non-demo builds get an invisible,
        // non-interactable panel.
        if (!(Application.version.Contains("demo")) && GetComponent<CanvasGroup>())
        {
            GetComponent<CanvasGroup>().alpha = 0;
            GetComponent<CanvasGroup>().interactable = false;
        }
    }

    public void WishlistButton()
    {
        SteamFriends.ActivateGameOverlayToWebPage("https://store.steampowered.com/app/2693930/Dice__Fold/?utm_source=demo");
    }

    public void WishlistToUnlockButton()
    {
        SteamFriends.ActivateGameOverlayToWebPage("https://store.steampowered.com/app/2693930/Dice__Fold/?utm_source=demo");

        // Started before the demo check, so the button hides after three seconds in every build.
        StartCoroutine(hideButton());
        if (DemoManager.instance.IsDemo())
        {
            Save.instance.PlayerPrefs.SetInt("didWishlist", 1);
            unlockManager.unlockedHeroes.Add("Warrior");

            // Picks the first HeroCard-tagged object whose heroName is Warrior; if none matches,
            // hero is null.
            GameObject hero = System.Linq.Enumerable.FirstOrDefault(
            System.Linq.Enumerable.Where(
                GameObject.FindGameObjectsWithTag("HeroCard"),
                card => card.GetComponent<HeroCardInfo>().heroName == "Warrior"
            ));

            // Fixed child indexes follow the card's hierarchy order; reordering its children
            // changes which objects are shown or hidden.
            hero.transform.GetChild(3).GetChild(0).GetComponent<CanvasGroup>().alpha = 1;
            hero.transform.GetChild(4).gameObject.SetActive(false);
            hero.transform.GetChild(6).gameObject.SetActive(false);
            hero.transform.GetChild(9).gameObject.SetActive(false);
        }

    }

    public IEnumerator hideButton()
    {
        yield return new WaitForSeconds(3f);
        WishlistToUnlockButtonObject.SetActive(false);
    }

    public void SendFeedback()
    {
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/app/2693930/discussions/");
    }
}
