/*
 * Acts as a tappable ingredient bottle: Start records its position, sets it idle and optionally
 * shows a click hint, and a press closes all click hints. When the press ends on it, the bottle
 * jumps to pullPos, plays its Animation and particles and sends StartMessage with BoneAnim as
 * payload. A sound follows after AudioEffectDelayTime, and after DelayTime DoneMessage is sent and
 * the bottle destroys itself.
 */
using UnityEngine;

public class FoodMake_SoyBottle : Common_Item
{
    //开始食物阶段(传消息到FoodMake脚本),部分动画在此
    public string StartMessage;
    //完成食物阶段(传消息到FoodMake脚本)
    public string DoneMessage;
    //要播放的骨骼动画
    public string BoneAnim;
    //游动瞬移物体动画组件
    public Animation animationSoyBottle;
    //例子特效
    public ParticleSystem psEffect;
    //到下一阶段的时间
    public float DelayTime;
    //是否显示提示
    public bool IsShowTip;
    //提示偏移值
    public Vector3 TipOffset;
    //提示颜色
    public Color TipColor = Color.white;
    //点击之后音效名称
    public string audioName = "加粉末";
    //音效播放延时
    public float AudioEffectDelayTime = 0.5f;
    //瞬移位置pos
    public Vector2 pullPos;

	// Use this for initialization
	void Start () {
        originPos = transform.position;
        state = State.idle;
        if (IsShowTip)
        {
            // The hint is a one-point array at the bottle's position shifted by TipOffset.
            Singleton<Tips_Touch>.Instance.ShowClicksOnPos(new Vector2[] { transform.position + TipOffset }, TipColor);
        }

    }

    public override void TouchDown()
    {
        base.TouchDown();
        if (IsShowTip)
        {
            Singleton<Tips_Touch>.Instance.CloseAllClickTips();
        }
    }

    public override void TouchUpOnHit()
    {
        //此物体瞬移
        transform.position = pullPos;
        //播放此物体的动画
        animationSoyBottle.Play();

        psEffect.Play();
        MessageCenter.DispatchMessage(StartMessage, new MessageEntity(BoneAnim));

        //播放音效
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(AudioEffectDelayTime, () =>
        {
            Debug.Log("添加佐料的音效");
            Singleton<AudioManager>.Instance.PlayEffect(audioName);
        });

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(DelayTime, () =>
        {
            //在FoodMake脚本里得到信息，并实例其他"表面从小到大颜色由蓝变白-骨骼"动画及播放音效
            MessageCenter.DispatchMessage(DoneMessage, null);
            //进行下一步
            
            Destroy(gameObject);
        });
        
        // state becomes wait at once, before either delayed callback runs.
        state = State.wait;
    }
}
