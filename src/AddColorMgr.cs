/*
 * Runs the coloring stage as a chain of step prefabs. Start spawns step 0. Each FINISH_STEP
 * message advances _index and, one second later, plays the AddWhite armature animation once and
 * spawns the next step; the FINISH_STEP that arrives on the last step announces the game-over
 * effect and the next stage instead. Play_Bone_Anim plays a named animation once and, when it
 * completes, activates the touch item at the current step index.
 */
using UnityEngine;
using DragonBones;

/// <summary>
/// 加颜色管理
/// </summary>
public class AddColorMgr : MonoBehaviour
{
    [SerializeField]
    private UnityArmatureComponent _bone;
    [SerializeField]
    private GameObject[] _goStepArr;
    [SerializeField]
    private GameObject[] _goTouchItemArr;

    private GameObject _goStep;
    /// <summary>
    /// Indexes both _goStepArr and _goTouchItemArr, so the touch item used for a step is the one at
    /// the same position.
    /// </summary>
    private int _index;

    private void Awake()
    {
        MessageCenter.AddMsgListener("FINISH_STEP", OnFinishStep);
        MessageCenter.AddMsgListener("Play_Bone_Anim", OnPlayBoneAnim);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FINISH_STEP", OnFinishStep);
        MessageCenter.RemoveMsgListener("Play_Bone_Anim", OnPlayBoneAnim);
    }

    private void Start()
    {
        _goStep = Instantiate(_goStepArr[_index]);
    }

    //完成一步
    private void OnFinishStep(MessageEntity msgEntity)
    {
        // With three step prefabs, the FINISH_STEP received while _index is 2 ends the stage, and
        // the earlier ones advance it.
        if(_index >= _goStepArr.Length-1)
        {
            MessageCenter.DispatchMessage("ShowGameOverEffect");

            MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("挤酱料"));
        }
        else
        {
            _index++;
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, () => { 

                _bone.animation.Play("AddWhite", 1);

                _goStep = Instantiate(_goStepArr[_index]);
            });
        }
    }

    //播放骨骼动画
    private void OnPlayBoneAnim(MessageEntity msgEntity)
    {
        _bone.animation.Play(msgEntity.Key, 1);

        // OnAnimComplete removes this listener again, so each request reacts to a single
        // completion.
        _bone.AddDBEventListener(EventObject.COMPLETE, OnAnimComplete);
    }

    //动画播放完毕
    private void OnAnimComplete(string type, EventObject eventObject)
    {
        _bone.RemoveDBEventListener(EventObject.COMPLETE, OnAnimComplete);

        Debug.Log("开始搅拌3次");

        _goTouchItemArr[_index].SetActive(true);
    }
}
