using Coffee.UIEffects;
using UnityEngine;
using UnityEngine.EventSystems;

public class Coin : MonoBehaviour, IDragHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler
{
	public Transform hoveredSlot;

	public bool isDraggable = true;

	public bool isCoinUsed;

	public bool isOnPriceSlot;

	private BoardManager boardManager;

	private void Awake()
	{
		boardManager = GameObject.Find("Board").GetComponent<BoardManager>();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		((Component)this).gameObject.GetComponent<Rigidbody2D>().gravityScale = 0f;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (isDraggable)
		{
			((Component)this).GetComponent<Rigidbody2D>().velocity = (Vector2)Vector3.zero;
			// Moves the coin by the pointer delta in screen space, then converts back to world
			// space, keeping its original depth.
			Vector3 val = Camera.main.WorldToScreenPoint(((Component)this).transform.position);
			val.x += eventData.delta.x;
			val.y += eventData.delta.y;
			((Component)this).transform.position = Camera.main.ScreenToWorldPoint(val);
			((Component)this).transform.SetParent(GameObject.Find("Board").transform);
			((Component)this).transform.SetAsLastSibling();
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		((Component)this).gameObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Debug.Log((object)"PointerDown");
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// isCoinUsed stops a coin already snapped to a slot from paying a second time.
		if (isOnPriceSlot && !isCoinUsed)
		{
			((Component)hoveredSlot).GetComponent<PriceSlot>().UpdatePriceSlot(1);
			SnapToSlot();
		}
	}

	private void SnapToSlot()
	{
		// Made kinematic and a trigger so physics and further drags cannot pull the coin off its
		// slot during the tween.
		isDraggable = false;
		isCoinUsed = true;
		((Component)this).GetComponent<Rigidbody2D>().isKinematic = true;
		((Component)this).GetComponent<CircleCollider2D>().isTrigger = true;
		LeanTween.move(((Component)this).gameObject, hoveredSlot, 0.25f);
		LeanTween.rotateZ(((Component)this).gameObject, 0f, 0.25f).setOnComplete(delegate
		{
			((Component)this).transform.SetParent(hoveredSlot);
			((Component)this).GetComponent<UIDissolve>().Play(true);
			// Gold is only taken once the snap animation finishes, not when the slot accepts the
			// coin.
			boardManager.goldAmount--;
			boardManager.UpdateGoldAmountText();
		});
		// 1.25 s covers the 0.25 s tween plus the dissolve that starts when it ends.
		Object.Destroy((Object)((Component)this).gameObject, 1.25f);
	}

	public void DissolveCoin()
	{
		((Component)this).GetComponent<UIDissolve>().Play(true);
		Object.Destroy((Object)((Component)this).gameObject, 1f);
	}

	private void FadeAndDestroyCoin()
	{
		LeanTween.alphaCanvas(((Component)this).gameObject.GetComponent<CanvasGroup>(), 0f, 0.5f).setOnComplete(delegate
		{
			Object.Destroy((Object)((Component)this).gameObject);
		});
	}

	public void MoveCoinToBag()
	{
		LeanTween.move(((Component)this).gameObject, boardManager.bagOfGold, 0.5f).setEaseInBack().setOnComplete(delegate
		{
			FadeAndDestroyCoin();
		});
	}
}
