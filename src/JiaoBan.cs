/*
 * Feeds the blender one ingredient at a time. Start spawns the first prefab in _goPres, and each
 * "Next_Item" message spawns the next. The message after the last prefab plays the lid's "Close";
 * its completion starts "Blend" with the blender sound, and Blend's completion stops the sound and
 * dispatches the finish and waffle-buttering messages.
 */
using UnityEngine;
using DragonBones;

public class JiaoBan : MonoBehaviour
{
    /// <summary>
    /// 制作华夫饼，搅拌
    /// </summary>

    [SerializeField]
    private GameObject[] _goPres;             //所有材料预制体
    private UnityArmatureComponent _bone;     //搅拌机骨骼
    private int _count;                       //材料计数

    //注册消息监听
    void Awake()
    {
        MessageCenter.AddMsgListener("Next_Item", OnNextItem);
    }

    //销毁消息
    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("Next_Item", OnNextItem);
    }

	void Start () {
        _bone = GetComponentInChildren<UnityArmatureComponent>();
        _bone.AddDBEventListener(EventObject.COMPLETE, OnAnimFinish);

        Instantiate(_goPres[_count]);
    }

    //继续下一个材料
    private void OnNextItem(MessageEntity msgEntity)
    {
        // With three prefabs, _count is 0 at Start and becomes 1 and then 2 on the first two
        // messages; the third message closes the lid. _goPres needs at least one prefab for Start.
        if (_count < _goPres.Length - 1)
        {
            _count++;
            Instantiate(_goPres[_count]);
        }
        else
        {
            //所有材料都加完了，盖上盖子
            _bone.animation.Play("Close", 1);
        }
    }

    /// <summary>
    /// 骨骼动画完成回调
    /// </summary>
    /// <param name="type"></param>
    /// <param name="eventObject"></param>
    private void OnAnimFinish(string type,EventObject eventObject)
    {
        //盖上盖子之后开始搅拌
        if (eventObject.animationState.name == "Close")
        {
            UnityEngine.Debug.Log("搅拌器工作音效");
            Singleton<AudioManager>.Instance.PlayEffect("搅拌器工作2", false);
            _bone.animation.Play("Blend", 1);
        }
        //搅拌完成
        else if (eventObject.animationState.name == "Blend")
        {

            UnityEngine.Debug.Log("搅拌完成");

            UnityEngine.Debug.Log("停止搅拌器工作音效");
            Singleton<AudioManager>.Instance.StopEffect("搅拌器工作2");

            MessageCenter.DispatchMessage("ShowGameOverEffect", null);
            MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("华夫饼刷牛油"));
        }
    }
}
