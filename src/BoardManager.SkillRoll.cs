/*
 * Places rolled dice on the board and runs a board check on the monster cards that remain.
 * RollDice picks a result for each die from weighted lists. It puts a matching prefab into a
 * random empty slot from diceSlots and records it in rolledDiceBySkill. It then applies per-result
 * side effects to counters, silver, gold and monster damage slots. The path a roll takes depends
 * on shared state: activeMonsters, activeBosses, the hero card and the item-use flags.
 * CheckIfDungeonMasterIsNotDead scans the scene on its own for a single remaining monster card and
 * triggers that card's active dice slots.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class BoardManager : MonoBehaviour
{
    public void CheckIfDungeonMasterIsNotDead()
    {
        // Only cards that are not parented under an object named Stack and are not folded count.
        // The list is sorted by the parent's x position, largest first.
        List<GameObject> allMonsters = GameObject.FindGameObjectsWithTag("MonsterCard").Where(monsterCard => monsterCard.transform.parent.name != "Stack" && !monsterCard.GetComponent<MonsterCardInfo>().isFolded).OrderByDescending(monsterCard => monsterCard.transform.parent.position.x).ToList();
        // This acts only when exactly one such card is left and its cardId is 2031. With zero
        // cards or several cards, nothing happens.
        if (allMonsters.Count == 1 && allMonsters[0].GetComponent<MonsterCardInfo>().cardId == 2031)
        {
            // Inactive slots are skipped. Each active slot runs its condition-met procedure with
            // 0f.
            foreach (GameObject slot in allMonsters[0].GetComponent<MonsterCardInfo>().diceSlots.Where(slot => slot.activeInHierarchy))
            {
                slot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0f);
            }
        }
    }

    /// <summary>
    /// Places rollAmount dice. If rollAmount is zero or negative, no die is placed, but the
    /// tutorial checks at the end still run. When increaseTurnCounter is set, inStageCounter goes
    /// up by one before any die is rolled.
    /// </summary>
    public void RollDice(int rollAmount, bool increaseTurnCounter = false, bool rollOnlyColoredDice = false)
    {
        if (increaseTurnCounter)
        {
            inStageCounter++;
            UpdateInStageCounter();
        }

        // The special path is taken if any active monster or boss card has includesSpecial. On
        // that path, none of the cardId overrides and neither rollOnlyColoredDice apply. Dice also
        // appear directly in their slot with no tween.
        if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().includesSpecial) || activeBosses.Any(boss => boss.GetComponent<BossCardInfo>().includesSpecial))
        {
            for (int i = 0; i < rollAmount; i++)
            {
                Debug.Log("Active monsters include Special slot!");

                // Each pick is uniform over the list's entries, so a value's chance equals its
                // share of the list. For example, with entries [0, 0, 0, 5], three dice in four
                // take a normal roll and the rest become special dice. Any nonzero entry leads to
                // a special die.
                if (specialDiceProbabilityList[Random.Range(0, specialDiceProbabilityList.Count)] == 0)
                {
                    // Results 0 to 4 each map to one prefab list below. Any other value matches no
                    // branch, so that iteration places no die.
                    int rollResult = numericalDiceProbabilityList[Random.Range(0, numericalDiceProbabilityList.Count)];

                    // The hero card is the first child of heroCardSlot. A shielded hero turns a
                    // red result (1) into a gray one (4), and the red counter is then not
                    // increased.
                    if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield && rollResult == 1)
                    {
                        rollResult = 4;
                    }

                    if (rollResult == 0)
                    {
                        // The list of free slots is rebuilt for every die because SetParent below
                        // fills the chosen slot, so the next die in the loop cannot pick it. Each
                        // die needs at least one slot with no children.
                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();

                        Transform randomSlot = availableSlots[Random.Range(0, availableSlots.Count)];

                        GameObject dice = Instantiate(diceFaces[Random.Range(0, diceFaces.Count)], randomSlot.position, Quaternion.identity);
                        dice.transform.SetParent(randomSlot);
                        dice.transform.localScale = Vector3.one * diceScalingRatio;
                        // The integer Random.Range excludes its upper bound, so the tilt is a
                        // whole number of degrees from -20 to 19.
                        dice.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-20, 20));

                        // rolledDiceBySkill collects every die this method places, on both paths.
                        rolledDiceBySkill.Add(dice);
                    }
                    else if (rollResult == 1)
                    {
                        // The color counters are fields, so they add up across calls. The tutorial
                        // checks at the end of the method read them.
                        numOfRedDiceRolled++;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();

                        Transform randomSlot = availableSlots[Random.Range(0, availableSlots.Count)];

                        GameObject dice = Instantiate(healerDice[Random.Range(0, healerDice.Count)], randomSlot.position, Quaternion.identity);
                        dice.transform.SetParent(randomSlot);
                        dice.transform.localScale = Vector3.one * diceScalingRatio;
                        dice.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-20, 20));

                        rolledDiceBySkill.Add(dice);

                        if (isPotItemUsed)
                        {
                            GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                            // Each red die adds twice the item's itemAmount. For example, with
                            // itemAmount 3, a call that places two red dice adds 12 silver.
                            silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                            UpdateSilverAmountText();
                        }
                    }
                    else if (rollResult == 2)
                    {
                        numOfBlueDiceRolled++;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();

                        Transform randomSlot = availableSlots[Random.Range(0, availableSlots.Count)];

                        GameObject dice = Instantiate(abilityDice[Random.Range(0, abilityDice.Count)], randomSlot.position, Quaternion.identity);
                        dice.transform.SetParent(randomSlot);
                        dice.transform.localScale = Vector3.one * diceScalingRatio;
                        dice.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-20, 20));

                        rolledDiceBySkill.Add(dice);

                        // Blue dice use their own flag and item. The bonus is the same: twice
                        // itemAmount per blue die.
                        if (isMagiciansLicenseItemUsed)
                        {
                            GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Magician's License").FirstOrDefault();
                            silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                            UpdateSilverAmountText();
                        }
                    }
                    else if (rollResult == 3)
                    {
                        // Orange dice give no silver bonus.
                        numOfOrangeDiceRolled++;
                        
                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        
                        Transform randomSlot = availableSlots[Random.Range(0, availableSlots.Count)];
                        
                        GameObject dice = Instantiate(dismantleDice[Random.Range(0, dismantleDice.Count)], randomSlot.position, Quaternion.identity);
                        dice.transform.SetParent(randomSlot);
                        dice.transform.localScale = Vector3.one * diceScalingRatio;
                        dice.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-20, 20));
                        
                        rolledDiceBySkill.Add(dice);
                    }
                    else if (rollResult == 4)
                    {
                        numOfGrayDiceRolled++;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();

                        Transform randomSlot = availableSlots[Random.Range(0, availableSlots.Count)];

                        GameObject dice = Instantiate(shieldDice[Random.Range(0, shieldDice.Count)], randomSlot.position, Quaternion.identity);
                        dice.transform.SetParent(randomSlot);
                        dice.transform.localScale = Vector3.one * diceScalingRatio;
                        dice.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-20, 20));

                        rolledDiceBySkill.Add(dice);

                        // Gray dice share the red dice's flag and item, so each gray die also adds
                        // twice itemAmount.
                        if (isPotItemUsed)
                        {
                            GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                            silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                            UpdateSilverAmountText();
                        }
                    }
                }
                else
                {
                    // Special dice change no counter and give no silver.
                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();

                    Transform randomSlot = availableSlots[Random.Range(0, availableSlots.Count)];

                    GameObject dice = Instantiate(specialDice[Random.Range(0, specialDice.Count)], randomSlot.position, Quaternion.identity);
                    dice.transform.SetParent(randomSlot);
                    dice.transform.localScale = Vector3.one * diceScalingRatio;
                    dice.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-20, 20));

                    rolledDiceBySkill.Add(dice);
                }
            }
        }
        else
        {
            Debug.Log("Active monsters do not include Special slot!");

            for (int i = 0; i < rollAmount; i++)
            {
                // The result starts from the same weighted pick as on the special path. The
                // overrides below then run in a fixed order, and each later one wins.
                int rollResult = numericalDiceProbabilityList[Random.Range(0, numericalDiceProbabilityList.Count)];
                
                if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield && rollResult == 1)
                {
                    rollResult = 4;
                }

                // activeMonsters[Count - 1] is the last monster in the list. If its cardId is
                // 2080, every die is reset to 0, even after a shield swap.
                if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2080)
                {
                    rollResult = 0;
                }

                if (activeMonsters.Count != 0)
                {
                    // Any active monster with cardId 2048, in any position, also forces result 0.
                    if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2048))
                    {
                        rollResult = 0;
                    }
                }

                if (rollOnlyColoredDice)
                {
                    // This override runs last, so it beats all the ones above. Random.Range(1, 4)
                    // gives only 1, 2 or 3. For example, a roll forced to 0 by card 2048 still
                    // becomes a colored die here.
                    rollResult = Random.Range(1, 4);
                }

                if (rollResult == 0)
                {
                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    
                    Transform slot = availableSlots[Random.Range(0, availableSlots.Count)];

                    // diceToRoll is a prefab reference. The instance is created only after the
                    // card checks below.
                    GameObject diceToRoll = diceFaces[Random.Range(0, diceFaces.Count)];

                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)
                    {
                        // When the last active monster has cardId 2076, the face is redrawn from
                        // the first four entries of the list only.
                        diceToRoll = diceFaces[Random.Range(0, 4)];
                    }
                    // The check compares prefab references. One gold is taken only when the chosen
                    // prefab is the list's first entry, whether it came from the normal draw or
                    // from the 2076 redraw. This method sets no lower bound on goldAmount.
                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090 && diceToRoll == diceFaces[0])
                    {
                        goldAmount -= 1;
                        UpdateGoldAmountText();
                    }

                    // On this path, dice start at the roll button and tween to the slot over 0.25
                    // seconds.
                    GameObject dice = Instantiate(diceToRoll, rollDiceButton.transform.position, Quaternion.identity);
                    
                    LeanTween.move(dice, slot, 0.25f);
                    LeanTween.rotate(dice, new Vector3(0f, 0f, Random.Range(-20, 20)), 0.25f);
                    // Parenting happens at once, not when the tween ends, so the slot already
                    // counts as filled for the next die in the loop.
                    dice.transform.SetParent(slot);
                    dice.transform.localScale = Vector3.one * diceScalingRatio;
                    
                    rolledDiceBySkill.Add(dice);
                }
                else if (rollResult == 1)
                {
                    numOfRedDiceRolled++;

                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();

                    Transform slot = availableSlots[Random.Range(0, availableSlots.Count)];

                    GameObject diceToRoll = healerDice[Random.Range(0, healerDice.Count)];

                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)
                            {
                        diceToRoll = healerDice[Random.Range(0, 4)];
                    }
                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090 && diceToRoll == healerDice[0])
                    {
                        goldAmount -= 1;
                        UpdateGoldAmountText();
                    }
                            // For every colored die (results 1 to 4, not 0), each active monster
                            // with cardId 2047 gets one more damage on its damageSlot. For
                            // example, two such monsters and three colored dice give six
                            // increases, three to each monster.
                            if (activeMonsters.Count != 0)
                            {
                                if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047))
                                {
                                       foreach (GameObject scorchdrake in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList())
                                       {
                                           scorchdrake.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                                       }
                                }
                            }
                    GameObject dice = Instantiate(diceToRoll, rollDiceButton.transform.position, Quaternion.identity);
                    
                    LeanTween.move(dice, slot, 0.25f);
                    LeanTween.rotate(dice, new Vector3(0f, 0f, Random.Range(-20, 20)), 0.25f);
                    dice.transform.SetParent(slot);
                    dice.transform.localScale = Vector3.one * diceScalingRatio;

                    rolledDiceBySkill.Add(dice);
                    
                    // The silver bonus is applied after the die is placed. The amount is the same
                    // as on the special path: twice itemAmount.
                    if (isPotItemUsed)
                    {
                        GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                        silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                        UpdateSilverAmountText();
                    }
                }
                else if (rollResult == 2)
                {
                    numOfBlueDiceRolled++;
                    
                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    
                    Transform slot = availableSlots[Random.Range(0, availableSlots.Count)];
                    
                    GameObject diceToRoll = abilityDice[Random.Range(0, abilityDice.Count)];

                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)
                    {
                        diceToRoll = abilityDice[Random.Range(0, 4)];
                    }
                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090 && diceToRoll == abilityDice[0])
                    {
                        goldAmount -= 1;
                        UpdateGoldAmountText();
                    }
                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047))
                        {
                               foreach (GameObject scorchdrake in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList())
                               {
                                   scorchdrake.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                               }
                        }
                    }
                    GameObject dice = Instantiate(diceToRoll, rollDiceButton.transform.position, Quaternion.identity);
                    
                    LeanTween.move(dice, slot, 0.25f);
                    LeanTween.rotate(dice, new Vector3(0f, 0f, Random.Range(-20, 20)), 0.25f);
                    
                    dice.transform.SetParent(slot);
                    dice.transform.localScale = Vector3.one * diceScalingRatio;
                    
                    rolledDiceBySkill.Add(dice);
                    
                    // Blue dice use the Magician's License flag. Each blue die adds twice that
                    // item's itemAmount.
                    if (isMagiciansLicenseItemUsed)
                    {
                        GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Magician's License").FirstOrDefault();
                        silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                        UpdateSilverAmountText();
                    }
                }
                else if (rollResult == 3)
                {
                    numOfOrangeDiceRolled++;
                    
                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    
                    Transform slot = availableSlots[Random.Range(0, availableSlots.Count)];
                    
                    GameObject diceToRoll = dismantleDice[Random.Range(0, dismantleDice.Count)];

                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)
                    {
                        diceToRoll = dismantleDice[Random.Range(0, 4)];
                    }
                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090 && diceToRoll == dismantleDice[0])
                    {
                        goldAmount -= 1;
                        UpdateGoldAmountText();
                    }
                    // Orange dice still feed the 2047 damage increase, though they give no silver.
                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047))
                        {
                               foreach (GameObject scorchdrake in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList())
                               {
                                   scorchdrake.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                               }
                        }
                    }
                    GameObject dice = Instantiate(diceToRoll, rollDiceButton.transform.position, Quaternion.identity);
                    
                    LeanTween.move(dice, slot, 0.25f);
                    LeanTween.rotate(dice, new Vector3(0f, 0f, Random.Range(-20, 20)), 0.25f);
                    
                    dice.transform.SetParent(slot);
                    dice.transform.localScale = Vector3.one * diceScalingRatio;
                    
                    rolledDiceBySkill.Add(dice);
                }
                else if (rollResult == 4)
                {
                    numOfGrayDiceRolled++;

                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();

                    Transform slot = availableSlots[Random.Range(0, availableSlots.Count)];

                    GameObject diceToRoll = shieldDice[Random.Range(0, shieldDice.Count)];

                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)
                    {
                        diceToRoll = shieldDice[Random.Range(0, 4)];
                    }
                    if (activeMonsters.Count != 0 && activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090 && diceToRoll == shieldDice[0])
                    {
                        goldAmount -= 1;
                        UpdateGoldAmountText();
                    }
                    // Gray dice also raise the 2047 damage slots once per die.
                    if (activeMonsters.Count != 0)
                    {
                        if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047))
                        {
                               foreach (GameObject scorchdrake in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList())
                               {
                                   scorchdrake.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1);
                               }
                        }
                    }
                    GameObject dice = Instantiate(diceToRoll, rollDiceButton.transform.position, Quaternion.identity);

                    LeanTween.move(dice, slot, 0.25f);
                    LeanTween.rotate(dice, new Vector3(0f, 0f, Random.Range(-20, 20)), 0.25f);
                    
                    dice.transform.SetParent(slot);
                    dice.transform.localScale = Vector3.one * diceScalingRatio;

                    rolledDiceBySkill.Add(dice);

                    // Gray dice share the red dice's item and flag here as well.
                    if (isPotItemUsed)
                    {
                        GameObject item = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                        silverAmount += 2 * item.GetComponent<ItemInfo>().itemAmount;
                        UpdateSilverAmountText();
                    }
                }
            }
        }

        // A tutorial shows only when a counter is exactly 1 after all dice are placed. Raising the
        // counter to 2 stops it from matching 1 again in this method, because these counters only
        // grow here. If the first call that rolls a color places two dice of it, the count goes
        // from 0 to 2 and that tutorial is not shown.
        if (numOfRedDiceRolled == 1)
        {
            GetComponent<TutorialManager>().ShowTutorial(9010);
            numOfRedDiceRolled++;
        }
        // The same one-time check as for red, for the blue counter.
        if (numOfBlueDiceRolled == 1)
        {
            GetComponent<TutorialManager>().ShowTutorial(9011);
            numOfBlueDiceRolled++;
        }
        // The same one-time check for the orange counter.
        if (numOfOrangeDiceRolled == 1)
        {
            GetComponent<TutorialManager>().ShowTutorial(9012);
            numOfOrangeDiceRolled++;
        }
        // The same one-time check for the gray counter. A shield-swapped red die counts here, not
        // under red.
        if (numOfGrayDiceRolled == 1)
        {
            GetComponent<TutorialManager>().ShowTutorial(9013);
            numOfGrayDiceRolled++;
        }
    }
}
