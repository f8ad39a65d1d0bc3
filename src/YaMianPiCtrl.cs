/*
 * Lets the player drag a sheet of dough onto the press and then tap it four times. While dragging,
 * the sprite follows the mouse until its trigger meets the "ItemCol" object; there it is parented,
 * turns invisible and the press plays "DoughFall". Later taps play Click1 to Click4. When Click4
 * completes, the press slides to x = -20, is destroyed and "FinishOne" is dispatched.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

public class YaMianPiCtrl : MonoBehaviour
{
    /// <summary>
    /// 压面皮
    /// </summary>

    private UnityArmatureComponent _bone;    //压面皮骨骼
    public UnityArmatureComponent Bone
    {
        get
        {
            if (_bone == null)
            {
                _bone = GameObject.FindGameObjectWithTag("ItemCol").GetComponent<UnityArmatureComponent>();
                // _bone is already set at this point, so reading Bone just returns it; the
                // listener is attached only on the first lookup.
                Bone.AddDBEventListener(EventObject.COMPLETE, OnBoneAnimComplete);
            }

            return _bone;
        }
    }


    private bool _isMoveComplete;       //是否拖拽完成
    private int _count;                 //点击点和线计数

    void Start()
    {
        Finger_Tips.Instance.ShowFinger(transform.position, new Vector2(-2, -2), 1.5f, true);
    }

    //拉扯骨骼动画完成
    private void OnBoneAnimComplete(string type, EventObject eventObject)
    {
        //最后一个动画点击点完成
        if (eventObject.animationState.name == "Click4")
        {
            //向左移动
            Bone.transform.DOMoveX(-20, 1).onComplete = OnBoneMoveComplete;
        }
    }

    //移动动画完成
    private void OnBoneMoveComplete()
    {
        //销毁骨骼
        Destroy(Bone.gameObject);
        UnityEngine.Debug.Log("完成一次压面皮");
        MessageCenter.DispatchMessage("FinishOne");
    }

    //面皮被按下时
    private void OnMouseDown()
    {
        if (Finger_Tips.Instance != null)
        {
            Finger_Tips.Instance.CloseFinger();
        }

        //已经移动到骨骼上
        if (_isMoveComplete)
        {
            // Taps after the fourth still play the sound but no animation.
            _count++;
            if (_count <= 4)
            {
                //骨骼动画端点压面皮
                Bone.animation.Play("Click" + _count, 1);
            }
            Tips_Touch.Instance.Close();
            //播放音效
            UnityEngine.Debug.Log("点击面皮的音效");
            Singleton<AudioManager>.Instance.PlayEffect("摆放装饰",false);
        }
        else
        {
            UnityEngine.Debug.Log("拖动面皮的音效");
            Singleton<AudioManager>.Instance.PlayEffect("炸弹反弹",false);
        }
    }

    //按下拖拽物体是
    private void OnMouseDrag()
    {
        // Once on the press the dough stays there; presses only tap it.
        if (_isMoveComplete)
            return;
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        //物体跟随鼠标位置移动
        transform.position = new Vector3(mousePos.x, mousePos.y, 0);
        //位于前面显示
        GetComponent<SpriteRenderer>().sortingOrder = 15;
    }

    //碰撞检测
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //与压面皮处检测碰撞
        if (collision.tag == "ItemCol")
        {
            // Because the dough is parented to the press, it is destroyed along with it in
            // OnBoneMoveComplete.
            transform.SetParent(collision.transform);
            transform.localPosition = Vector3.zero;
            // Alpha 0 hides the sprite without disabling its collider, so it still receives the
            // mouse presses used for tapping.
            transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            Bone.animation.Play("DoughFall", 1);
            _isMoveComplete = true;
            Tips_Touch.Instance.ShowFinger(transform.position, 0);
        }
    }
}
