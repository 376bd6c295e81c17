// Stand-in for the game engine's UnityEngine.EventSystems pointer interfaces; not the engine itself.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public enum InputButton
        {
            /// <summary>
            /// Only Left here; Unity's InputButton also has Right and Middle.
            /// </summary>
            Left,
        }

        public InputButton button { get; set; }

        public Vector2 delta { get; set; }

        public bool dragging { get; set; }

        /// <summary>
        /// Internal in this stub, whereas Unity's position is public.
        /// </summary>
        internal Vector2 position { get; set; }
    }
}
