// Stand-in for the Unity engine (UnityEngine.UI Selectable, Button, Scrollbar): state and clicks, no visuals.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour { }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive()) m_OnClick.Invoke();
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        public float value { get => m_Value; set => m_Value = System.Math.Clamp(value, 0f, 1f); }
        public float size { get => m_Size; set => m_Size = System.Math.Clamp(value, 0f, 1f); }
    }
}
