/*
 * Tracks the price shown on a card's slot, which counts down as gold coins are dropped on it and
 * swaps its sprite from boardManager.priceSprites to match. At zero the slot marks its condition
 * met, turns off its collider and shows conditionMetSprite. A slot whose parent name starts with
 * "Reroll" is paid by left click from boardManager.goldAmount instead. When that slot's condition
 * is met it clears the current selection cards and itself, then has RunInfoParser rebuild the
 * stage. The isUpdatingPrice flag, read across slots, keeps the pass button disabled until no
 * price update is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PriceSlot : MonoBehaviour, IPointerClickHandler
{
    #region Fields

    /// <summary>
    /// Set by other code, except on reroll slots, where Start derives it; it also indexes
    /// priceSprites.
    /// </summary>
    [HideInInspector] public int price;
    public bool isConditionMet;
    public Sprite conditionMetSprite;
    public GameObject parentCard;
    private BoardManager boardManager;
    /// <summary>
    /// True from a coin drop or reroll click until the update ends; blocks reroll clicks and is
    /// polled by other slots before they re-enable the pass button.
    /// </summary>
    public bool isUpdatingPrice;

    #endregion

    #region Unity Functions

    void Awake()
    {
        // Requires a scene object named "Board" carrying a BoardManager.
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
    }

    private void Start()
    {
        if (transform.parent.name.StartsWith("Reroll"))
        {
            // Each past reroll raises the cost by one: after two rerolls the new slot costs 3.
            price = 1 + boardManager.rerollCount;
            GetComponent<Image>().sprite = boardManager.priceSprites[price];
        }
    }

    #endregion

    #region Procedures


    public void UpdatePriceSlot(int goldSpent)
    {
        StartCoroutine(UpdatePriceSlotCoroutine(goldSpent));
    }

    IEnumerator UpdatePriceSlotCoroutine(int goldSpent)
    {
        GameAudioManager.instance.Play("GoldCoinDroppedOnPriceSlot");
        // Re-enabled below if the price is still above zero, otherwise at the end of the
        // condition-met coroutine.
        boardManager.passButton.interactable = false;
        isUpdatingPrice = true;

        yield return new WaitForSeconds(0.5f);


        price -= goldSpent;
        // Clamping keeps the sprite index non-negative: price 2 with 3 gold spent gives -1, stored
        // as 0.
        price = (price <= 0) ? 0 : price;
        transform.GetComponent<Image>().sprite = boardManager.priceSprites[price];

        // At zero, isUpdatingPrice stays true until the condition-met coroutine clears it.
        if (price == 0)
        {
            ExecuteConditionMetProcedure(0f);
        }
        else
        {
            boardManager.passButton.interactable = true;
            isUpdatingPrice = false;
        }
    }

    #endregion

    #region Condition Met Procedure


    public void ExecuteConditionMetProcedure(float delay)
    {
        StartCoroutine(ExecuteConditionMetCoroutine(delay));
    }

    IEnumerator ExecuteConditionMetCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        isConditionMet = true;
        // Stops further coins from triggering this slot.
        GetComponent<BoxCollider2D>().enabled = false;
        gameObject.GetComponent<Image>().sprite = conditionMetSprite;

        if (transform.parent.name.StartsWith("Reroll"))
        {
            boardManager.didReroll = true;
            // Raises the price of the next reroll slot created.
            boardManager.rerollCount++;
            

            GameAudioManager.instance.Play("ItemsRerolled");
            foreach (Transform selectionSlot in boardManager.GetComponent<RunInfoParser>().selectionSlots.Where(slot => (slot.childCount != 0)))
            {
                // Each card fades over 0.25 seconds and is destroyed in the completion callback.
                LeanTween.alphaCanvas(selectionSlot.GetChild(0).GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
                {
                    Destroy(selectionSlot.GetChild(0).gameObject);
                });
            }

            if (boardManager.companionCardSlot.childCount != 0)
            {
                // The companion card is cleared only when folded and the wishbone item is unused.
                if (boardManager.companionCardSlot.GetChild(0).GetComponent<CompanionCardInfo>().isFolded && !boardManager.isWishboneItemUsed)
                {
                    LeanTween.alphaCanvas(boardManager.companionCardSlot.GetChild(0).GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
                    {
                        Destroy(boardManager.companionCardSlot.GetChild(0).gameObject);
                    });
                }
            }

            LeanTween.alphaCanvas(transform.parent.GetComponent<CanvasGroup>(), 0, 0.25f).setOnComplete(() =>
            {
                Destroy(transform.parent.gameObject, 0.5f);
            });

            // Waits out the fades before the stage is parsed again.
            yield return new WaitForSeconds(0.25f);
            // Refresh Selection Screen
            boardManager.GetComponent<RunInfoParser>().ParseCurrentStageInfo();


        }
        else
        {
            // ItemInfo runs its check by method name after 0.75 seconds.
            parentCard.GetComponent<ItemInfo>().Invoke("CheckIfAllConditionsAreMet", 0.75f);
        }

        yield return new WaitForSeconds(0.75f);

        isUpdatingPrice = false;

        // With no occupied slots All returns true, so the button is re-enabled; each occupied
        // slot's first child must carry ItemInfo whose priceSlot has a PriceSlot.
        if (boardManager.GetComponent<RunInfoParser>().selectionSlots.Where(slot => (slot.childCount != 0)).All(selectionSlot => !selectionSlot.GetChild(0).GetComponent<ItemInfo>().priceSlot.GetComponent<PriceSlot>().isUpdatingPrice))
        {
            boardManager.passButton.interactable = true;
        }

    }

    #endregion

    #region Collision


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Coin"))
        {
            other.GetComponent<Coin>().hoveredSlot = transform;
            other.GetComponent<Coin>().isOnPriceSlot = true;

            // Dims the slot while a coin hovers; restored on exit.
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0.75f, 0.25f);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Coin"))
        {
            other.GetComponent<Coin>().isOnPriceSlot = false;
            // Marks the coin as unused again so it counts as available gold.
            other.GetComponent<Coin>().isCoinUsed = false;

            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1, 0.25f);
        }
    }

    #endregion

    #region Pointer Function

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // Is reroll price slot
            if (transform.parent.name.StartsWith("Reroll") && boardManager.goldAmount >= price)
            {
                List<GameObject> goldList = GameObject.FindGameObjectsWithTag("Coin").Where(coin => !coin.GetComponent<Coin>().isCoinUsed).ToList();

                // All gold are placed on the starting platform
                if (goldList.Count == boardManager.goldAmount && !isUpdatingPrice && !boardManager.codexPanel.activeInHierarchy)
                {
                    boardManager.goldAmount -= price;
                    boardManager.UpdateGoldAmountText();

                    var usedGold = GameObject.FindGameObjectsWithTag("Coin").Where(coin => !coin.GetComponent<Coin>().isCoinUsed).ToList();
                    // Dissolves the first price coins: with 5 gold and price 2, two coins go and
                    // goldAmount becomes 3.
                    for (int i = 0; i < price; i++)
                    {
                        usedGold[i].GetComponent<Coin>().DissolveCoin();
                        usedGold[i].GetComponent<Coin>().isDraggable = false;
                    }

                    ExecuteConditionMetProcedure(0f);

                }
            }
        }
    }

    #endregion
}
