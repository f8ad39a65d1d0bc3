/*
 * Runs egg filtering for three rounds. Start spawns the first emitter prefab, each
 * "Play_Bone_Anim" message plays the current round's filter animation with a sound, and each
 * "Next_Item" message advances the round and spawns a new emitter for rounds 2 and 3. The fourth
 * advance sends the finish effect and the next progress step for CurDish.
 */
using UnityEngine;
using DragonBones;

public class SplitEgg : MonoBehaviour
{
    /// <summary>
    /// 蛋液过滤
    /// </summary>

    public Dish CurDish;            //当前菜肴
    [SerializeField]
    private GameObject _goPre;      //材料发射器预制体
    private UnityArmatureComponent _bone;   //控制发射装置骨骼

    /// <summary>
    /// Starts at 1, so the animations played are Filt1 to Filt3.
    /// </summary>
    private int _index = 1;         //蛋液过滤计数

    //注册骨骼动画消息的监听
    void Awake()
    {
        MessageCenter.AddMsgListener("Play_Bone_Anim", OnPlayBoneAnim);
        MessageCenter.AddMsgListener("Next_Item", OnNextItem);
    }

    //销毁消息
    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("Play_Bone_Anim", OnPlayBoneAnim);
        MessageCenter.RemoveMsgListener("Next_Item", OnNextItem);
    }

    void Start()
    {
        _bone = GetComponentInChildren<UnityArmatureComponent>();
        Instantiate(_goPre);
    }

    //结束材料发射器，销毁上一个，发射下一个
    private void OnNextItem(MessageEntity msgEntity)
    {
        _index++;
        if (_index <= 3)
        {
            Instantiate(_goPre);
        }
        else
        {
            // Reached on the third Next_Item message, when _index becomes 4; a dish other than the
            // two checked gets only the finish effect.
            UnityEngine.Debug.Log("鸡蛋过滤完成");
            MessageCenter.DispatchMessage("ShowGameOverEffect", null);

            //如果是油条走油条的流程，如果是华夫饼走华夫饼的
            if (CurDish == Dish.油条)
            {
                UnityEngine.Debug.Log("完成油条过滤鸡蛋");
                MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("和面团"));
            }
            else if (CurDish == Dish.华夫饼)
            {
                MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("华夫饼搅拌"));
            }

        }

    }

    //播放骨骼动画
    private void OnPlayBoneAnim(MessageEntity msgEntity)
    {
        UnityEngine.Debug.Log("沾蛋液音效");
        Singleton<AudioManager>.Instance.PlayEffect("沾蛋液", false);
        _bone.animation.Play("Filt" + _index, 1);
    }
}
