using UnityEngine;

/// <summary>
/// Alternates turns between the left and right shells. The left shell starts. Each "FinishOne"
/// raises a count: after an odd count the right shell moves, after an even count the left. The
/// sixth message ends the step, broadcasting "ShowGameOverEffect" and "SHOW_PROGRESS" with "抠面皮",
/// which also freezes both shells.
/// </summary>
public class EggFlyMgr : MonoBehaviour {
    [SerializeField]
    private GameObject _goLeft;
    [SerializeField]
    private GameObject _goRight;

    private EggBottomCtrl _leftCtrl;
    private EggBottomCtrl _rightCtrl;

    private int _count;

    private void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
    }

    // Use this for initialization
    void Start () {
        _leftCtrl = _goLeft.GetComponent<EggBottomCtrl>();
        _rightCtrl = _goRight.GetComponent<EggBottomCtrl>();
        _leftCtrl.StartMove();
        _rightCtrl.StopMove();
    }

    private void OnFinishOne(MessageEntity msgEntity)
    {
        _count++;
        // Counts 1 to 5 alternate right, left, right, left, right; count 6 ends the step and skips
        // the turn change.
        if (_count > 5)
        {
            Debug.Log("完成蛋挞过滤鸡蛋");
            MessageCenter.DispatchMessage("ShowGameOverEffect", null);
            MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("抠面皮"));
            return;
        }
        if (_count % 2 == 0)
        {
            _leftCtrl.StartMove();
            _rightCtrl.StopMove();
        }
        else
        {
            _leftCtrl.StopMove();
            _rightCtrl.StartMove();
        }
    }
}
