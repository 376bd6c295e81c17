/*
 * Handles dropping a dragged die onto a dice slot. The 2D trigger callbacks remember the slot
 * under the die and fade it. On pointer release, the die's name or sprite is checked against the
 * slot's name. On a match, the slot is told its condition is met and the die snaps in.
 */
using System;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Coffee.UIEffects;

public class SpecialDice : MonoBehaviour, IPointerUpHandler {

    public bool isOnDiceSlot = false;
    public bool isDiceUsed = false;

    /// <summary>
    /// This is set on enter but not cleared on exit, so it holds the last slot entered;
    /// isOnDiceSlot decides whether it is used.
    /// </summary>
    public Transform hoveredSlot;

    void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("DiceSlot")) {
            hoveredSlot = other.transform;

            isOnDiceSlot = true;
            LeanTween.alphaCanvas(other.GetComponent<CanvasGroup>(), 0.75f, 0.25f);
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        if (other.CompareTag("DiceSlot")) {
            isOnDiceSlot = false;
            LeanTween.alphaCanvas(other.GetComponent<CanvasGroup>(), 1f, 0.25f);
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (isOnDiceSlot) {
            // The slot name picks the rule: "Red" takes Heart, Diamond or Joker dice, and "Black"
            // takes Spade, Club or Joker. Suit-named slots need an identical sprite, and "Special"
            // or "Any" take any die. Otherwise the die is left in place.
            if (hoveredSlot.name == "Red") {
                if (gameObject.name.StartsWith("Heart") || gameObject.name.StartsWith("Diamond") || gameObject.name.StartsWith("Joker")) {
                    hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.5f);
                    SnapToSlot();
                }
            }
            else if (hoveredSlot.name == "Black") {
                if (gameObject.name.StartsWith("Spade") || gameObject.name.StartsWith("Club") || gameObject.name.StartsWith("Joker")) {
                    hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.5f);
                    SnapToSlot();
                }
            }
            else if (hoveredSlot.name.StartsWith("Heart") || hoveredSlot.name.StartsWith("Diamond") || hoveredSlot.name.StartsWith("Club") || hoveredSlot.name.StartsWith("Spade") || hoveredSlot.name.StartsWith("Joker")) {
                if (gameObject.GetComponent<Image>().sprite == hoveredSlot.GetComponent<Image>().sprite) {
                    hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.5f);
                    SnapToSlot();
                }
            }
            else if (hoveredSlot.name == "Special" || hoveredSlot.name == "Any") {
                // Automatic condition meeting
                hoveredSlot.GetComponent<DiceSlot>().ExecuteConditionMetProcedure(0.5f);
                SnapToSlot();
            }
        }
    }

    void SnapToSlot() {
        // Turning off Draggable first stops further drags while the tweens run.
        GetComponent<Draggable>().enabled = false;
        isDiceUsed = true;
        LeanTween.move(gameObject, hoveredSlot, 0.25f);
        LeanTween.rotateZ(gameObject, 0, 0.25f).setOnComplete(() => {
            // Reparenting waits for the 0.25 s rotate to complete, so the move tween is not
            // fighting a new parent.
            transform.SetParent(hoveredSlot);
            GetComponent<UIDissolve>().Play(true);
        });
        // The timer starts now, so about one second of dissolve plays after the 0.25 s snap.
        Destroy(gameObject, 1.25f);
    }

    public void DissolveDice() {
        GetComponent<UIDissolve>().Play(true);
        Destroy(gameObject, 1f);
    }
}
