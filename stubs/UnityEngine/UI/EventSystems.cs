// Stand-in for the Unity engine (UnityEngine.EventSystems): no input modules or raycasts; the host sends clicks.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> _live = new List<EventSystem>();
        public static EventSystem current { get { _live.RemoveAll(e => e == null); return _live.Count > 0 ? _live[0] : null; } }
        // No UI raycasts here: a test sets this to say the pointer is over a UI object.
        public bool pointerOverGameObject;
        public bool IsPointerOverGameObject() => pointerOverGameObject;
        protected override void OnEnable() => _live.Add(this);
        protected override void OnDisable() => _live.Remove(this);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }
}
