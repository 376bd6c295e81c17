using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Moves a die with the pointer while it is dragged; the drop is the die's own OnPointerUp.
/// </summary>
public class Draggable : MonoBehaviour, IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        // Moves by the pointer delta in screen space and converts back to world space, as coins do.
        Vector3 position = Camera.main.WorldToScreenPoint(transform.position);
        position.x += eventData.delta.x;
        position.y += eventData.delta.y;
        transform.position = Camera.main.ScreenToWorldPoint(position);
    }
}
