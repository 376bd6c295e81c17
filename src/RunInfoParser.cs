/*
 * Restores a saved run onto the board when the scene starts. Awake resolves the Run for the
 * inspector's runId through the run list. Start acts only when the save reports a nonzero current
 * stage: it reads the stored values from the Save game data and writes them into the sibling
 * BoardManager. It also rebuilds the hero card, an optional companion card, the dice slots, the
 * inventory items and the trinkets from prefabs, and reapplies item and trinket effects. Last, it
 * lowers currentStage and invokes the hero selection panel's enter handler.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class RunInfoParser : MonoBehaviour
{
    /// <summary>
    /// Key passed to runs.GetRunById; Start replaces it with the saved run id before the run is
    /// looked up again.
    /// </summary>
    public int runId;
    /// <summary>
    /// Cached lookup result that is not recomputed on its own, so it goes stale if runId is
    /// assigned directly instead of through ChangeRunId.
    /// </summary>
    public Run run;
    /// <summary>
    /// Read from the save in Start; a value of zero skips the entire restore.
    /// </summary>
    public int currentStage;
    public StageTracker stageTracker;
    public GameObject heroSelectionPanel;
    public Transform cardStack;

    public List<MonsterCard> selectedMonsters;
    public List<UpgradeCard> selectedUpgradeCards;
    public List<BossCard> selectedBosses;
    public List<HeroCard> selectedHeroes;
    public List<CompanionCard> selectedCompanions;
    public List<Item> selectedItems;
    UpgradeCard selectedUpgradeCard;
    HeroCard selectedHeroCard;
    CompanionCard selectedCompanionCard;
    Item selectedItemCard;

    /// <summary>
    /// Holds only the most recently created item instance, because each pass of the inventory loop
    /// in Start reassigns it.
    /// </summary>
    GameObject loadedItemInstance;


    [Space]

    [Header("List References")]
    public RunList runs;
    public MonsterCardList monsters;
    public UpgradeCardList upgradeCards;
    public BossCardList bosses;
    public HeroList heroes;
    public CompanionList companions;
    public ItemList items;
    public TrinketList trinkets;

    [Space]
    [Header("Prefab References")]
    public GameObject monsterCardPrefab;
    public GameObject bossCardPrefab;
    public GameObject heroCardPrefab;
    public GameObject upgradeCardPrefab;
    public GameObject companionCardPrefab;
    public GameObject itemCardPrefab;

    /// <summary>
    /// Runs before Start, so run is resolved from the inspector value first and may be replaced
    /// once Start loads the saved id.
    /// </summary>
    void Awake()
    {
        //Calls the GetRunById function from RunList to get the current Run
        run = (runs.GetRunById(runId));
    }

    /// <summary>
    /// Keeps runId and the cached run in step by always doing the lookup again.
    /// </summary>
    public void ChangeRunId(int newRunId)
    {
        runId = newRunId;
        run = (runs.GetRunById(runId));
    }

    // Start is called before the first frame update
    private void Start()
    {
        currentStage = Save.instance.Game.GetCurrentStage(0);

        if (currentStage != 0)
        {

            // Picks music intensity from the stage. For example, stage 15 gives 1 and stage 25
            // gives 2, while stage 35 or higher falls to the else branch and gets 0, the same as
            // stages below 10.
            if (currentStage < 10)
            {
                Music.instance.ChangeMusicIntensity(0);
            }
            else if (currentStage >= 10 && currentStage < 20)
            {
                Music.instance.ChangeMusicIntensity(1);
            }
            else if (currentStage >= 20 && currentStage < 35)
            {
                Music.instance.ChangeMusicIntensity(2);
            }
            else
            {
                Music.instance.ChangeMusicIntensity(0);
            }

            // The saved run id goes through ChangeRunId so that run is refreshed along with runId.
            runId = (Save.instance.Game.GetRunId(0));

            ChangeRunId(runId);

            // The hero comes from the save, so the selection panel is hidden instead of offered.
            GetComponent<BoardManager>().heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().heroSelectionPanel.SetActive(false);

            GameObject heroCardInstance;
            heroCardInstance = Instantiate(heroCardPrefab, GetComponent<BoardManager>().heroCardSlot);
            // The hero card gets its hero by the saved id and its saved skill readiness.
            heroCardInstance.GetComponent<HeroCardInfo>().hero = heroes.GetHeroCardById(Save.instance.Game.GetHeroId(0));
            heroCardInstance.GetComponent<HeroCardInfo>().heroSkillReady = Save.instance.Game.GetHeroSkillReady(0);

            // A saved companion id of 0 means no companion, so a companion card is created only
            // for a nonzero id.
            if (Save.instance.Game.GetCompanionId(0) != 0)
            {
                GameObject companionCardInstance;
                companionCardInstance = Instantiate(companionCardPrefab, GetComponent<BoardManager>().companionCardSlot);
                companionCardInstance.GetComponent<CompanionCardInfo>().companion = companions.GetCompanionCardById(Save.instance.Game.GetCompanionId(0));
                companionCardInstance.GetComponent<Animator>().enabled = true;
                companionCardInstance.GetComponent<CompanionCardInfo>().specialIcon.gameObject.SetActive(true);
            }

            GetComponent<BoardManager>().goldAmount = Save.instance.Game.GetGoldAmount(0);
            GetComponent<BoardManager>().UpdateGoldAmountText();

            GetComponent<BoardManager>().silverAmount = Save.instance.Game.GetSilverAmount(0);
            GetComponent<BoardManager>().UpdateSilverAmountText();

            GetComponent<BoardManager>().totalRollCount = Save.instance.Game.GetTotalRollCount(0);
            GetComponent<BoardManager>().totalTurnCount = Save.instance.Game.GetTotalTurnCount(0);

            GetComponent<BoardManager>().numOfDungeonMastersSpawned = Save.instance.Game.GetNumOfDungeonMastersSpawned(0);
            GetComponent<BoardManager>().numOfD6SlotCompleted = Save.instance.Game.GetNumOfD6SlotCompleted(0);

            GetComponent<BoardManager>().numOfRedDiceRolled = Save.instance.Game.GetNumOfRedDiceRolled(0);
            GetComponent<BoardManager>().numOfBlueDiceRolled = Save.instance.Game.GetNumOfBlueDiceRolled(0);
            GetComponent<BoardManager>().numOfOrangeDiceRolled = Save.instance.Game.GetNumOfOrangeDiceRolled(0);
            GetComponent<BoardManager>().numOfGrayDiceRolled = Save.instance.Game.GetNumOfGrayDiceRolled(0);

            GetComponent<BoardManager>().silverConversionRate = Save.instance.Game.GetSilverConversionRate(0);
            // The tooltip is translated and then every "10" in the result is replaced by the saved
            // rate. For example, a rate of 5 yields "5 Silver Coin turns into 1 Gold Coin" if the
            // translation keeps the "10".
            GetComponent<BoardManager>().silverImage.GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = LocalizationManager.instance.Translate("<b>Silver Coin:</b> 10 Silver Coin turns into 1 Gold Coin").Replace("10", GetComponent<BoardManager>().silverConversionRate.ToString());

            GetComponent<BoardManager>().dungeonMasterSpawnRoll = Save.instance.Game.GetDungeonMasterSpawnRoll(0);

            // Same substitution with "7" and the saved spawn roll; any other "7" in the translated
            // text would also be replaced.
            GetComponent<BoardManager>().turnMeter.transform.GetChild(3).GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage = LocalizationManager.instance.Translate("After rolling 7 times in a Stage: Dungeon Master will unfold").Replace("7", GetComponent<BoardManager>().dungeonMasterSpawnRoll.ToString());

            // The turn meter's maximum equals the saved spawn roll, so the meter is full at the
            // roll count named in the tooltip above.
            GetComponent<BoardManager>().turnMeter.maxValue = GetComponent<BoardManager>().dungeonMasterSpawnRoll;
            GetComponent<BoardManager>().d6SetBonusCoinAmount = Save.instance.Game.GetD6SetBonusCoinAmount(0);

            GetComponent<BoardManager>().amountOfTrinketsToUnlock = Save.instance.Game.GetAmountOfTrinketsToUnlock(0);

            GetComponent<BoardManager>().rollAmount = Save.instance.Game.GetRollAmount(0);

            GetComponent<BoardManager>().lastCompanionId = Save.instance.Game.GetLastCompanionId(0);

            // Called after rollAmount is restored so the button text shows the loaded value.
            GetComponent<BoardManager>().UpdateRollButtonText();

            for (int i = 0; i < GetComponent<BoardManager>().d6Set.transform.childCount; i++)
            {
                // Saved slot states are indexed by child position, so the saved list needs at
                // least as many entries as d6Set has children. The list is fetched again on each
                // pass.
                GetComponent<BoardManager>().d6Set.transform.GetChild(i).GetComponent<DiceSlot>().isConditionMet = Save.instance.Game.GetD6SetSlotStates(new List<bool>())[i];
                if (GetComponent<BoardManager>().d6Set.transform.GetChild(i).GetComponent<DiceSlot>().isConditionMet)
                {
                    // A met slot shows its conditionMetSprite and has its BoxCollider2D turned
                    // off.
                    GetComponent<BoardManager>().d6Set.transform.GetChild(i).GetComponent<Image>().sprite = GetComponent<BoardManager>().d6Set.transform.GetChild(i).GetComponent<DiceSlot>().conditionMetSprite;
                    GetComponent<BoardManager>().d6Set.transform.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
                }

            }


            // Activates the first N dice holder children, where N is the saved bag slot count; N
            // must not exceed the holder's child count.
            for (int i = 0; i < Save.instance.Game.GetDiceBagSlotCount(0); i++)
            {
                GetComponent<BoardManager>().diceHolder.transform.GetChild(i).gameObject.SetActive(true);
            }

            // Dice placement runs as a coroutine, so it can continue after Start returns while the
            // rest of the restore goes on.
            StartCoroutine(PlaceSavedDiceOnHold());

            for (int i = 0; i < Save.instance.Game.GetItemsInInventory(new List<int>()).Count; i++)
            {
                Item loadedItem;
                // Saved item ids and saved item amounts are parallel lists that are both read at
                // index i.
                loadedItem = items.GetItemById(Save.instance.Game.GetItemsInInventory(new List<int>())[i]);

                loadedItemInstance = Instantiate(GetComponent<BoardManager>().passiveItemPrefab, GetComponent<BoardManager>().inventoryContent);
                loadedItemInstance.GetComponent<ItemInfo>().item = loadedItem;

                //Add item to 'itemsInInventory' because of counting purposes, such as preventing player from having too many items. 
                GetComponent<BoardManager>().itemsInInventory.Add(loadedItemInstance);
                loadedItemInstance.GetComponent<ItemInfo>().itemAmount = Save.instance.Game.GetItemAmounts(new List<int>())[i];
                loadedItemInstance.GetComponent<ItemInfo>().UpdateItemAmountText();

                loadedItemInstance.transform.SetParent(GetComponent<BoardManager>().inventoryContent);
                // Starts fully transparent; the LeanTween call below fades it to opaque over 0.5
                // seconds with a cubic ease-in.
                loadedItemInstance.GetComponent<CanvasGroup>().alpha = 0;

                loadedItemInstance.GetComponent<ItemInfo>().item = loadedItem;

                foreach (GameObject ownedItem in GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().item.Unique).ToList())
                {
                    GetComponent<BoardManager>().ownedUniqueItemsIds.Add(ownedItem.GetComponent<ItemInfo>().item.ItemId);
                }


                LeanTween.alphaCanvas(loadedItemInstance.GetComponent<CanvasGroup>(), 1.0f, 0.5f).setEaseInCubic();

                // On load, items of type "WhenPurchased" are not used again, and ids 7040 and 7046
                // skip UseItem and set their board flags below instead.
                if (loadedItemInstance.GetComponent<ItemInfo>().item.ItemType != "WhenPurchased" && loadedItemInstance.GetComponent<ItemInfo>().item.ItemId != 7040 && loadedItemInstance.GetComponent<ItemInfo>().item.ItemId != 7046)
                {
                    loadedItemInstance.GetComponent<ItemInfo>().UseItem();
                }

                if (loadedItemInstance.GetComponent<ItemInfo>().item.ItemId == 7040)
                {
                    GetComponent<BoardManager>().isRoninsHeadbandItemUsed = true;
                }

                if (loadedItemInstance.GetComponent<ItemInfo>().item.ItemId == 7046)
                {
                    GetComponent<BoardManager>().isCrystalToothItemUsed = true;
                }
            }

            // Existing trinket children are destroyed before the rebuild. Destroy takes effect at
            // the end of the frame, so they still exist while the new instances are added.
            foreach (Transform child in GetComponent<BoardManager>().trinketsInInventoryParent)
            {
                Destroy(child.gameObject);
            }

            for (int i = 0; i < Save.instance.Game.GetTrinketsInInventory(new List<int>()).Count; i++)
            {
                Trinket loadedTrinket;
                loadedTrinket = trinkets.GetTrinketById(Save.instance.Game.GetTrinketsInInventory(new List<int>())[i]);

                // The board keeps trinket ids, not instances, in trinketsInInventory.
                GetComponent<BoardManager>().trinketsInInventory.Add(loadedTrinket.TrinketId);

                GameObject loadedTrinketInstance;
                loadedTrinketInstance = Instantiate(GetComponent<BoardManager>().trinketPrefab, GetComponent<BoardManager>().trinketsInInventoryParent);
                loadedTrinketInstance.GetComponent<TrinketInfo>().trinket = loadedTrinket;
                // Restored trinkets are display-only buttons.
                loadedTrinketInstance.GetComponent<Button>().interactable = false;

                // Only non-unique trinkets reapply their effect here; unique ones are just shown.
                if (!loadedTrinket.Unique)
                {
                    loadedTrinketInstance.GetComponent<TrinketInfo>().UseTrinket();
                }
            }

            // Fills the remaining slots up to three with locked placeholders. For example, one
            // saved trinket adds two placeholders, and three or more add none.
            for (int i = Save.instance.Game.GetTrinketsInInventory(new List<int>()).Count; i < 3; ++i)
            {
                GameObject loadedTrinketLockedInstance;
                loadedTrinketLockedInstance = Instantiate(GetComponent<BoardManager>().trinketLockedPrefab, GetComponent<BoardManager>().trinketsInInventoryParent);

                // The placeholders lose their tooltip component.
                Destroy(loadedTrinketLockedInstance.GetComponent<TwoPm.TooltipDemo.ReactToPointer>());
            }

            // Lowers only this component's stage field by one, right before the enter handler
            // runs; the saved stage is not written here.
            currentStage--;
            GetComponent<BoardManager>().heroSelectionPanelContent.GetComponent<HeroSelectionPanel>().EnterButtonOnClick();
        }
    }

}
