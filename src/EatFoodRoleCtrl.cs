using DragonBones;
using UnityEngine;

/// <summary>
/// Drives the eating character. One second after Start it plays "Eat" and broadcasts
/// "StartEatFood". Each "NextFood" waits 1.5 s. If the message carries a key, the character plays
/// "Delicious", then "Idle", and broadcasts "GiveGold". Otherwise it plays "Eat" again and asks for
/// the next piece.
/// </summary>
public class EatFoodRoleCtrl : MonoBehaviour
{
    private UnityArmatureComponent _bone;

    private void Awake()
    {
        MessageCenter.AddMsgListener("NextFood", OnNextFood);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("NextFood", OnNextFood);
    }

    private void OnNextFood(MessageEntity msgEntity)
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1.5f, () => {
            // FoodCtrl sends a keyed message only after the last piece, so this branch ends the
            // meal while the other continues it.
            if (msgEntity != null && !string.IsNullOrEmpty(msgEntity.Key))
            {
                _bone.animation.Play("Delicious", 1);
                // The listener is registered each time this branch runs; OnBoneAnimComplete reacts
                // only when the finished state is "Delicious".
                _bone.AddDBEventListener("complete", OnBoneAnimComplete);
                MessageCenter.DispatchMessage("GiveGold", null);
            }
            else
            {
                _bone.animation.Play("Eat", 1);
                MessageCenter.DispatchMessage("StartEatFood", null);
            }
        });
    }

    private void OnBoneAnimComplete(string type, EventObject eventObject)
    {
        if (eventObject.animationState.name == "Delicious")
        {
            _bone.animation.Play("Idle", -1);
        }
    }

    // Use this for initialization
    void Start () {
        // _bone is fetched here, and every use of it runs inside a delayed callback after Start.
        _bone = GetComponent<UnityArmatureComponent>();
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () => {
            _bone.animation.Play("Eat", 1);
            MessageCenter.DispatchMessage("StartEatFood", null);
        });
    }
}
