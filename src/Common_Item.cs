/*
 * Base behaviour for an item that is pressed and dragged, run as a small state machine from
 * Update. In idle it waits for a mouse press over objTouch. In touch the item follows the mouse in
 * world space. In wait it ignores input until Idle is called. On release the item goes to wait if
 * released over objHit; otherwise it snaps back to originPos and returns to idle. Subclasses
 * override the virtual steps to react, and every hit test is a 2D raycast limited to mask.
 */
using UnityEngine;

// 可点击、拖拽的工具基类
public class Common_Item : MonoBehaviour
{
    public enum State
    {
        idle,   //等待点击
        touch,  //按住中
        wait,   //等待(不响应)
    }

    public State state;
    public GameObject objTouch;   //点击的物体
    public GameObject objHit;     //放下的目标
    public Vector3 originPos;     //原来的位置
    /// <summary>
    /// -1 sets every bit, so by default the raycasts see all layers.
    /// </summary>
    public LayerMask mask = -1;

    public virtual void Update()
    {
        if (state == State.idle)
            UpdateIdle();
        else if (state == State.touch)
            UpdateTouch();
    }

    protected virtual void UpdateIdle()
    {
        if (Input.GetMouseButtonDown(0) && IsUnderMouse(objTouch))
            TouchDown();
    }

    public virtual void TouchDown()
    {
        state = State.touch;
    }

    public virtual void UpdateTouch()
    {
        FollowMouse();
        if (Input.GetMouseButtonUp(0))
        {
            if (IsUnderMouse(objHit))
                TouchUpOnHit();
            else
                TouchUp();
        }
    }

    public virtual void FollowMouse()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Input.mousePosition has z 0, so the converted point lies on the camera's plane; keeping
        // the item's own z stops it from being moved there.
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
    }

    public virtual void TouchUp()
    {
        transform.position = originPos;
        state = State.idle;
    }

    public virtual void TouchUpOnHit()
    {
        state = State.wait;
    }

    public void Idle()
    {
        state = State.idle;
    }

    // go 的碰撞体是否在鼠标下(mask 内)
    protected bool IsUnderMouse(GameObject go)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(ray.origin, ray.direction, float.PositiveInfinity, mask))
        {
            // Every hit along the ray is checked, so another collider in front of go does not hide
            // it.
            if (hit.collider.gameObject == go)
                return true;
        }
        return false;
    }
}
