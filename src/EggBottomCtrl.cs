/*
 * One of two egg shells that take turns throwing. StartMove resets the shell's pose, plays its
 * Animation, unfreezes it and shows a touch hint parented to it. StopMove resets the pose and
 * freezes it. An unfrozen click freezes the shell, stops the animation and raises it 3 units. It
 * then spawns _preBone 0.5 above after 0.2 s, rotates toward the other side and, after another
 * scheduled 0.2 s, pushes the bone and plays its fly animation. "SHOW_PROGRESS" freezes the shell.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class EggBottomCtrl : MonoBehaviour {
    public bool IsLeft;
    [SerializeField]
    private GameObject _preBone;

    private UnityEngine.Animation _anim;
    private GameObject _goBone;
    private Vector3 _originPos;
    private Vector3 _originRot;
    private bool _isFreeze;

    private void Awake()
    {
        // Pose captured in Awake, before EggFlyMgr's Start calls StartMove or StopMove, which both
        // restore it.
        _originPos = transform.position;
        _originRot = transform.eulerAngles;
        _anim = GetComponent<UnityEngine.Animation>();

        MessageCenter.AddMsgListener("SHOW_PROGRESS", OnShowProgress);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("SHOW_PROGRESS", OnShowProgress);
    }

    private void OnShowProgress(MessageEntity msgEntity)
    {
        _isFreeze = true;
    }

    /// <summary>
    /// Restores position only; rotation and the freeze flag stay as they are.
    /// </summary>
    public void ResetPos()
    {
        transform.position = _originPos;
    }

    public void StartMove()
    {
        Singleton<Tips_Touch>.Instance.ShowFinger(transform.position);
        // Parenting the hint to the shell lets it follow the shell's animation.
        Singleton<Tips_Touch>.Instance.transform.SetParent(transform);
        transform.position = _originPos;
        transform.eulerAngles = _originRot;
        _anim.Play();
        _isFreeze = false;
    }

    public void StopMove()
    {
        transform.position = _originPos;
        transform.eulerAngles = _originRot;
        _isFreeze = true;
    }

    private void OnMouseDown()
    {
        if (_isFreeze)
        {
            return;
        }
        // One throw a turn: the manager's next StartMove frees it again.
        _isFreeze = true;
        Singleton<Tips_Touch>.Instance.Close();
        _anim.Stop();
        transform.DOMoveY(_originPos.y + 3, 0.3f);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.2f, () =>
        {
            _goBone = Instantiate(_preBone);
            _goBone.transform.position = transform.position + new Vector3(0, 0.5f, 0);
        });
        Debug.Log("甩鸡蛋音效");
        Singleton<AudioManager>.Instance.PlayEffect("飞");
        if (IsLeft)
        {
            transform.DORotate(new Vector3(0, 0, -60), 0.2f);
            // This callback reads _goBone, which the spawning callback scheduled with the same 0.2
            // s delay sets.
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.2f, () =>
            {
                // The force is (10, 5) × 40 = (400, 200), up and to the right; the right shell
                // uses the mirror (-400, 200).
                _goBone.GetComponent<Rigidbody2D>().AddForce(new Vector2(10, 5) * 40);
                _goBone.GetComponent<UnityArmatureComponent>().animation.Play("Fly", 1);
            });
        }
        else
        {
            // The right shell's tilt runs over 0.5 s, against 0.2 s for the left.
            transform.DORotate(new Vector3(0, 0, 60), 0.5f);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.2f, () =>
            {
                _goBone.GetComponent<Rigidbody2D>().AddForce(new Vector2(-10, 5) * 40);
                _goBone.GetComponent<UnityArmatureComponent>().animation.Play("Fly2", 1);
            });
        }
    }
}
