/*
 * A draggable tool for the dough steps. When it is released over its target (TouchUpOnHit), it
 * snaps to the target's position plus pullPos, plays its own animation once, sends StartMessage
 * with TargetBoneAnim half a second later and plays its sound. After DelayTime it sends
 * DoneMessage and, if IsDestroy is set, destroys itself.
 */
using UnityEngine;
using DragonBones;

/// <summary>
/// 制作油条揉面步骤工具
/// </summary>
public class FoodMake_Item : Common_Item 
{
    //消息
    public string StartMessage;
    public string DoneMessage;

    public string BoneAnim;
    public string TargetBoneAnim;

    /// <summary>
    /// 这个步骤操作结束后延时触发完成消息
    /// </summary>
    public float DelayTime;

    public string audioName = "加粉末";

    /// <summary>
    /// 销毁
    /// </summary>
    public bool IsDestroy;

    /// <summary>
    /// 拉的位置
    /// </summary>
    public Vector3 pullPos;

    /// <summary>
    /// 是否显示提示
    /// </summary>
    public bool IsShowTip;

    private void Start()
    {
        originPos = transform.position;

        state = State.idle;

        if (IsShowTip)
        {
            Singleton<Tips_Touch>.Instance.ShowClicksOnPos(transform.position, Vector3.up,gameObject.name);
        }
    }

    public override void TouchDown()
    {
        base.TouchDown();

        if (IsShowTip)
        {
            Singleton<Tips_Touch>.Instance.CloseOneTip(gameObject.name);
        }
    }

    public override void TouchUpOnHit()
    {
        transform.position = objHit.transform.position + pullPos;

        GetComponentInChildren<UnityArmatureComponent>().animation.Play(BoneAnim,1);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () => {
            // When StartMessage is Play_Bone_Anim, KneadDough and AddColorMgr play the animation
            // named by this entity's Key.
            MessageCenter.DispatchMessage(StartMessage, new MessageEntity(TargetBoneAnim));
        });

        Singleton<AudioManager>.Instance.PlayEffect(audioName);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(DelayTime, () => {

            // If DelayTime is below 0.5, this done message goes out before the start message; it
            // carries no entity.
            MessageCenter.DispatchMessage(DoneMessage);
            if (IsDestroy)
            {
                Destroy(gameObject);
            }
        });
      
        state = State.wait;
    }
}
