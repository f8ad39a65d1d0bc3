/*
 * A draggable plating item. Pressing it shows a finger hint that points just below its Target.
 * Dragging moves it under the cursor and reveals the Target's sprite as a drop guide. Releasing it
 * tweens it back to its start, with its collider off until the tween ends. If the item touches the
 * Target while free, it plays a sound chosen by the current dish and hides the guide. It then
 * becomes a child of the Target, slides to the Target's centre, locks itself and broadcasts
 * "FinishBaiPan" for the plating manager to count.
 */
using UnityEngine;
using DG.Tweening;

public class BaiPanCtrl : MonoBehaviour
{
    public GameObject Target;
    public bool IsHideTips;
    /// <summary>
    /// Local start position taken in Start; both the return tween and the hint-closing distance
    /// check use it.
    /// </summary>
    private Vector3 _originPos;
    /// <summary>
    /// Cleared for good once the item snaps onto its Target, so later drags and releases do
    /// nothing.
    /// </summary>
    private bool _isCanMove;

    // Use this for initialization
    void Start()
    {
        _originPos = transform.localPosition;
        _isCanMove = true;
    }

    private void OnMouseDown()
    {
        if (IsHideTips)
        {
            return;
        }
        Singleton<Finger_Tips>.Instance.ShowFinger(transform.position, Target.transform.position + new Vector3(0, -0.5f, 0), 1.5f, true);
    }

    private void OnMouseDrag()
    {
        if (_isCanMove)
        {
            Target.GetComponent<SpriteRenderer>().enabled = true;
            var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The new Vector3 takes only x and y, which drops the camera depth from
            // ScreenToWorldPoint and keeps the item at world z 0.
            transform.position = new Vector3(pos.x, pos.y);
            // The hint closes once the item has moved more than one unit from its start; both
            // positions are local, as _originPos is.
            if (IsHideTips == false && Vector3.Distance(transform.localPosition, _originPos) > 1)
            {
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
        }
    }

    private void OnMouseUp()
    {
        if (_isCanMove)
        {
            Target.GetComponent<SpriteRenderer>().enabled = false;
            transform.DOLocalMove(_originPos, 0.3f).onComplete = OnMoveOriginPosComplete;
            // With the collider off, the item cannot be grabbed again or hit the Target while it
            // flies back; OnMoveOriginPosComplete turns it on again when the tween ends.
            transform.GetComponent<PolygonCollider2D>().enabled = false;
            if (IsHideTips == false)
            {
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
        }
    }

    private void OnMoveOriginPosComplete()
    {
        transform.GetComponent<PolygonCollider2D>().enabled = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == Target)
        {
            Debug.Log("摆盘的音效");
            // The two dishes named here get the decoration sound; every other dish gets the
            // dish-placing sound.
            if (SingletonNormal<GameData>.Instance.CurDish == Dish.三明治 || SingletonNormal<GameData>.Instance.CurDish == Dish.油条)
            {
                Singleton<AudioManager>.Instance.PlayEffect("摆放装饰");
            }
            else
            {
                Singleton<AudioManager>.Instance.PlayEffect("摆放菜品");
            }
            Target.GetComponent<SpriteRenderer>().enabled = false;
            transform.SetParent(Target.transform);
            // Parenting first makes Vector3.zero the Target's own origin, so the tween centres the
            // item on it.
            transform.DOLocalMove(Vector3.zero, 0.3f);
            _isCanMove = false;
            MessageCenter.DispatchMessage("FinishBaiPan", null);
        }
    }
}
