/*
 * A loot coin collected by click: it clears the board's last dropped dice name and completed dice
 * slot, plays the Coin sound, flies to the bag and fades out.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CoinLoot : MonoBehaviour, IPointerClickHandler
{
	private BoardManager boardManager;

	private void Awake()
	{
		boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		boardManager.lastDroppedDiceName = string.Empty;
		boardManager.lastCompletedDiceSlot = null;
		MoveCoinToBag();
	}

	private void FadeAndDestroyGoldCoin()
	{
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.5f).setOnComplete(delegate
		{
			// Gold rises only after both half-second tweens, about one second after the click.
			boardManager.goldAmount++;
			boardManager.UpdateGoldAmountText();
			Destroy(gameObject);
		});
	}

	public void MoveCoinToBag()
	{
		GameAudioManager.instance.Play("Coin");
		LeanTween.move(gameObject, boardManager.bagOfGold, 0.5f).setEaseInBack().setOnComplete(delegate
		{
			FadeAndDestroyGoldCoin();
		});
	}
}
