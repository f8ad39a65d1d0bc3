/*
 * A dough stick for the frying step. Tapping it sends it into the pan over one second and then
 * reports MoveComplete to FryDoughSticksMgr, while every frame its armature is posed at the frying
 * progress read from Fry_Progress.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

/// <summary>
/// 炸油条工具
/// </summary>
public class FryDoughSticks : Common_Item
{
    [SerializeField]
    private UnityEngine.Transform _traPos;

    private UnityArmatureComponent _bone;

    void Start()
    {
        state = State.idle;

        _bone = GetComponent<UnityArmatureComponent>();
    }

    public override void Update()
    {
        base.Update();

        // Seeking by progress every frame keeps the stick's look in step with the shared fry
        // progress rather than with its own animation clock.
        _bone.animation.GotoAndPlayByProgress("StepAll",Singleton<Fry_Progress>.Instance.GetProgress());
    }


    public override void TouchDown()
    {
        Debug.Log("点击油条进锅的音效");
        Singleton<AudioManager>.Instance.PlayEffect("摆放装饰",false);

        // A stick that was sent goes into wait: it moves and sends MoveComplete once.
        state = State.wait;
        transform.DOMove(_traPos.position, 1).onComplete = delegate 
        {
            OnMoveComplete();
        };
    }

    private void OnMoveComplete()
    {
        MessageCenter.DispatchMessage("MoveComplete");
    }
}
