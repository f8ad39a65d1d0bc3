using UnityEngine;

/// <summary>
/// A Common_Item for the pan-pressing step. Releasing the pointer over something hit on mask that
/// is not tagged 禁区 spawns prefIron at the pointer and freezes the item. Each "FinishOne" unfreezes
/// it and counts a round. The fifth round freezes it again and broadcasts "ShowGameOverEffect" and
/// "SHOW_PROGRESS" with "压面皮". FollowMouse is empty, so the item itself never moves.
/// </summary>
public class LaoMianPiCtrl : Common_Item
{
    public GameObject prefIron;
    private bool _isFreeze;
    private int _count;

    private void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
    }

    private void OnFinishOne(MessageEntity msgEntity)
    {
        _isFreeze = false;
        _count++;
        Debug.Log("count====" + _count);
        // Five completed pressings end the step; the freeze set here keeps TouchUp from spawning
        // more.
        if (_count >= 5)
        {
            Debug.Log("完成烙面皮");
            _isFreeze = true;
            MessageCenter.DispatchMessage("ShowGameOverEffect", null);
            MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("压面皮"));
        }
    }

    // Use this for initialization
    void Start () {
        // originPos, state, objTouch and mask come from Common_Item.
        originPos = transform.position;
        state = State.idle;
        Singleton<Tips_Touch>.Instance.ShowFinger(objTouch.transform.position);
    }
    
    public override void FollowMouse()
    {

    }

    public override void TouchUp()
    {
        if (_isFreeze)
        {
            return;
        }
        Singleton<Tips_Touch>.Instance.Close();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 1, mask);
        if (hit && hit.collider.tag != "禁区")
        {
            Debug.Log(hit.collider.gameObject);

            var pos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameObject go = Instantiate(prefIron);
            go.transform.position = pos;

            Debug.Log("盖面皮音效");
            Singleton<AudioManager>.Instance.PlayEffect("撞击");
            // Only one press at a time: the next "FinishOne" clears this flag.
            _isFreeze = true;
        }
        // The state returns to idle whether or not anything was spawned.
        state = State.idle;
    }
}
