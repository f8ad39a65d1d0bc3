/*
 * Runs batter pouring into three tart cases in a row. Holding the touch tilts the pouring armature
 * over MoveLength seconds; once it is fully tilted, particles play and the current case's "Fill"
 * animation advances over three seconds. Releasing with the fill between 2 and 3 counts a pour,
 * sends the case away and brings a fresh one. Reaching 3 instead overflows, plays the failure
 * armature and then resets the same case. _isFreeze blocks touches during these transitions and
 * after the third counted pour.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

public class DaoMianJiangCtrl : Common_Item
{
    /// <summary>
    /// 倒面酱
    /// </summary>

    public float MoveLength;                    //移动的距离
    public UnityArmatureComponent Bone;         //倒面酱的骨骼
    public GameObject PreTarget;                //接收的饼干器皿
    public UnityArmatureComponent FailBone;     //溢出的骨骼
    private UnityArmatureComponent _targetBone; //接收的饼干器皿上的骨骼
    public string AnimationName;                //倒面酱的动画名称
    public ParticleSystem Ps;                   //粒子系统
    public GameObject TipsCircle;               //提示圆圈
    private float _curMoveLength;               //当前倒面酱的长度
    private float _targetMoveLength;            //饼干接收器皿当前的倒满长度
    private GameObject _curTarget;              //饼干接受器指针
    private int _count;                         //倒饼干计数
    private bool _isFreeze;                     //是否冻结

    private Vector2 _startPos = Vector2.zero;   //开始点
    private Vector2 _lastPos = Vector2.zero;    //结束点

    //延迟获取
    public UnityArmatureComponent TargetBone
    {
        get
        {
            if (_targetBone == null)
            {
                // Uses the first object tagged "PreTart"; once the current case is destroyed, the
                // cached armature compares equal to null and is looked up again.
                _targetBone = GameObject.FindGameObjectWithTag("PreTart").GetComponent<UnityArmatureComponent>();
            }

            return _targetBone;
        }
    }

    void Start()
    {

        if (state != State.idle)
        {
            return;
        }
        _curMoveLength = 0;
        state = State.idle;
        Tips_Touch.Instance.ShowFinger(transform.position, 0);
        _curTarget = Instantiate(PreTarget);
        // Registered once, so every completion of the failure armature leads to
        // RestartAfterOverflow.
        FailBone.AddDBEventListener(EventObject.COMPLETE, OnFailAnimComplete);
    }

    public override void TouchDown()
    {
        if (_isFreeze)
        {
            return;
        }
        state = State.touch;
        Debug.Log("点中");
        Tips_Touch.Instance.Close();

        UnityEngine.Debug.Log("倒面酱音效");
        Singleton<AudioManager>.Instance.PlayEffect("倒液体的声音", true);
    }

    public override void UpdateTouch()
    {
        //倒面酱骨骼动画的进度
        _curMoveLength += Time.deltaTime;
        // Hold time drives the tilt: with MoveLength 0.5, holding for 0.25 s sets the pour
        // animation to progress 0.5, and the clamp keeps it at 1 after that.
        _curMoveLength = _curMoveLength > MoveLength ? MoveLength : _curMoveLength;
        Bone.animation.GotoAndStopByProgress(AnimationName, _curMoveLength / MoveLength);
        //倒面酱动画到位
        if (_curMoveLength >= MoveLength)
        {
            //开始喷射粒子
            Ps.Play();
            //开始计算饼干接受器的当前进度
            _targetMoveLength += Time.deltaTime;
            // The fill is not reset on release, so a case can be topped up over several holds: 1.2
            // s and then 1.1 s gives 2.3, which is inside the counting window.
            _targetMoveLength = _targetMoveLength > 3 ? 3 : _targetMoveLength;
            //饼干接受器进度。3就倒满了
            TargetBone.animation.GotoAndStopByProgress("Fill", _targetMoveLength / 3);
            //倒满了
            if (_targetMoveLength >= 3)
            {
                state = State.idle;
                //倒满了就溢出骨骼动画
                TargetBone.animation.Play("Overflow", 1);
                // One listener a target, however often it overflows.
                TargetBone.RemoveDBEventListener(EventObject.COMPLETE, OnBoneAnimComplete);
                TargetBone.AddDBEventListener(EventObject.COMPLETE, OnBoneAnimComplete);
            }
        }

        // Green marks fill between 2 and 2.5, and red with the circle's animation marks fill
        // between 2.5 and 3.
        if (_targetMoveLength > 2 && _targetMoveLength < 2.5f)
        {
            TipsCircle.GetComponent<SpriteRenderer>().color = Color.green;
        }
        else if (_targetMoveLength > 2.5f && _targetMoveLength < 3f)
        {
            TipsCircle.GetComponent<SpriteRenderer>().color = Color.red;
            TipsCircle.GetComponent<UnityEngine.Animation>().Play();
        }

        // A release resets the tilt and stops the particles, but the fill stays as it is.
        if (Input.GetMouseButtonUp(0))
        {
            state = State.idle;
            _curMoveLength = 0;
            Ps.Stop();
            //松开鼠标_转动骨骼复位
            Bone.animation.Play("Rotate2Back", 1);

            //如果在提示范围内送开完成一次倒面酱
            if (_targetMoveLength > 2 && _targetMoveLength < 3)
            {
                UnityEngine.Debug.Log("完成一次倒面酱");
                FinishOne();
            }

            Singleton<AudioManager>.Instance.StopEffect("倒液体的声音");
        }
    }

    //溢出动画完成
    private void OnBoneAnimComplete(string type, EventObject eventObject)
    {
        //溢出动画完成
        if (eventObject.animationState.name == "Overflow")
        {
            UnityEngine.Debug.Log("面酱溢出的音效");
            Singleton<AudioManager>.Instance.PlayEffect("搓肉4", false);
            state = State.idle;
            Ps.Stop();
            FailBone.gameObject.SetActive(true);
            //骨骼动画播放
            FailBone.animation.Play("Step", 2);
            // Touches stay blocked until the failure armature finishes its two plays and
            // OnFailAnimComplete resets the case.
            _isFreeze = true;
        }
    }

    //失败骨骼动画完成
    private void OnFailAnimComplete(string type, EventObject eventObject)
    {
        RestartAfterOverflow();
    }

    //完成一次倒面酱
    private void FinishOne()
    {
        Singleton<AudioManager>.Instance.StopEffect("倒液体的声音");

        // _count is never reset, so the third counted pour, however many overflows came before,
        // ends the step and leaves input frozen.
        _count++;
        //是否倒完全部饼干----倒满3次
        if (_count >= 3)
        {
            UnityEngine.Debug.Log("完成倒面酱");
            MessageCenter.DispatchMessage("ShowGameOverEffect", null);
            MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("烤蛋挞"));
            _isFreeze = true;
        }
        else
        {
            _isFreeze = true;
            //关闭提示圆圈
            TipsCircle.SetActive(false);
            state = State.idle;
            Ps.Stop();
            //等待1s 饼干接收器复位重新加料
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, delegate
            {
                // The filled case slides off to x = -20 over 1.5 s and is replaced only when that
                // move completes.
                _curTarget.transform.DOMove(new Vector3(-20, -1.6f, 0), 1.5f).onComplete = OnTargetMoveComplete;
            });
        }

        MessageCenter.DispatchMessage("FinishOne");

    }

    /// <summary>
    /// Replaces the departed case with a new instance; TargetBone picks up the new case's armature
    /// on its next use, once the old object is destroyed.
    /// </summary>
    private void OnTargetMoveComplete()
    {
        //销毁原来的饼干器皿
        Destroy(_curTarget);
        //生成新的饼干器皿
        _curTarget = Instantiate(PreTarget);
        //饼干器皿生成完成后重启
        RestartWithNewTarget();
    }

    //重启
    private void RestartWithNewTarget()
    {
        _curMoveLength = 0;
        _targetMoveLength = 0;
        TipsCircle.SetActive(true);
        TipsCircle.GetComponent<SpriteRenderer>().color = Color.white;
        Tips_Touch.Instance.ShowFinger(transform.position, 0);
        // Touches are accepted again only after the new case is in place.
        _isFreeze = false;
    }

    private void RestartAfterOverflow()
    {
        // Unlike RestartWithNewTarget, this keeps the same case, returns its armature to
        // "StaticBefore" and leaves _count unchanged.
        _curMoveLength = 0;
        _targetMoveLength = 0;
        //卤勺骨骼恢复原位
        Bone.animation.Play("Rotate2Back", 1);
        //当前饼干器皿上的骨骼回到初始状态
        TargetBone.animation.Play("StaticBefore", 1);
        //提示圆圈变白色
        TipsCircle.GetComponent<SpriteRenderer>().color = Color.white;
        //溢出骨骼关闭
        FailBone.gameObject.SetActive(false);
        //显示提示手指
        Tips_Touch.Instance.ShowFinger(transform.position, 0);
        _isFreeze = false;

        Singleton<AudioManager>.Instance.StopEffect("倒液体的声音");
    }
}
