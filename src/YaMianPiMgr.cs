using UnityEngine;

/// <summary>
/// Runs the pressing rounds. Start spawns a _preBottom and a _preMianPi as this object's child.
/// Each "FinishOne" while fewer than four rounds are counted destroys the current _preMianPi,
/// counts up and spawns a new pair. Once four are counted, the next "FinishOne" broadcasts
/// "ShowGameOverEffect" and "SHOW_PROGRESS" with "倒面酱".
/// </summary>
public class YaMianPiMgr : MonoBehaviour {
    [SerializeField]
    private GameObject _preMianPi;
    [SerializeField]
    private GameObject _preBottom;

    private GameObject _curMianPi;

    private int _count;

    private void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
    }

    private void Start()
    {
        Instantiate(_preBottom);
        _curMianPi = Instantiate(_preMianPi, transform);
    }

    private void OnFinishOne(MessageEntity msgEntity)
    {
        // Counts 0 to 3 each respawn, and the fifth message, with the count at 4, ends the step,
        // so five rounds run in all.
        if (_count >= 4)
        {
            Debug.Log("完成压面皮");
            MessageCenter.DispatchMessage("ShowGameOverEffect", null);
            MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("倒面酱"));
        }
        else
        {
            Destroy(_curMianPi);
            _count++;
            Instantiate(_preBottom);
            _curMianPi = Instantiate(_preMianPi, transform);
        }
    }
}
