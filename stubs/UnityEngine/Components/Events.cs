// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent with runtime listeners only.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        List<UnityAction> _calls;
        List<UnityAction> Calls => _calls ??= new List<UnityAction>();
        public void AddListener(UnityAction call) => Calls.Add(call);
        public void RemoveListener(UnityAction call) => Calls.RemoveAll(c => c == call);
        public void Invoke() { foreach (var c in Calls.ToArray()) c(); }
    }
}
