/*
 * Runs the oven scene from "BakeMove" messages. Key "TuoPan" raises the tray. Key "DoorOpen" drops
 * and tilts the open door, then swaps in the closed door, enables the start button and shows a
 * click hint. A click turns the dial in Update, and after 360 frames PlayAnim zooms the camera in
 * while every flame armature on the tray plays "Bake". When the last flame completes, the camera
 * zooms back and, a second later, the progress messages for CurDish go out.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class BakeMgr : MonoBehaviour
{
    /// <summary>
    /// 烤箱管理
    /// </summary>

    public Dish CurDish;                             //当前菜肴
    [SerializeField]
    private GameObject _tuoPan;                      //蛋挞托盘
    [SerializeField]
    private GameObject _doorOpen, _doorClose;        //烤箱门
    [SerializeField]
    private UnityEngine.UI.Button _btnOpen;          //开烤箱按钮
    [SerializeField]
    private GameObject _goMiaoZhen;                  //时间指针
    [SerializeField]
    private GameObject _goCanvas;                    //按钮
    private Vector3 _openDoorOriginPos;              //烤箱门初始位置
    private bool _isOpen;                            //是否点击按钮
    private int _turned;                             //时间指针已转的度数
    private UnityArmatureComponent[] _bones;         //托盘上所有火焰骨骼

    void Awake()
    {
        //添加消息的监听
        MessageCenter.AddMsgListener("BakeMove", OnBakeMove);
    }

    void OnDestroy()
    {
        //删除消息
        MessageCenter.RemoveMsgListener("BakeMove", OnBakeMove);
    }

    void Start()
    {
        _btnOpen.onClick.AddListener(OnBtnOpenClick);
        // A disabled Button component receives no clicks, so the button stays inert until
        // OnDoorOpenMoveComplete enables it once the door is shut.
        _btnOpen.enabled = false;

        _openDoorOriginPos = _doorOpen.transform.position;
        // Collected once here; OnCameraMoveComplete needs at least one armature because it indexes
        // the last.
        _bones = _tuoPan.GetComponentsInChildren<UnityArmatureComponent>();
    }

    void Update()
    {
        //点击烤箱按钮，时间指针开始转动
        if (_isOpen)
        {
            // Rotating by 359 degrees each frame moves the dial back one degree; after 360 frames it
            // has turned one full circle and the countdown ends.
            _goMiaoZhen.transform.Rotate(Vector3.forward,359);
            // Counts frames, not degrees, so at 60 frames per second the countdown lasts about six
            // seconds.
            if (++_turned >= 360)
            {
                //骨骼播放动画
                PlayAnim();
                _isOpen = false;

                UnityEngine.Debug.Log("停止倒计时音效");
                Singleton<AudioManager>.Instance.StopEffect("倒计时");

                UnityEngine.Debug.Log("时间到音效");
                Singleton<AudioManager>.Instance.PlayEffect("时间到", false);
            }
        }
    }

    //按钮点击
    private void OnBtnOpenClick()
    {
        //防止多次点击
        if (_isOpen)
        {
            return;
        }

        UnityEngine.Debug.Log("点击开关音效");
        Singleton<AudioManager>.Instance.PlayEffect("点击煤气炉声音", false);

        UnityEngine.Debug.Log("倒计时音效");
        Singleton<AudioManager>.Instance.PlayEffect("倒计时",false);

        _isOpen = true;
        //关闭提示框
        Tips_Touch.Instance.Close();

    }

    /// <summary>
    /// 接收消息
    /// </summary>
    /// <param name="msgEntity"></param>
    private void OnBakeMove(MessageEntity msgEntity)
    {
        // Any other key, such as another phase's done message, is ignored.
        switch (msgEntity.Key)
        {
            case "TuoPan":
                {
                    _tuoPan.transform.DOMoveY(0.65f, 1f);
                }
                break;
            case "DoorOpen":
                {
                    _doorOpen.transform.DOMoveY(-1f, 0.6f);
                    // The 0.3 s rotation ends before the 0.6 s drop, and its completion triggers
                    // the swap to the closed door.
                    _doorOpen.transform.DORotate(new Vector3(-90, 0,0), 0.3f).onComplete = OnDoorOpenMoveComplete;
                }
                break;
        }
    }

    //关闭打开的烤箱门
    private void OnDoorOpenMoveComplete()
    {
        _doorOpen.SetActive(false);
        _doorClose.SetActive(true);
        _doorClose.transform.DORotate(Vector3.zero, 0.2f);
        _btnOpen.enabled = true;
        Tips_Touch.Instance.ShowClick(_btnOpen.transform.position + Vector3.up);
    }

    /// <summary>
    /// 开始烤箱
    /// </summary>
    private void PlayAnim()
    {
        _goCanvas.SetActive(false);
        //摄像头移动，看清烤箱上指针的变化
        Camera.main.DOOrthoSize(1.3f, 1.5f).onComplete = OnCameraMoveComplete;
        Camera.main.transform.DOMove(new Vector3(-0.43f,0.77f,-10), 1);
    }

    //摄像头镜头变动到扣好烤箱门后镜头拉近增大
    private void OnCameraMoveComplete()
    {
        _isOpen = false;
        _doorClose.SetActive(false);

        //播放托盘上每一个火苗
        for (int i = 0; i < _bones.Length; i++)
        {
            // All flames start together at half speed and play once, so the last one's completion
            // stands for the end of the bake.
            _bones[i].animation.timeScale = 0.5f;
            _bones[i].animation.Play("Bake",1);
        }

        //只需要监听最后一个个火苗动画的完成
        _bones[_bones.Length - 1].AddDBEventListener(EventObject.COMPLETE, OnBoneAnimComplete);
    }

    //骨骼动画完成
    private void OnBoneAnimComplete(string type, EventObject eventObject)
    {
        //摄像头回到最初位置（镜头回拉)
        Camera.main.DOOrthoSize(5.3f, 1f);
        Camera.main.transform.DOMove(new Vector3(0f,0f,-10), 1);

        // The one-second wait lets the camera return first; macarons continue to adding sauce, and
        // any other dish continues to plating with the last-step effect.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, delegate
        {
            if (CurDish == Dish.马卡龙)
            {
                UnityEngine.Debug.Log("完成烤马卡龙");
                MessageCenter.DispatchMessage("ShowGameOverEffect", null);
                MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("加酱料"));
            }
            else
            {
                UnityEngine.Debug.Log("完成烤蛋挞");
                MessageCenter.DispatchMessage("ShowGameOverEffect", new MessageEntity("TheLastStep"));
                MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("摆盘"));
            }
        });
    }

    /// <summary>
    /// 一个物品时，重置
    /// </summary>
    private void BakeDone()
    {
        // Returns the open door to the position recorded in Start with zero rotation, hides the
        // closed door and disables the button again.
        _btnOpen.enabled = false;

        _doorClose.SetActive(false);
        
        _doorOpen.SetActive(true);
        _doorOpen.transform.position = _openDoorOriginPos;
        _doorOpen.transform.eulerAngles = Vector3.zero;
    }
}
