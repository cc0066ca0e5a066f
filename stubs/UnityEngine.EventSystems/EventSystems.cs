// Stand-in for UnityEngine.EventSystems: pointer handler interfaces and PointerEventData.
namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
    }

    public interface IPointerExitHandler
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    // Filled in by whoever delivers the pointer event (the host), in screen pixels.
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
    }
}
