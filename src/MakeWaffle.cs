/*
 * Runs three batter pours into the waffle machine. Each "Play_Bone_Anim" message plays the bowl
 * animation it names; a second later the current step prefab's armature slides to _trans and plays
 * "Pour1", and 0.3 s after that the target fill rises by one third. Update eases the machine's
 * "Pour" animation toward that fill. Each finished Pour1 destroys the step and spawns the next
 * until three are done, after which the lid closes, the finish messages go out and, four seconds
 * later, the canvas shows and the bowl hides.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class MakeWaffle : MonoBehaviour
{
    /// <summary>
    /// 制作华夫饼，刷牛油，倒糖浆
    /// </summary>

    private UnityArmatureComponent _ctrlBone;     //制作流程动画控制骨骼
    [SerializeField]
    private UnityArmatureComponent _bowlBone;     //制作流程饼干加入器皿动画骨骼
    [SerializeField]
    private UnityArmatureComponent _targetBone;   //目标机骨骼
    [SerializeField]
    private UnityEngine.Transform _trans;         //制作流程bowl移动的点
    [SerializeField]
    private GameObject _goStep;                   //制作流程的预制体
    [SerializeField]
    private GameObject _canvas;                   //canvas
    
    private GameObject _curStep;       //指向制作流程预制体的指针
    private int _index;                //制作流程计数
    private int _count;                //倒饼干计数
    /// <summary>
    /// Fill the pours have earned, in thirds: 0, 1/3, 2/3, then 1.
    /// </summary>
    private float _targetProgress;     //目标进度
    private float _progress;           //进度

    private bool _isFinish;            //是否完成该阶段任务

    //延迟获取制作流程动画控制骨骼
    public UnityArmatureComponent CtrlBone
    {
        get
        {
            // A destroyed step's armature compares equal to null, so the next pour takes the new
            // step's one.
            if (_ctrlBone == null)
            {
                _ctrlBone = _curStep.GetComponentInChildren<UnityArmatureComponent>();
            }

            return _ctrlBone;
        }
    }

    void Awake()
    {
        //播放骨骼动画消息的监听
        MessageCenter.AddMsgListener("Play_Bone_Anim", OnPlayBoneAnim);
    }

    void OnDestroy()
    {
        //删除播放骨骼动画消息监听
        MessageCenter.RemoveMsgListener("Play_Bone_Anim", OnPlayBoneAnim);
    }

    void Start()
    {
        //实例化饼干制作步骤预制体
        _curStep = Instantiate(_goStep);
        _targetBone.AddDBEventListener(EventObject.COMPLETE, OnTargetBoneFinish);
        CtrlBone.AddDBEventListener(EventObject.COMPLETE, OnCtrlBoneFinish);

        Finger_Tips.Instance.ShowFinger(_curStep.transform.position, _bowlBone.transform.parent.transform.position, 2, true);
    }

    void Update()
    {
        if (_progress < _targetProgress)
        {
            // Eases at 0.3 per second, so each third takes about 1.1 s to show; the clamp keeps
            // _progress at most 1.
            _progress += Time.deltaTime * 0.3f;
            _progress = _progress > 1 ? 1 : _progress;
            //Pour倒酱料动画
            _targetBone.animation.GotoAndStopByProgress("Pour", _progress);
        }
    }

    //骨骼动画完成
    private void OnTargetBoneFinish(string type, EventObject eventObject)
    {
        if (eventObject.animationState.name == "Pour")
        {
            //倒完之后关闭盖子
            _targetBone.animation.Play("Close", 1);
        }
    }

    //骨骼动画开始
    private void OnPlayBoneAnim(MessageEntity msgEntity)
    {
        UnityEngine.Debug.Log("勺面酱音效");
        Singleton<AudioManager>.Instance.PlayEffect("搓肉3", false);
        _bowlBone.animation.Play(msgEntity.Key, 1);
        //骨骼动画做完那个加面酱的动画，骨骼移动路径动画移动
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, delegate
        {
            CtrlBone.transform.parent.transform.DOMove(_trans.position, 1.5f).onComplete = OnCtrlMoveComplete;
        });
    }

    //倒面酱骨骼动画完成
    private void OnCtrlBoneFinish(string type, EventObject eventObject)
    {
        if (eventObject.animationState.name == "Pour1")
        {
            MessageCenter.DispatchMessage("FinishOne");
            Destroy(_curStep);

            // _index counts finished steps from 0: the first two pours spawn a new step, and the
            // third ends the sequence.
            if (_index < 2)
            {
                // Destroy takes effect at the end of the frame, so CtrlBone here is still the old
                // armature; its listener is dropped, and OnCtrlMoveComplete attaches one to the
                // next step's armature.
                CtrlBone.RemoveDBEventListener(EventObject.COMPLETE, OnCtrlBoneFinish);
                _index++;
                _curStep = Instantiate(_goStep);
            }
            else
            {
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, delegate
                {
                    UnityEngine.Debug.Log("华夫饼加入完成");
                    _targetBone.animation.Play("Close", 1);

                    //提示进入下一个制作阶段
                    MessageCenter.DispatchMessage("ShowGameOverEffect", null);
                    MessageCenter.DispatchMessage("SHOW_PROGRESS", null);

                    SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4f, delegate
                    {
                        _canvas.SetActive(true);
                        _bowlBone.gameObject.SetActive(false);
                    });
                });
            }
        }
    }

    private void OnCtrlMoveComplete()
    {
        UnityEngine.Debug.Log("倒面酱音效");
        Singleton<AudioManager>.Instance.PlayEffect("搓肉4", false);
        CtrlBone.animation.Play("Pour1", 1);
        CtrlBone.AddDBEventListener(EventObject.COMPLETE, OnCtrlBoneFinish);
        //等待0.3s 倒曲奇，进度加1/3
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.3f, delegate
        {
            _count++;
            // Float division: after the third pour _count is 3 and the target is 1.
            _targetProgress = _count / 3f;
        });
    }
}
