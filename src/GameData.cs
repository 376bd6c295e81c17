/*
 * Keeps a snapshot of the current run's board state and moves it between memory and a JSON file at
 * the path given to the constructor. The constructor loads that file, if it exists, into every
 * field. Save first calls each Set method, which pulls a value from live scene objects named
 * "Board", "DiceHolder" and "D6Set", and then serializes the whole object with JsonUtility. The
 * Get methods hand back the stored value, or the caller's default when an int is 0 or a list is
 * null. Reset deletes the file but leaves the in-memory fields as they are.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

[Serializable]
public class GameData
{
    /// <summary>
    /// Every [SerializeField] field below goes into the JSON file. Each is filled by its matching
    /// Set method during Save and read back through a Get method that takes a default.
    /// </summary>
    [SerializeField] int runId;
    [SerializeField] int heroId;
    /// <summary>
    /// A hero at 0 HP is stored as 0, which GetHeroHP cannot tell apart from no value, so it
    /// returns the caller's default instead.
    /// </summary>
    [SerializeField] int heroHP;
    [SerializeField] int companionId;
    [SerializeField] int companionHP;

    [SerializeField] int currentStage;
    [SerializeField] int goldAmount;
    [SerializeField] int silverAmount;
    /// <summary>
    /// Number of DiceHolder children active in the hierarchy at save time, not the number of dice
    /// held.
    /// </summary>
    [SerializeField] int diceBagSlotCount;    //Count

    /// <summary>
    /// One entry per occupied DiceHolder slot, holding the die object's name without its "(Clone)"
    /// suffix.
    /// </summary>
    [SerializeField] List<string> diceOnHold = new List<string>();            //Type

    /// <summary>
    /// heroDiceSlots and heroDiceSlotTexts are both built from the hero card's
    /// diceSlotsWithSiblings, so they line up index by index. heroDiceSlotStates comes from a
    /// separate list on the card and need not have the same length.
    /// </summary>
    [SerializeField] List<string> heroDiceSlots = new List<string>();    //Type
    [SerializeField] List<bool> heroDiceSlotStates = new List<bool>(); //D6SetSlotStates
    [SerializeField] List<bool> heroDiceSlotTexts = new List<bool>(); //Is Text On/Off

    /// <summary>
    /// Built the same way as the hero lists, from the card in the companion slot.
    /// </summary>
    [SerializeField] List<string> companionDiceSlots = new List<string>();    //Type
    [SerializeField] List<bool> companionDiceSlotStates = new List<bool>();   //D6SetSlotStates
    [SerializeField] List<bool> companionDiceSlotTexts = new List<bool>(); //Is Text On/Off

    /// <summary>
    /// itemsInInventory and itemAmounts are filled from the same BoardManager list in the same
    /// order, so index i of each describes the same item. trinketsInInventory is copied from a
    /// separate list of ids.
    /// </summary>
    [SerializeField] List<int> itemsInInventory = new List<int>();             //Id
    [SerializeField] List<int> trinketsInInventory = new List<int>();             //Id
    [SerializeField] List<int> itemAmounts = new List<int>();                  //Amount

    /// <summary>
    /// One isConditionMet flag per child of "D6Set", in child order.
    /// </summary>
    [SerializeField] List<bool> d6SetSlotStates = new List<bool>();

    [SerializeField] int totalRollCount;
    [SerializeField] int totalTurnCount;

    [SerializeField] int numOfDungeonMastersSpawned;
    [SerializeField] int numOfD6SlotCompleted;
    [SerializeField] int heroSkillReady;

    [SerializeField] int numOfRedDiceRolled;
    [SerializeField] int numOfBlueDiceRolled;
    [SerializeField] int numOfOrangeDiceRolled;
    [SerializeField] int numOfGrayDiceRolled;


    [SerializeField] int silverConversionRate;
    [SerializeField] int dungeonMasterSpawnRoll;
    [SerializeField] int d6SetBonusCoinAmount;
    [SerializeField] int amountOfTrinketsToUnlock;

    /// <summary>
    /// Saved with any positive rollAmountModificationCounter already subtracted; see SetRollAmount.
    /// </summary>
    [SerializeField] int rollAmount;
    [SerializeField] int lastCompanionId;

    /// <summary>
    /// Neither public nor [SerializeField], so JsonUtility leaves it out of the file, and the
    /// loaded copy in Initilize never overwrites it.
    /// </summary>
    string savePath;
    /// <summary>
    /// Loads at once, so a new instance already reflects whatever file is at the path.
    /// </summary>
    public GameData(string path)
    {
        savePath = path;
        Initilize();
    }
    /// <summary>
    /// Reads the whole file, deserializes it into a temporary GameData and copies each field
    /// across. When the file is missing nothing changes, so the fields keep their initial zeros and
    /// empty lists.
    /// </summary>
    public void Initilize()
    {
        if (File.Exists(savePath))
        {
            using (StreamReader r = new StreamReader(savePath))
            {
                string json = r.ReadToEnd();
                // The lists below are taken over by reference from this temporary object, not
                // copied element by element.
                GameData data = JsonUtility.FromJson<GameData>(json);
                runId = data.runId;
                heroId = data.heroId;
                heroHP = data.heroHP;
                companionId = data.companionId;
                companionHP = data.companionHP;
                currentStage = data.currentStage;
                goldAmount = data.goldAmount;
                silverAmount = data.silverAmount;
                diceBagSlotCount = data.diceBagSlotCount;
                diceOnHold = data.diceOnHold;
                heroDiceSlots = data.heroDiceSlots;
                heroDiceSlotStates = data.heroDiceSlotStates;
                heroDiceSlotTexts = data.heroDiceSlotTexts;
                companionDiceSlots = data.companionDiceSlots;
                companionDiceSlotStates = data.companionDiceSlotStates;
                companionDiceSlotTexts = data.companionDiceSlotTexts;
                itemsInInventory = data.itemsInInventory;
                trinketsInInventory = data.trinketsInInventory;
                itemAmounts = data.itemAmounts;
                d6SetSlotStates = data.d6SetSlotStates;

                totalRollCount = data.totalRollCount;
                totalTurnCount = data.totalTurnCount;
                numOfDungeonMastersSpawned = data.numOfDungeonMastersSpawned;
                numOfD6SlotCompleted = data.numOfD6SlotCompleted;
                heroSkillReady = data.heroSkillReady;
                numOfRedDiceRolled = data.numOfRedDiceRolled;
                numOfBlueDiceRolled = data.numOfBlueDiceRolled;
                numOfOrangeDiceRolled = data.numOfOrangeDiceRolled;
                numOfGrayDiceRolled = data.numOfGrayDiceRolled;
                silverConversionRate = data.silverConversionRate;
                dungeonMasterSpawnRoll = data.dungeonMasterSpawnRoll;
                d6SetBonusCoinAmount = data.d6SetBonusCoinAmount;
                amountOfTrinketsToUnlock = data.amountOfTrinketsToUnlock;
                
                rollAmount = data.rollAmount;
                lastCompanionId = data.lastCompanionId;
            }
        }
    }

    /// <summary>
    /// Every Set call runs before serialization so the file matches the scene at this moment. Each
    /// call needs its named scene objects and components to be present.
    /// </summary>
    public void Save()
    {
        SetRunId();

        SetHeroId();
        SetHeroHP();
        SetCompanionId();
        SetCompanionHP();

        SetCurrentStage();
        SetGoldAmount();
        SetSilverAmount();
        SetDiceBagSlotCount();

        SetDiceOnHold();
        
        SetHeroDiceSlots();
        SetHeroDiceSlotStates();
        SetHeroDiceSlotTexts();

        SetCompanionDiceSlots();
        SetCompanionDiceSlotStates();
        SetCompanionDiceSlotTexts();

        SetItemsInInventory();
        SetTrinketsInInventory();
        SetItemAmounts();

        SetD6SetSlotStates();

        SetTotalRollCount();
        SetTotalTurnCount();
        SetNumOfDungeonMastersSpawned();
        SetNumOfD6SlotCompleted();
        SetHeroSkillReady();
        SetNumOfRedDiceRolled();
        SetNumOfBlueDiceRolled();
        SetNumOfOrangeDiceRolled();
        SetNumOfGrayDiceRolled();

        SetSilverConversionRate();
        SetDungeonMasterSpawnRoll();
        SetD6SetBonusCoinAmount();
        SetAmountOfTrinketsToUnlock();
        
        SetRollAmount();
        SetLastCompanionId();

        Debug.Log("Saving Game!");
        Debug.Log(savePath);
        // Creates the folder for the save file if it is missing; an existing folder is left alone.
        Directory.CreateDirectory(Path.GetDirectoryName(savePath));
        // Changes the culture of the calling thread, and it stays en-US after Save returns, for
        // any later formatting on that thread.
        CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
        Thread.CurrentThread.CurrentCulture = culture;
        var json = JsonUtility.ToJson(this);
        // A StreamWriter opened on a path replaces any existing content, so each save overwrites
        // the previous file entirely.
        using (StreamWriter writer = new StreamWriter(savePath))
        {
            writer.WriteLine(json);
        }
    }

    /// <summary>
    /// Deletes only the file; the fields keep their values until a new instance is built or the
    /// next Save writes them again.
    /// </summary>
    public void Reset()
    {
        if (System.IO.File.Exists(savePath))
        {
            System.IO.File.Delete(savePath);
        }       
    }

    #region Run Management
    /// <summary>
    /// Like every int getter here, 0 counts as unset: a stored runId of 0 with defaultValue 7
    /// returns 7, while a stored 3 returns 3.
    /// </summary>
    public int GetRunId(int defaultValue)
    {
        if (runId != 0) { return runId; }
        return defaultValue;
    }
    /// <summary>
    /// Copies the run id held by the RunInfoParser on "Board".
    /// </summary>
    public void SetRunId()
    {
        runId = GameObject.Find("Board").GetComponent<RunInfoParser>().runId;
    }

    public int GetHeroId(int defaultValue)
    {
        if (heroId != 0) { return heroId; }
        return defaultValue;
    }
    /// <summary>
    /// The hero card is the first child of heroCardSlot. An empty slot stores 0, which GetHeroId
    /// then turns into the caller's default.
    /// </summary>
    public void SetHeroId()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            heroId = GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().cardId;
        }
        else
        {
            heroId = 0;
        }
    }

    public int GetCompanionId(int defaultValue)
    {
        if (companionId != 0) { return companionId; }
        return defaultValue;
    }
    public void SetCompanionId()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().companionCardSlot.childCount != 0)
        {
            companionId = GameObject.Find("Board").GetComponent<BoardManager>().companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().cardId;
        }
        else
        {
            companionId = 0;
        }
    }

    public int GetCurrentStage(int defaultValue)
    {
        if (currentStage != 0) { return currentStage; }
        return defaultValue;
    }
    public void SetCurrentStage()
    {
        currentStage = GameObject.Find("Board").GetComponent<RunInfoParser>().currentStage;
    }

    public int GetHeroHP(int defaultValue)
    {
        if (heroHP != 0) { return heroHP; }
        return defaultValue;
    }
    /// <summary>
    /// Reads hp from the same first child of heroCardSlot; 0 when the slot is empty.
    /// </summary>
    public void SetHeroHP()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            heroHP = GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().hp;
        }
        else
        {
            heroHP = 0;
        }
    }

    public int GetCompanionHP(int defaultValue)
    {
        if (companionHP != 0) { return companionHP; }
        return defaultValue;
    }
    public void SetCompanionHP()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().companionCardSlot.childCount != 0)
        {
            companionHP = GameObject.Find("Board").GetComponent<BoardManager>().companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().hp;
        }
        else
        {
            companionHP = 0;
        }
    }


    #endregion

    #region Coins
    public int GetGoldAmount(int defaultValue)
    {
        if (goldAmount != 0) { return goldAmount; }
        return defaultValue;
    }
    public void SetGoldAmount()
    {
        goldAmount = GameObject.Find("Board").GetComponent<BoardManager>().goldAmount;
    }

    public int GetSilverAmount(int defaultValue)
    {
        if (silverAmount != 0) { return silverAmount; }
        return defaultValue;
    }
    public void SetSilverAmount()
    {
        silverAmount = GameObject.Find("Board").GetComponent<BoardManager>().silverAmount;
    }
    #endregion

    #region Dice Bag
    public int GetDiceBagSlotCount(int defaultValue)
    {
        if (diceBagSlotCount != 0) { return diceBagSlotCount; }
        return defaultValue;
    }
    /// <summary>
    /// Starts from 0 so repeated saves don't add up, then counts active DiceHolder children: with
    /// five slots of which three are active, the count is 3.
    /// </summary>
    public void SetDiceBagSlotCount()
    {
        diceBagSlotCount = 0;
        foreach (Transform desiredSlot in GameObject.Find("DiceHolder").transform)
        {
            if (desiredSlot.gameObject.activeInHierarchy == true)
            {
                diceBagSlotCount++;
            }
        }
    }

    /// <summary>
    /// List getters check only for null, so an empty list is returned as it is. The caller gets the
    /// stored list itself, and changing it changes what the next Save would write unless that Save
    /// refills the list.
    /// </summary>
    public List<string> GetDiceOnHold(List<string> defaultValue)
    {
        if (diceOnHold != null) { return diceOnHold; }
        return defaultValue;
    }
    /// <summary>
    /// Records, in slot order, the first child's name of each occupied slot: slots holding
    /// "X(Clone)", nothing and "Y(Clone)" give ["X", "Y"], so the positions of empty slots are
    /// lost. Unlike SetDiceBagSlotCount, inactive slots that hold a die are included.
    /// </summary>
    public void SetDiceOnHold()
    {
        diceOnHold.Clear();

        foreach (Transform desiredSlot in GameObject.Find("DiceHolder").transform)
        {
            if (desiredSlot.childCount != 0)
            {
                diceOnHold.Add(desiredSlot.GetChild(0).name.Replace("(Clone)", ""));
            }
        }
    }
    #endregion

    #region Hero
    public List<string> GetHeroDiceSlots(List<string> defaultValue)
    {
        if (heroDiceSlots != null) { return heroDiceSlots; }
        return defaultValue;
    }
    /// <summary>
    /// With no hero card in its slot the list is left untouched, so it keeps the values from the
    /// last load or save instead of being emptied. The other hero, companion and inventory list
    /// setters follow the same rule.
    /// </summary>
    public void SetHeroDiceSlots()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            heroDiceSlots.Clear();
            foreach (GameObject diceSlotIndicator in GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings)
            {
                heroDiceSlots.Add(diceSlotIndicator.name);
            }
        }
    }

    public List<bool> GetHeroDiceSlotStates(List<bool> defaultValue)
    {
        if (heroDiceSlotStates != null) { return heroDiceSlotStates; }
        return defaultValue;
    }
    public void SetHeroDiceSlotStates()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            heroDiceSlotStates.Clear();
            foreach (bool diceSlotState in GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotStates)
            {
                heroDiceSlotStates.Add(diceSlotState);
            }
        }
    }

    public List<bool> GetHeroDiceSlotTexts(List<bool> defaultValue)
    {
        if (heroDiceSlotTexts != null) { return heroDiceSlotTexts; }
        return defaultValue;
    }
    public void SetHeroDiceSlotTexts()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            heroDiceSlotTexts.Clear();
            foreach (GameObject diceSlotIndicator in GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().diceSlotsWithSiblings)
            {
                // Stores whether each indicator's first child is active; each indicator must have
                // at least one child.
                heroDiceSlotTexts.Add(diceSlotIndicator.transform.GetChild(0).gameObject.activeInHierarchy);
            }
        }
    }
    #endregion

    #region Companion
    public List<string> GetCompanionDiceSlots(List<string> defaultValue)
    {
        if (companionDiceSlots != null) { return companionDiceSlots; }
        return defaultValue;
    }
    public void SetCompanionDiceSlots()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().companionCardSlot.childCount != 0)
        {
            companionDiceSlots.Clear();
            foreach (GameObject diceSlotIndicator in GameObject.Find("Board").GetComponent<BoardManager>().companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings)
            {
                companionDiceSlots.Add(diceSlotIndicator.name);
            }
        }
    }

    public List<bool> GetCompanionDiceSlotStates(List<bool> defaultValue)
    {
        if (companionDiceSlotStates != null) { return companionDiceSlotStates; }
        return defaultValue;
    }
    public void SetCompanionDiceSlotStates()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().companionCardSlot.childCount != 0)
        {
            companionDiceSlotStates.Clear();
            foreach (bool diceSlotState in GameObject.Find("Board").GetComponent<BoardManager>().companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotStates)
            {
                companionDiceSlotStates.Add(diceSlotState);
            }
        }
    }

    public List<bool> GetCompanionDiceSlotTexts(List<bool> defaultValue)
    {
        if (companionDiceSlotTexts != null) { return companionDiceSlotTexts; }
        return defaultValue;
    }
    public void SetCompanionDiceSlotTexts()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().companionCardSlot.childCount != 0)
        {
            companionDiceSlotTexts.Clear();
            foreach (GameObject diceSlotIndicator in GameObject.Find("Board").GetComponent<BoardManager>().companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().diceSlotsWithSiblings)
            {
                companionDiceSlotTexts.Add(diceSlotIndicator.transform.GetChild(0).gameObject.activeInHierarchy);
            }
        }
    }
    #endregion

    #region Inventory
    public List<int> GetItemsInInventory(List<int> defaultValue)
    {
        if (itemsInInventory != null) { return itemsInInventory; }
        return defaultValue;
    }
    /// <summary>
    /// Inventory is refreshed only while a hero card is on the board, even though the ids come from
    /// BoardManager rather than from the card.
    /// </summary>
    public void SetItemsInInventory()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            itemsInInventory.Clear();
            foreach (GameObject item in GameObject.Find("Board").GetComponent<BoardManager>().itemsInInventory)
            {
                itemsInInventory.Add(item.GetComponent<ItemInfo>().itemId);
            }
        }
    }

    public List<int> GetTrinketsInInventory(List<int> defaultValue)
    {
        if (trinketsInInventory != null) { return trinketsInInventory; }
        return defaultValue;
    }
    public void SetTrinketsInInventory()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            trinketsInInventory.Clear();
            foreach (int trinket in GameObject.Find("Board").GetComponent<BoardManager>().trinketsInInventory)
            {
                trinketsInInventory.Add(trinket);
            }
        }
    }

    public List<int> GetItemAmounts(List<int> defaultValue)
    {
        if (itemAmounts != null) { return itemAmounts; }
        return defaultValue;
    }
    /// <summary>
    /// Walks the same BoardManager list as SetItemsInInventory, keeping the amounts aligned with
    /// the ids.
    /// </summary>
    public void SetItemAmounts()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            itemAmounts.Clear();
            foreach (GameObject item in GameObject.Find("Board").GetComponent<BoardManager>().itemsInInventory)
            {
                itemAmounts.Add(item.GetComponent<ItemInfo>().itemAmount);
            }
        }
    }
    #endregion

    #region D6 Set Slots
    public List<bool> GetD6SetSlotStates(List<bool> defaultValue)
    {
        if (d6SetSlotStates != null) { return d6SetSlotStates; }
        return defaultValue;
    }
    /// <summary>
    /// Clears before checking for a hero card, so unlike the other list setters this one saves an
    /// empty list when the hero slot is empty.
    /// </summary>
    public void SetD6SetSlotStates()
    {
        d6SetSlotStates.Clear();
        if (GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            d6SetSlotStates.Clear();
            foreach (Transform desiredSlot in GameObject.Find("D6Set").transform)
            {
                // Each child of "D6Set" must carry a DiceSlot component.
                d6SetSlotStates.Add(desiredSlot.GetComponent<DiceSlot>().isConditionMet);
            }
        }
    }
    #endregion

    #region Statistics
    public int GetTotalRollCount(int defaultValue)
    {
        if (totalRollCount != 0) { return totalRollCount; }
        return defaultValue;
    }
    /// <summary>
    /// This setter and the other statistics setters copy the BoardManager counters unchanged.
    /// </summary>
    public void SetTotalRollCount()
    {
        totalRollCount = GameObject.Find("Board").GetComponent<BoardManager>().totalRollCount;
    }
    public int GetTotalTurnCount(int defaultValue)
    {
        if (totalTurnCount != 0) { return totalTurnCount; }
        return defaultValue;
    }
    public void SetTotalTurnCount()
    {
        totalTurnCount = GameObject.Find("Board").GetComponent<BoardManager>().totalTurnCount;
    }
    public int GetNumOfDungeonMastersSpawned(int defaultValue)
    {
        if (numOfDungeonMastersSpawned != 0) { return numOfDungeonMastersSpawned; }
        return defaultValue;
    }
    public void SetNumOfDungeonMastersSpawned()
    {
        numOfDungeonMastersSpawned = GameObject.Find("Board").GetComponent<BoardManager>().numOfDungeonMastersSpawned;
    }
    public int GetNumOfD6SlotCompleted(int defaultValue)
    {
        if (numOfD6SlotCompleted != 0) { return numOfD6SlotCompleted; }
        return defaultValue;
    }
    public void SetNumOfD6SlotCompleted()
    {
        numOfD6SlotCompleted = GameObject.Find("Board").GetComponent<BoardManager>().numOfD6SlotCompleted;
    }
    public int GetHeroSkillReady(int defaultValue)
    {
        if (heroSkillReady != 0) { return heroSkillReady; }
        return defaultValue;
    }
    /// <summary>
    /// Stored as an int read from the hero card; 0 with no card, which GetHeroSkillReady treats as
    /// unset.
    /// </summary>
    public void SetHeroSkillReady()
    {
        if (GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.childCount != 0)
        {
            heroSkillReady = GameObject.Find("Board").GetComponent<BoardManager>().heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().heroSkillReady;
        }
        else
        {
            heroSkillReady = 0;
        }
    }
    public int GetNumOfRedDiceRolled(int defaultValue)
    {
        if (numOfRedDiceRolled != 0) { return numOfRedDiceRolled; }
        return defaultValue;
    }
    public void SetNumOfRedDiceRolled()
    {
        numOfRedDiceRolled = GameObject.Find("Board").GetComponent<BoardManager>().numOfRedDiceRolled;
    }
    public int GetNumOfBlueDiceRolled(int defaultValue)
    {
        if (numOfBlueDiceRolled != 0) { return numOfBlueDiceRolled; }
        return defaultValue;
    }
    public void SetNumOfBlueDiceRolled()
    {
        numOfBlueDiceRolled = GameObject.Find("Board").GetComponent<BoardManager>().numOfBlueDiceRolled;
    }
    public int GetNumOfOrangeDiceRolled(int defaultValue)
    {
        if (numOfOrangeDiceRolled != 0) { return numOfOrangeDiceRolled; }
        return defaultValue;
    }
    public void SetNumOfOrangeDiceRolled()
    {
        numOfOrangeDiceRolled = GameObject.Find("Board").GetComponent<BoardManager>().numOfOrangeDiceRolled;
    }
    public int GetNumOfGrayDiceRolled(int defaultValue)
    {
        if (numOfGrayDiceRolled != 0) { return numOfGrayDiceRolled; }
        return defaultValue;
    }
    public void SetNumOfGrayDiceRolled()
    {
        numOfGrayDiceRolled = GameObject.Find("Board").GetComponent<BoardManager>().numOfGrayDiceRolled;
    }

    public int GetSilverConversionRate(int defaultValue)
    {
        if (silverConversionRate != 0) { return silverConversionRate; }
        return defaultValue;
    }
    public void SetSilverConversionRate()
    {
        silverConversionRate = GameObject.Find("Board").GetComponent<BoardManager>().silverConversionRate;
    }
    public int GetDungeonMasterSpawnRoll(int defaultValue)
    {
        if (dungeonMasterSpawnRoll != 0) { return dungeonMasterSpawnRoll; }
        return defaultValue;
    }
    public void SetDungeonMasterSpawnRoll()
    {
        dungeonMasterSpawnRoll = GameObject.Find("Board").GetComponent<BoardManager>().dungeonMasterSpawnRoll;
    }
    public int GetD6SetBonusCoinAmount(int defaultValue)
    {
        if (d6SetBonusCoinAmount != 0) { return d6SetBonusCoinAmount; }
        return defaultValue;
    }
    public void SetD6SetBonusCoinAmount()
    {
        d6SetBonusCoinAmount = GameObject.Find("Board").GetComponent<BoardManager>().d6SetBonusCoinAmount;
    }
    public int GetRollAmount(int defaultValue)
    {
        if (rollAmount != 0) { return rollAmount; }
        return defaultValue;
    }
    /// <summary>
    /// Subtracts a positive rollAmountModificationCounter: rollAmount 5 with counter 2 saves 3.
    /// With a counter of 0 or below, 5 is saved as it is.
    /// </summary>
    public void SetRollAmount()
    {

        if (GameObject.Find("Board").GetComponent<BoardManager>().rollAmountModificationCounter > 0)
        {
            rollAmount = GameObject.Find("Board").GetComponent<BoardManager>().rollAmount - GameObject.Find("Board").GetComponent<BoardManager>().rollAmountModificationCounter;
        }
        else
        {
            rollAmount = GameObject.Find("Board").GetComponent<BoardManager>().rollAmount;
        }
    }
    public int GetLastCompanionId(int defaultValue)
    {
        if (lastCompanionId != 0) { return lastCompanionId; }
        return defaultValue;
    }
    /// <summary>
    /// Copied from BoardManager even when no companion card is on the board.
    /// </summary>
    public void SetLastCompanionId()
    {
        lastCompanionId = GameObject.Find("Board").GetComponent<BoardManager>().lastCompanionId;
    }

    public int GetAmountOfTrinketsToUnlock(int defaultValue)
    {
        if (amountOfTrinketsToUnlock != 0) { return amountOfTrinketsToUnlock; }
        return defaultValue;
    }
    public void SetAmountOfTrinketsToUnlock()
    {
        amountOfTrinketsToUnlock = GameObject.Find("Board").GetComponent<BoardManager>().amountOfTrinketsToUnlock;
    }
    #endregion

}
