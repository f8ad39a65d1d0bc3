/*
 * Runs the flour-shaking step. The player taps a left and a right handle, and each tap tilts the
 * sieve 5 degrees toward that side, plays the flour particles, raises the flour sprite and adds
 * one to the progress bar. UpdateIdle maps a tap to a direction and calls TouchDown, and
 * UpdateTouch returns to idle on release. Once one side reaches its tilt limit, that side's
 * collider is disabled and the other side is hinted, which makes the player alternate. Update
 * announces completion once the count reaches NormalProgress.MaxProgress.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 抖面粉
/// </summary>
public class DouMianFen : Common_Item 
{
    public GameObject ObjLeft;
    public GameObject ObjRight;

    [SerializeField]
    private GameObject _goMianFen;

    private ParticleSystem _ps;
    //抖动方向
    private int _dir;
    //当前抖动的计数
    private float _curCount;

    private float _angleZ;

    //向上位移长度
    private float _upLength;

    //是否完成
    private bool _isOver;

    //原始高度y坐标
    private float _originY;

    private void Start()
    {
        _ps = GetComponentInChildren<ParticleSystem>();

        state = State.idle;

        if(ObjLeft != null && ObjRight !=null)
        {
            Singleton<Tips_Touch>.Instance.ShowClicksOnPos(new Vector2[] { ObjLeft.transform.position, ObjRight.transform.position },Color.red);
        }

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () => { 

            Singleton<Tips_Touch>.Instance.CloseAllClickTips();
        });

        // Spread so the flour rises 1.4 units in total over a full progress bar; with MaxProgress
        // 20, each tap lifts it 0.07.
        _upLength = 1.4f / NormalProgress.Instance.MaxProgress;
        // Starting local height, which Fail uses to put the flour back.
        _originY = _goMianFen.transform.localPosition.y;
    }

    protected override void UpdateIdle()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            {
                Debug.Log("点击到UI返回");
                return;
            }

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Only colliders on the mask layers count, and a hit on anything other than the two
            // handles does nothing.
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 1, mask);
            if (hit)
            {
                if (hit.collider.gameObject == ObjLeft)
                {
                    _dir = 1;
                    TouchDown();
                }
                else if (hit.collider.gameObject == ObjRight)
                {
                    _dir = -1;
                    TouchDown();
                }
            }
        }
    }

    public override void Update()
    {
        base.Update();

        // _isOver makes the completion messages go out once, and TouchDown ignores any taps after
        // that.
        if (!_isOver && _curCount >= NormalProgress.Instance.MaxProgress)
        {
            Debug.Log("完成抖面粉");

            MessageCenter.DispatchMessage("ShowGameOverEffect");
            MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("加颜色"));
            _isOver = true;
        }
    }

    public override void TouchDown()
    {
        if (_isOver)
        {
            return;
        }

        // After three same-side taps the local z angle is 15 or 345 degrees, so _angleZ reads -345
        // or -15 to the nearest degree; that side is then disabled and the other side hinted.
        if (Mathf.RoundToInt(_angleZ) == -345)
        {
            TipsAnotherSide(true);
        }
        else if (Mathf.RoundToInt(_angleZ) == -15)
        {
            TipsAnotherSide(false);
        }
        else
        {
            // The tilt check uses the angle stored by the previous tap, so a disable or a reset
            // takes effect on the tap after the one that reached that angle.
            ResetCol();
        }

        state = State.touch;

        // A left tap has _dir 1 and adds 5 degrees of z rotation, and a right tap subtracts 5.
        transform.Rotate(Vector3.forward * _dir * 5f);

        transform.DOPunchPosition(new Vector3(0.5f, 0.3f), 0.2f);

        _ps.Play();

        _curCount++;
        NormalProgress.Instance.SetProgress(_curCount);
        _goMianFen.transform.Translate(Vector3.up*_upLength);

        _angleZ = transform.localEulerAngles.z-360;

        Debug.Log("anglez===="+_angleZ);

        Debug.Log("点击沙漏音效");
        Singleton<AudioManager>.Instance.PlayEffect("剥",false);
        Singleton<AudioManager>.Instance.PlayEffect("加粉末", false);
    }

    //提示另一边
    private void TipsAnotherSide(bool isLeft)
    {
        Singleton<Tips_Touch>.Instance.CloseAllClickTips();

        if (isLeft)
        {
            ObjLeft.GetComponent<BoxCollider2D>().enabled = false;
            Singleton<Tips_Touch>.Instance.ShowClicksOnPos(ObjRight.transform.position, Vector2.up,Color.red, ObjRight.name);
        }
        else
        {
            ObjRight.GetComponent<BoxCollider2D>().enabled = false;
            Singleton<Tips_Touch>.Instance.ShowClicksOnPos(ObjLeft.transform.position, Vector2.up,Color.red, ObjLeft.name);
        }
    }

    //复位碰撞体
    private void ResetCol()
    {
        Singleton<Tips_Touch>.Instance.CloseAllClickTips();
        ObjLeft.GetComponent<BoxCollider2D>().enabled = true;
        ObjRight.GetComponent<BoxCollider2D>().enabled = true;
    }

    public override void UpdateTouch()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // Going back to idle on release makes each press count as exactly one tap.
            Idle();
        }
    }

    //失败
    private void Fail()
    {
        transform.localEulerAngles = Vector3.zero;//如果一次就成功,会导致_angleZ无法变化，所以这里设为0很重要
        _angleZ = 0;
        _curCount = 0;

        NormalProgress.Instance.ResetProgress();

        _goMianFen.transform.localPosition = new Vector3(0, _originY, 0);
    }
}
