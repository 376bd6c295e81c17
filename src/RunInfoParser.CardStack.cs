/*
 * Sorts stage strings into stage types and runs coroutines that deal the selected heroes,
 * companions, monsters, upgrades, bosses or items into the card stack as fading-in cards. Each Add
 * coroutine reads one selected list and places a prefab for each entry at the cardStack position,
 * stepping one unit to the right per index. It appends each card to currentStack, which grows
 * across calls. The coroutines must be started with StartCoroutine after the list they read is
 * filled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class RunInfoParser : MonoBehaviour
{
    /// <summary>
    /// The first matching test wins, so order decides ties: "50E" contains an E and is Enemy rather
    /// than Boss, and anything containing an H is Hero. A digits-only string like "2034" falls
    /// through to its prefix and is Enemy. An empty string returns None, and a null string throws.
    /// </summary>
    StageType GetStageType(string stageContent)
    {
        if (stageContent.Contains("H"))
            return StageType.Hero;
        else if (stageContent.Contains("E") || stageContent.StartsWith("20"))
            return StageType.Enemy;
        else if (stageContent.Contains("C") || stageContent.StartsWith("60"))
            return StageType.Companion;
        else if (stageContent.Contains("U") || stageContent.StartsWith("30"))
            return StageType.Upgrade;
        else if (stageContent.Contains("I") || stageContent.StartsWith("70") || stageContent.StartsWith("17"))
            return StageType.Item;
        else if (stageContent.Contains("B") || stageContent.StartsWith("50"))
            return StageType.Boss;
        else
            return StageType.None;
    }

    IEnumerator AddHeroCardsToStack()
    {
        for (int i = 0; i < selectedHeroes.Count; i++)
        {
            // The card spawns at the stack's world position, rotated 180 degrees about Y. Its
            // alpha is zeroed before the tween so it starts invisible.
            GameObject card = Instantiate(heroCardPrefab, cardStack.position, Quaternion.Euler(0, 180, 0));
            card.GetComponent<CanvasGroup>().alpha = 0;
            card.GetComponent<HeroCardInfo>().hero = selectedHeroes[i];
            // SetParent keeps the world position, and the scale is reset to one afterwards because
            // reparenting can change it.
            card.transform.SetParent(cardStack);
            card.transform.localScale = Vector3.one;
            // Shifts the card by its index in world units along x, so the third card (i = 2) sits
            // two units right of the stack.
            card.transform.position = new Vector3(card.transform.position.x + i, card.transform.position.y, card.transform.position.z);
            LeanTween.alphaCanvas(card.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            currentStack.Add(card);
            // The wait equals the half-second fade, so each card finishes appearing before the
            // next one spawns, and three cards take 1.5 seconds.
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Same pattern as the hero cards, reading selectedCompanions into CompanionCardInfo.
    /// </summary>
    IEnumerator AddCompanionCardsToStack()
    {
        for (int i = 0; i < selectedCompanions.Count; i++)
        {
            GameObject card = Instantiate(companionCardPrefab, cardStack.position, Quaternion.Euler(0, 180, 0));
            card.GetComponent<CanvasGroup>().alpha = 0;
            card.GetComponent<CompanionCardInfo>().companion = selectedCompanions[i];
            card.transform.SetParent(cardStack);
            card.transform.localScale = Vector3.one;
            card.transform.position = new Vector3(card.transform.position.x + i, card.transform.position.y, card.transform.position.z);
            LeanTween.alphaCanvas(card.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            currentStack.Add(card);
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Same pattern, reading selectedMonsters into MonsterCardInfo.
    /// </summary>
    IEnumerator AddMonsterCardsToStack()
    {
        for (int i = 0; i < selectedMonsters.Count; i++)
        {
            GameObject card = Instantiate(monsterCardPrefab, cardStack.position, Quaternion.Euler(0, 180, 0));
            card.GetComponent<CanvasGroup>().alpha = 0;
            card.GetComponent<MonsterCardInfo>().monster = selectedMonsters[i];
            card.transform.SetParent(cardStack);
            card.transform.localScale = Vector3.one;
            card.transform.position = new Vector3(card.transform.position.x + i, card.transform.position.y, card.transform.position.z);
            LeanTween.alphaCanvas(card.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            currentStack.Add(card);
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Same pattern, reading selectedUpgradeCards into UpgradeCardInfo.
    /// </summary>
    IEnumerator AddUpgradeCardsToStack()
    {
        for (int i = 0; i < selectedUpgradeCards.Count; i++)
        {
            GameObject card = Instantiate(upgradeCardPrefab, cardStack.position, Quaternion.Euler(0, 180, 0));
            card.GetComponent<CanvasGroup>().alpha = 0;
            card.GetComponent<UpgradeCardInfo>().upgradeCard = selectedUpgradeCards[i];
            card.transform.SetParent(cardStack);
            card.transform.localScale = Vector3.one;
            card.transform.position = new Vector3(card.transform.position.x + i, card.transform.position.y, card.transform.position.z);
            LeanTween.alphaCanvas(card.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            currentStack.Add(card);
            yield return new WaitForSeconds(0.5f);
        }
    }

    IEnumerator AddBossCardsToStack()
    {
        // Needs at least one boss, or indexing throws. When the first boss has CardId 5004, four
        // more references to it are appended, giving five cards. The list keeps these entries, so
        // another run adds four more.
        if (selectedBosses[0].CardId == 5004)
            for(int i = 0; i < 4; i++)
                selectedBosses.Add(selectedBosses[0]);
        for (int i = 0; i < selectedBosses.Count; i++)
        {
            GameObject card = Instantiate(bossCardPrefab, cardStack.position, Quaternion.Euler(0, 180, 0));
            card.GetComponent<CanvasGroup>().alpha = 0;
            card.GetComponent<BossCardInfo>().boss = selectedBosses[i];
            card.transform.SetParent(cardStack);
            card.transform.localScale = Vector3.one;
            card.transform.position = new Vector3(card.transform.position.x + i, card.transform.position.y, card.transform.position.z);
            LeanTween.alphaCanvas(card.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            currentStack.Add(card);
            yield return new WaitForSeconds(0.5f);
        }
        // Every object tagged BossCard in the scene, including any spawned earlier, is marked an
        // illusion. Then one chosen by Random.Range over 0 to count minus 1 is marked real. With
        // five copies and no other tagged cards, one of the five is real.
        if(selectedBosses.Any(boss => boss.CardId == 5004))
        {
            GameObject[] bosses = GameObject.FindGameObjectsWithTag("BossCard");
            foreach(GameObject boss in bosses)
            {
                boss.GetComponent<BossCardInfo>().isIllusion = true;
            }
            bosses[Random.Range(0, bosses.Count())].GetComponent<BossCardInfo>().isIllusion = false;
        }
    }

    /// <summary>
    /// Same pattern, reading selectedItems into ItemInfo.
    /// </summary>
    IEnumerator AddItemCardsToStack()
    {
        for (int i = 0; i < selectedItems.Count; i++)
        {
            GameObject card = Instantiate(itemCardPrefab, cardStack.position, Quaternion.Euler(0, 180, 0));
            card.GetComponent<CanvasGroup>().alpha = 0;
            card.GetComponent<ItemInfo>().item = selectedItems[i];
            card.transform.SetParent(cardStack);
            card.transform.localScale = Vector3.one;
            card.transform.position = new Vector3(card.transform.position.x + i, card.transform.position.y, card.transform.position.z);
            LeanTween.alphaCanvas(card.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();
            currentStack.Add(card);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
