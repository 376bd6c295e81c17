/*
 * A clicked silver coin clears the board's last-drop record, then flies to the silver bag, fades
 * out, adds one silver to the board's count and destroys itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SilverCoin : MonoBehaviour, IPointerClickHandler
{
    private BoardManager boardManager;

    private void Awake()
    {
        // Needs a scene object named "Board" with a BoardManager, or later calls fail.
        boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        boardManager.lastDroppedDiceName = string.Empty;
        boardManager.lastCompletedDiceSlot = null;
        MoveCoinToBag();
    }

    void FadeAndDestroySilverCoin()
    {
        LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 0, 0.5f).setOnComplete(() =>
        {
            // The silver is credited only once the fade completes.
            boardManager.silverAmount += 1;
            boardManager.UpdateSilverAmountText();
            Destroy(gameObject);
        });
    }

    public void MoveCoinToBag()
    {
        GameAudioManager.instance.Play("Coin");
        // The fade starts in this tween's completion callback, so the two half-second animations
        // run one after the other.
        LeanTween.move(this.gameObject, boardManager.bagOfSilver, 0.5f).setEaseInBack().setOnComplete(() =>
        {
            FadeAndDestroySilverCoin();
        });
    }
}
