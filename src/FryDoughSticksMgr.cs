/*
 * Coordinates the frying stage through messages. The pan animation stays stopped until OPEN_FIRE,
 * each stick that arrives (MoveComplete) is counted and Start is broadcast from the third one on,
 * and FryDough_Finish announces the final game-over effect and the next stage.
 */
using UnityEngine;
using DragonBones;

/// <summary>
/// 炸油条管理
/// </summary>
public class FryDoughSticksMgr : MonoBehaviour
{
    [SerializeField]
    private UnityArmatureComponent _bone;

    private int _count;

    private void Awake()
    {
        MessageCenter.AddMsgListener("MoveComplete", OnMoveComplete);
        MessageCenter.AddMsgListener("OPEN_FIRE", OnOpenFire);

        MessageCenter.AddMsgListener("FryDough_Finish", OnFryDoughFinish);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("MoveComplete", OnMoveComplete);
        MessageCenter.RemoveMsgListener("OPEN_FIRE", OnOpenFire);

        MessageCenter.RemoveMsgListener("FryDough_Finish", OnFryDoughFinish);
    }

    //完成
    private void OnFryDoughFinish(MessageEntity msgEntity)
    {
        Debug.Log("完成炸油条");

        MessageCenter.DispatchMessage("ShowGameOverEffect", new MessageEntity("TheLastStep"));

        MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("摆盘"));
    }

    private void Start()
    {
        _bone.animation.Stop();
    }

    //开火
    private void OnOpenFire(MessageEntity msgEntity)
    {
        _bone.animation.Play("Fry");
    }

    //移动完成
    private void OnMoveComplete(MessageEntity msgEntity)
    {
        _count++;

        // The test is >=, so each arrival after the third sends Start again.
        if(_count >= 3)
        {
            MessageCenter.DispatchMessage("Start");
        }
    }
}
