/*
 * A physics coin the player drags onto a price slot to pay. Dragging turns gravity off and moves
 * it by the pointer delta. Releasing it while isOnPriceSlot is set pays one into hoveredSlot and
 * snaps it there, spending one gold before it is destroyed. DissolveCoin and MoveCoinToBag remove
 * it without touching gold.
 */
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
		GetComponent<Rigidbody2D>().gravityScale = 0f;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (isDraggable)
		{
			GetComponent<Rigidbody2D>().velocity = Vector3.zero;
			// Going to screen space, adding the pointer delta and converting back keeps the coin
			// at its current depth from the camera.
			Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
			screenPosition.x += eventData.delta.x;
			screenPosition.y += eventData.delta.y;
			transform.position = Camera.main.ScreenToWorldPoint(screenPosition);
			transform.SetParent(GameObject.Find("Board").transform);
			transform.SetAsLastSibling();
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		GetComponent<Rigidbody2D>().gravityScale = 1f;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Debug.Log("PointerDown");
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// isCoinUsed stops a second release from paying twice.
		if (isOnPriceSlot && !isCoinUsed)
		{
			hoveredSlot.GetComponent<PriceSlot>().UpdatePriceSlot(1);
			SnapToSlot();
		}
	}

	private void SnapToSlot()
	{
		isDraggable = false;
		isCoinUsed = true;
		// Kinematic and trigger, so physics neither moves nor collides with it while it tweens.
		GetComponent<Rigidbody2D>().isKinematic = true;
		GetComponent<CircleCollider2D>().isTrigger = true;
		LeanTween.move(gameObject, hoveredSlot, 0.25f);
		LeanTween.rotateZ(gameObject, 0f, 0.25f).setOnComplete(delegate
		{
			transform.SetParent(hoveredSlot);
			GetComponent<UIDissolve>().Play(true);
			boardManager.goldAmount--;
			boardManager.UpdateGoldAmountText();
		});
		// 1.25 s is the 0.25 s tween plus 1 s of dissolve, the time DissolveCoin also allows.
		Destroy(gameObject, 1.25f);
	}

	public void DissolveCoin()
	{
		GetComponent<UIDissolve>().Play(true);
		Destroy(gameObject, 1f);
	}

	private void FadeAndDestroyCoin()
	{
		LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.5f).setOnComplete(delegate
		{
			Destroy(gameObject);
		});
	}

	public void MoveCoinToBag()
	{
		LeanTween.move(gameObject, boardManager.bagOfGold, 0.5f).setEaseInBack().setOnComplete(delegate
		{
			FadeAndDestroyCoin();
		});
	}
}
