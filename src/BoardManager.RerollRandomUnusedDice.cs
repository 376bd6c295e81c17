using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.EventSystems;
using AYellowpaper.SerializedCollections;
using Random = UnityEngine.Random;


#if UNITY_EDITOR
using UnityEditor;
#endif

public partial class BoardManager : MonoBehaviour
{
    public void RerollRandomUnusedDice()
    {
        activeMonsters = GameObject.FindGameObjectsWithTag("MonsterCard").Where(monsterCard => monsterCard.transform.parent.name != "Stack" && !monsterCard.GetComponent<MonsterCardInfo>().isFolded).OrderByDescending(monsterCard => monsterCard.transform.parent.position.x).ToList();
        activeBosses = GameObject.FindGameObjectsWithTag("BossCard").Where(bossCard => bossCard.transform.parent.name != "Stack" && !bossCard.GetComponent<BossCardInfo>().isFolded).OrderByDescending(bossCard => bossCard.transform.parent.position.x).ToList();
        inStageCounter += 1;
        UpdateInStageCounter();

        unusedDice = GameObject.FindGameObjectsWithTag("Dice").Where(dice => !dice.GetComponent<Dice>().isDiceUsed).ToList();
        unusedSpecialDice = GameObject.FindGameObjectsWithTag("SpecialDice").Where(dice => !dice.GetComponent<SpecialDice>().isDiceUsed).ToList();
        if ((unusedDice.Count != 0) || (unusedSpecialDice.Count != 0))
        {
            List<GameObject> allDice = unusedDice.Concat(unusedSpecialDice).ToList();
            GameObject randomDice = allDice[UnityEngine.Random.Range(0, allDice.Count)];
            if (randomDice.tag == "Dice") { randomDice.GetComponent<Dice>().DissolveDice(); }
            else if (randomDice.tag == "SpecialDice") { randomDice.GetComponent<SpecialDice>().DissolveDice(); }

            if ((activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().includesSpecial)) ||
            (activeBosses.Any(boss => boss.GetComponent<BossCardInfo>().includesSpecial)))
            {
                Debug.Log("Active monsters include Special slot!");
                var specialDiceProbability = specialDiceProbabilityList[UnityEngine.Random.Range(0, specialDiceProbabilityList.Count)];
                if (specialDiceProbability == 0)
                {
                    int randomNumber = numericalDiceProbabilityList[UnityEngine.Random.Range(0, numericalDiceProbabilityList.Count)];
                    if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield && randomNumber == 1) { randomNumber = 4; }
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2080)) { randomNumber = 0; }
                    if ((randomNumber >= 1) && (randomNumber <= 4) && (activeMonsters.Count != 0)) { foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList()) { monster.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1); } }

                    if (randomNumber == 0)
                    {
                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                        GameObject randomDiceFace = diceFaces[UnityEngine.Random.Range(0, diceFaces.Count)];
                        if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)) { randomDiceFace = diceFaces[UnityEngine.Random.Range(0, 4)]; }
                        if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090) && (randomDiceFace == diceFaces[0])) { goldAmount--; UpdateGoldAmountText(); }
                        GameObject currentDice = Instantiate(randomDiceFace, randomSlot.position, Quaternion.identity);
                        currentDice.transform.SetParent(randomSlot);
                        currentDice.transform.localScale = Vector3.one * diceScalingRatio;
                        currentDice.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20, 20));
                    }
                    else if (randomNumber == 1)
                    {
                        numOfRedDiceRolled += 1;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                        GameObject randomDiceFace = healerDice[UnityEngine.Random.Range(0, healerDice.Count)];
                        if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)) { randomDiceFace = healerDice[UnityEngine.Random.Range(0, 4)]; }
                        if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090) && (randomDiceFace == healerDice[0])) { goldAmount--; UpdateGoldAmountText(); }
                        GameObject currentDice = Instantiate(randomDiceFace, randomSlot.position, Quaternion.identity);
                        currentDice.transform.SetParent(randomSlot);
                        currentDice.transform.localScale = Vector3.one * diceScalingRatio;
                        currentDice.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20, 20));

                        if (isPotItemUsed)
                        {
                            GameObject everlastingFireItem = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                            silverAmount = silverAmount + (2 * everlastingFireItem.GetComponent<ItemInfo>().itemAmount);
                            UpdateSilverAmountText();
                        }
                    }
                    else if (randomNumber == 2)
                    {
                        numOfBlueDiceRolled += 1;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                        GameObject randomDiceFace = abilityDice[UnityEngine.Random.Range(0, abilityDice.Count)];
                        if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)) { randomDiceFace = abilityDice[UnityEngine.Random.Range(0, 4)]; }
                        if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090) && (randomDiceFace == abilityDice[0])) { goldAmount--; UpdateGoldAmountText(); }
                        GameObject currentDice = Instantiate(randomDiceFace, randomSlot.position, Quaternion.identity);
                        currentDice.transform.SetParent(randomSlot);
                        currentDice.transform.localScale = Vector3.one * diceScalingRatio;
                        currentDice.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20, 20));

                        if (isMagiciansLicenseItemUsed)
                        {
                            GameObject magiciansLicenseItem = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Magician's License").FirstOrDefault();
                            silverAmount = silverAmount + (2 * magiciansLicenseItem.GetComponent<ItemInfo>().itemAmount);
                            UpdateSilverAmountText();
                        }
                    }
                    else if (randomNumber == 3)
                    {
                        numOfOrangeDiceRolled += 1;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                        GameObject randomDiceFace = dismantleDice[UnityEngine.Random.Range(0, dismantleDice.Count)];
                        if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)) { randomDiceFace = dismantleDice[UnityEngine.Random.Range(0, 4)]; }
                        if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090) && (randomDiceFace == dismantleDice[0])) { goldAmount--; UpdateGoldAmountText(); }
                        GameObject currentDice = Instantiate(randomDiceFace, randomSlot.position, Quaternion.identity);
                        currentDice.transform.SetParent(randomSlot);
                        currentDice.transform.localScale = Vector3.one * diceScalingRatio;
                        currentDice.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20, 20));
                    }
                    else if (randomNumber == 4)
                    {
                        numOfGrayDiceRolled += 1;

                        availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                        Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                        GameObject randomDiceFace = shieldDice[UnityEngine.Random.Range(0, shieldDice.Count)];
                        if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)) { randomDiceFace = shieldDice[UnityEngine.Random.Range(0, 4)]; }
                        if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090) && (randomDiceFace == shieldDice[0])) { goldAmount--; UpdateGoldAmountText(); }
                        GameObject currentDice = Instantiate(randomDiceFace, randomSlot.position, Quaternion.identity);
                        currentDice.transform.SetParent(randomSlot);
                        currentDice.transform.localScale = Vector3.one * diceScalingRatio;
                        currentDice.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20, 20));

                        if (isPotItemUsed)
                        {
                            GameObject everlastingFireItem = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                            silverAmount = silverAmount + (2 * everlastingFireItem.GetComponent<ItemInfo>().itemAmount);
                            UpdateSilverAmountText();
                        }
                    }
                }
                else
                {
                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];
                    GameObject currentSpecialDice = Instantiate(specialDice[UnityEngine.Random.Range(0, specialDice.Count)], randomSlot.position, Quaternion.identity);
                    currentSpecialDice.transform.SetParent(randomSlot);
                    currentSpecialDice.transform.localScale = Vector3.one * diceScalingRatio;
                    currentSpecialDice.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20, 20));
                }
            }
            else
            {
                Debug.Log("Active monsters do not include Special slot!");
                int randomNumber = numericalDiceProbabilityList[UnityEngine.Random.Range(0, numericalDiceProbabilityList.Count)];
                if (heroCardSlot.GetChild(0).GetComponent<HeroCardInfo>().includesShield && randomNumber == 1) { randomNumber = 4; }
                if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2080)) { randomNumber = 0; }
                if (activeMonsters.Count != 0) { if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2048)) { randomNumber = 0; } }
                //Monster card ID 2080 - Delergo, the Hell Crasher - No healing dice will be rolled.
                if (randomNumber == 0)
                {
                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    GameObject randomDiceFace = diceFaces[UnityEngine.Random.Range(0, diceFaces.Count)];
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)) { randomDiceFace = diceFaces[UnityEngine.Random.Range(0, 4)]; }
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090) && (randomDiceFace == diceFaces[0])) { goldAmount--; UpdateGoldAmountText(); }
                    GameObject currentDice = Instantiate(randomDiceFace, randomSlot.position, Quaternion.identity);
                    LeanTween.move(currentDice, randomSlot.transform, 0.25f);
                    LeanTween.rotate(currentDice, new Vector3(0, 0, UnityEngine.Random.Range(-20, 20)), 0.25f);
                    currentDice.transform.SetParent(randomSlot);
                    currentDice.transform.localScale = Vector3.one * diceScalingRatio;
                }
                else if (randomNumber == 1)
                {
                    numOfRedDiceRolled += 1;

                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    GameObject randomDiceFace = healerDice[UnityEngine.Random.Range(0, healerDice.Count)];
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)) { randomDiceFace = healerDice[UnityEngine.Random.Range(0, 4)]; }
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090) && (randomDiceFace == healerDice[0])) { goldAmount--; UpdateGoldAmountText(); }
                    if (activeMonsters.Count != 0) { if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047)) { foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList()) { monster.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1); } } }
                    GameObject currentDice = Instantiate(randomDiceFace, randomSlot.position, Quaternion.identity);
                    LeanTween.move(currentDice, randomSlot.transform, 0.25f);
                    LeanTween.rotate(currentDice, new Vector3(0, 0, UnityEngine.Random.Range(-20, 20)), 0.25f);
                    currentDice.transform.SetParent(randomSlot);
                    currentDice.transform.localScale = Vector3.one * diceScalingRatio;

                    if (isPotItemUsed)
                    {
                        GameObject everlastingFireItem = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                        silverAmount = silverAmount + (2 * everlastingFireItem.GetComponent<ItemInfo>().itemAmount);
                        UpdateSilverAmountText();
                    }
                }
                else if (randomNumber == 2)
                {
                    numOfBlueDiceRolled += 1;

                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    GameObject randomDiceFace = abilityDice[UnityEngine.Random.Range(0, abilityDice.Count)];
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)) { randomDiceFace = abilityDice[UnityEngine.Random.Range(0, 4)]; }
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090) && (randomDiceFace == abilityDice[0])) { goldAmount--; UpdateGoldAmountText(); }
                    if (activeMonsters.Count != 0) { if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047)) { foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList()) { monster.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1); } } }
                    GameObject currentDice = Instantiate(randomDiceFace, randomSlot.position, Quaternion.identity);
                    LeanTween.move(currentDice, randomSlot.transform, 0.25f);
                    LeanTween.rotate(currentDice, new Vector3(0, 0, UnityEngine.Random.Range(-20, 20)), 0.25f);
                    currentDice.transform.SetParent(randomSlot);
                    currentDice.transform.localScale = Vector3.one * diceScalingRatio;

                    if (isMagiciansLicenseItemUsed)
                    {
                        GameObject magiciansLicenseItem = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Magician's License").FirstOrDefault();
                        silverAmount = silverAmount + (2 * magiciansLicenseItem.GetComponent<ItemInfo>().itemAmount);
                        UpdateSilverAmountText();
                    }
                }
                else if (randomNumber == 3)
                {
                    numOfOrangeDiceRolled += 1;

                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    GameObject randomDiceFace = dismantleDice[UnityEngine.Random.Range(0, dismantleDice.Count)];
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)) { randomDiceFace = dismantleDice[UnityEngine.Random.Range(0, 4)]; }
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090) && (randomDiceFace == dismantleDice[0])) { goldAmount--; UpdateGoldAmountText(); }
                    if (activeMonsters.Count != 0) { if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047)) { foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList()) { monster.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1); } } }
                    GameObject currentDice = Instantiate(randomDiceFace, randomSlot.position, Quaternion.identity);
                    LeanTween.move(currentDice, randomSlot.transform, 0.25f);
                    LeanTween.rotate(currentDice, new Vector3(0, 0, UnityEngine.Random.Range(-20, 20)), 0.25f);
                    currentDice.transform.SetParent(randomSlot);
                    currentDice.transform.localScale = Vector3.one * diceScalingRatio;
                }
                else if (randomNumber == 4)
                {
                    numOfGrayDiceRolled += 1;

                    availableSlots = diceSlots.Where(slot => slot.childCount == 0).ToList();
                    Transform randomSlot = availableSlots[UnityEngine.Random.Range(0, availableSlots.Count)];

                    GameObject randomDiceFace = shieldDice[UnityEngine.Random.Range(0, shieldDice.Count)];
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2076)) { randomDiceFace = shieldDice[UnityEngine.Random.Range(0, 4)]; }
                    if ((activeMonsters.Count != 0) && (activeMonsters[activeMonsters.Count - 1].GetComponent<MonsterCardInfo>().cardId == 2090) && (randomDiceFace == shieldDice[0])) { goldAmount--; UpdateGoldAmountText(); }
                    if (activeMonsters.Count != 0) { if (activeMonsters.Any(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047)) { foreach (GameObject monster in activeMonsters.Where(monster => monster.GetComponent<MonsterCardInfo>().cardId == 2047).ToList()) { monster.GetComponent<MonsterCardInfo>().damageSlot.GetComponent<DiceSlot>().IncreaseEnemyDamage(1); } } }
                    GameObject currentDice = Instantiate(randomDiceFace, randomSlot.position, Quaternion.identity);
                    LeanTween.move(currentDice, randomSlot.transform, 0.25f);
                    LeanTween.rotate(currentDice, new Vector3(0, 0, UnityEngine.Random.Range(-20, 20)), 0.25f);
                    currentDice.transform.SetParent(randomSlot);
                    currentDice.transform.localScale = Vector3.one * diceScalingRatio;

                    if (isPotItemUsed)
                    {
                        GameObject everlastingFireItem = GetComponent<BoardManager>().itemsInInventory.Where(item => item.GetComponent<ItemInfo>().itemName == "Everlasting Fire").FirstOrDefault();
                        silverAmount = silverAmount + (2 * everlastingFireItem.GetComponent<ItemInfo>().itemAmount);
                        UpdateSilverAmountText();
                    }
                }
            }
        }

        if (numOfRedDiceRolled == 1) { GetComponent<TutorialManager>().ShowTutorial(9010); }
        if (numOfBlueDiceRolled == 1) { GetComponent<TutorialManager>().ShowTutorial(9011); }
        if (numOfOrangeDiceRolled == 1) { GetComponent<TutorialManager>().ShowTutorial(9012); }
        if (numOfGrayDiceRolled == 1) { GetComponent<TutorialManager>().ShowTutorial(9013); }
    }
}
