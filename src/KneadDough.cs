/*
 * Runs the dough-kneading steps. Start spawns the first step prefab, each Next_Item spawns the
 * following one a second later, and a Next_Item on the last step shows the fold object instead.
 * Play_Bone_Anim plays a named armature animation once, and only a FINISH_STEP whose key is
 * Knead_Dough_Finish announces the next stage.
 */
using UnityEngine;
using DragonBones;

/// <summary>
/// 揉面团处理
/// </summary>
public class KneadDough : MonoBehaviour
{
    [SerializeField]
    private UnityArmatureComponent _bone;
    [SerializeField]
    private GameObject[] _goStepArr;
    [SerializeField]
    private GameObject _goFold;

    private GameObject _goStep;

    private int _index;

    private void Awake()
    {
        MessageCenter.AddMsgListener("Next_Item", OnNextItem);
        MessageCenter.AddMsgListener("Play_Bone_Anim", OnPlayBoneAnim);
        MessageCenter.AddMsgListener("FINISH_STEP", OnKneadDoughFinish);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("Next_Item", OnNextItem);
        MessageCenter.RemoveMsgListener("Play_Bone_Anim", OnPlayBoneAnim);
        MessageCenter.RemoveMsgListener("FINISH_STEP", OnKneadDoughFinish);
    }

    private void Start()
    {
        _goStep = Instantiate(_goStepArr[_index]);
    }

    //切下一步
    private void OnNextItem(MessageEntity msgEntity)
    {
        // With three prefabs, the Next_Item received at _index 2 shows the fold object, and the
        // earlier ones advance.
        if (_index >= _goStepArr.Length-1)
        {
            _goFold.SetActive(true);
        }
        else
        {
            _index++;

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () => { 

                _goStep = Instantiate(_goStepArr[_index]);
            });
        }
    }

    //播放骨骼动画
    private void OnPlayBoneAnim(MessageEntity msgEntity)
    {
        _bone.animation.Play(msgEntity.Key, 1);
    }

    //完成揉面
    private void OnKneadDoughFinish(MessageEntity msgEntity)
    {
        if(msgEntity.Key == "Knead_Dough_Finish")
        {
            Debug.Log("完成和面");

            MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("切面团"));
        }
    }
}
