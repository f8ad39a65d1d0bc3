/*
 * After a 1 s pause the role plays "Walk1" while moving to local y MoveY over 2 s. It then plays
 * "Idle" once and broadcasts StartOrder, which RestaurantMgr answers by showing the order canvas.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class RestaurantRoleCtrl : MonoBehaviour {

    public float MoveY;
    private UnityArmatureComponent _bone;
    // Use this for initialization
    void Start()
    {
        _bone = GetComponent<UnityArmatureComponent>();

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, () =>
        {
            _bone.animation.Play("Walk1", -1);

            _bone.transform.DOLocalMoveY(MoveY, 2).onComplete = OnMoveComplete;
        });

    }

    void OnMoveComplete()
    {
        _bone.animation.Play("Idle", 1);
        MessageCenter.DispatchMessage("StartOrder");
    }
}
