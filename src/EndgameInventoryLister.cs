/*
 * Fills one panel of the end-of-run screen from the board state when this object starts. The
 * great-grandparent's name picks the victory or defeat sound. The grandparent's name decides the
 * panel's role: a "Trinkets" panel rolls and shows newly unlocked trinkets, and an "Inventory"
 * panel lists the held items. Every instance then resets the saved game, hides the bonus coin's
 * first child and sets the difficulty label from the stage count.
 */
using Coffee.UIEffects;
using System.Collections.Generic;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;

public class EndgameInventoryLister : MonoBehaviour
{
    [SerializeField] private BoardManager boardManager;
    [SerializeField] private GameObject endgameItemPrefab;
    [SerializeField] private GameObject endgameTrinketPrefab;

    void Start()
    {
        // If the great-grandparent is named neither "Victory" nor "Defeat", no sound plays, but
        // the reset and the listing below still run.
        if (transform.parent.parent.parent.name == "Victory")
        {
            GameAudioManager.instance.Play("Victory");

            List<Trinket> trinketsDroped = new List<Trinket>();
            // Because the name test is part of the loop condition, panels not named "Trinkets..."
            // add nothing and the list stays empty.
            for (int i = 0; transform.parent.parent.name.StartsWith("Trinkets") && i < boardManager.amountOfTrinketsToUnlock; i++)
            {
                // Trinkets are rolled only by the lister under "Trinkets...", which shows them; the
                // hero card must be the first child of heroCardSlot.
                trinketsDroped.Add(boardManager.GetComponent<TrinketUnlockManager>().DropTrinket(boardManager.heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().tier));
            }

            if (trinketsDroped.Count != 0 && transform.parent.parent.name.StartsWith("Trinkets"))
            {
                foreach (Trinket trinket in trinketsDroped)
                {
                    // DropTrinket can return null; those slots are skipped, so they get no prefab
                    // and no unlock record.
                    if (trinket == null)
                    {
                        continue;
                    }

                    GameObject item = Instantiate(endgameTrinketPrefab, transform);

                    item.transform.GetChild(0).GetComponent<Image>().sprite = trinket.InventoryImage;

                    // The language suffix is appended to "Name" and "Description", so each
                    // language has its own field on the trinket, read by reflection.
                    string name = (string)trinket.GetType().GetField("Name" + boardManager.GetComponent<LocalizationSuffixManager>().AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(trinket);
                    string description = (string)trinket.GetType().GetField("Description" + boardManager.GetComponent<LocalizationSuffixManager>().AddSuffixForLocalization(boardManager.currentLanguageIndex)).GetValue(trinket);
                    
                    // "/z" becomes a comma and full-width punctuation becomes ASCII before the
                    // name and description go into the tooltip.
                    item.transform.GetChild(0).GetComponent<ReactToPointer>().TooltipMessage = "<b>" + name + "</b><br>" + description.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");

                    // LatestUnlocks is a comma-separated id list: an existing "5" plus id 12 gives
                    // "5,12", and the first id is stored alone so there is no leading comma.
                    if (Save.instance.PlayerPrefs.HasKey("LatestUnlocks"))
                    {
                        Save.instance.PlayerPrefs.SetString("LatestUnlocks", Save.instance.PlayerPrefs.GetString("LatestUnlocks", "") + "," + trinket.TrinketId.ToString());
                    }
                    else
                    {
                        Save.instance.PlayerPrefs.SetString("LatestUnlocks", trinket.TrinketId.ToString());
                    }
                }
            }
        }
        else if (transform.parent.parent.parent.name == "Defeat")
        {
            GameAudioManager.instance.Play("Defeat");
        }

        // This runs in every panel's Start whatever the outcome, so it runs once per lister
        // instance.
        Save.instance.Game.Reset();

        // Deactivate Bonus Coins
        GameObject bonusCoin = GameObject.Find("BonusCoin");
        GameObject bonusCoinClone = GameObject.Find("BonusCoin(Clone)");

        // Only one coin is hidden, and the plain "BonusCoin" is chosen over the clone when both
        // exist.
        if (bonusCoin != null)
        {
            bonusCoin.transform.GetChild(0).gameObject.SetActive(false);
        }
        else if (bonusCoinClone != null)
        {
            bonusCoinClone.transform.GetChild(0).gameObject.SetActive(false);
        }

        // Counts of 29, 30 and 31 stages map to Easy, Normal and Hard; any other count leaves the
        // label untouched.
        if (boardManager.GetComponent<RunInfoParser>().run.StageList.Count == 29)
        {
            transform.parent.parent.parent.GetChild(2).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Easy Difficulty");
        }
        else if (boardManager.GetComponent<RunInfoParser>().run.StageList.Count == 30)
        {
            transform.parent.parent.parent.GetChild(2).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Normal Difficulty");
        }
        else if (boardManager.GetComponent<RunInfoParser>().run.StageList.Count == 31)
        {
            transform.parent.parent.parent.GetChild(2).GetComponent<TMP_Text>().text = LocalizationManager.instance.Translate("Hard Difficulty");
        }

        foreach (GameObject item in boardManager.itemsInInventory)
        {
            // The name test sits inside the loop, so only panels named "Inventory..." create
            // entries.
            if (transform.parent.parent.name.StartsWith("Inventory"))
            {
                GameObject inventoryItem = Instantiate(endgameItemPrefab, transform);

                inventoryItem.transform.GetChild(0).GetComponent<Image>().sprite = item.GetComponent<ItemInfo>().itemInventoryImage.sprite;

                // Items with an id above 17000 get the UIShiny effect switched on.
                if (item.GetComponent<ItemInfo>().itemId > 17000)
                {
                    inventoryItem.transform.GetChild(0).GetComponent<UIShiny>().enabled = true;
                }

                // An amount of 1 shows an empty label, while an amount of 3 shows "x3".
                if (item.GetComponent<ItemInfo>().itemAmount == 1)
                {
                    inventoryItem.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text = "";
                }
                else
                {
                    inventoryItem.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text = "x" + item.GetComponent<ItemInfo>().itemAmount.ToString();
                }

                inventoryItem.transform.GetChild(0).GetComponent<ReactToPointer>().TooltipMessage = "<b>" + item.GetComponent<ItemInfo>().localizedItemName + "</b><br>" + item.GetComponent<ItemInfo>().localizedDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            }
        }
    }
}
