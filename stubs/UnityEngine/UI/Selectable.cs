// Stand-in for the Unity engine (UnityEngine.UI Selectable, Button, Scrollbar): state and clicks, no visuals.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour { }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive()) onClick.Invoke();
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float _size = 0.2f;
        public float size { get => _size; set => _size = System.Math.Clamp(value, 0f, 1f); }
    }
}
