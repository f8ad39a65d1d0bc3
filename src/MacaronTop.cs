/*
 * Animates one spawned macaron top. After 0.3 seconds it finds the object tagged MacaronBottom,
 * slides the cream armature to 0.4 above it and plays the cream animation once at half speed. When
 * that animation completes, it drops the top to 1 above the bottom. The outcome depends on
 * AddPastry.IsRightColor: a match makes the top, the cream and the bottom pulse together, and a
 * miss turns on gravity and flings the top away.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

/// <summary>
/// 马卡龙顶部
/// </summary>
public class MacaronTop : MonoBehaviour
{
    [SerializeField]
    private UnityArmatureComponent _bone;
    [SerializeField]
    private GameObject _macaronTop;

    private UnityEngine.Transform _macaronBottom;
    private AddPastry _addPastry;

    //生成顶部
    void Start()
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.3f, () =>
        {
            CreateMacaronTop();
        });

        // Requires a scene object named Scripts that carries AddPastry.
        _addPastry = GameObject.Find("Scripts").GetComponent<AddPastry>();
    }

    //生成马卡龙顶部
    private void CreateMacaronTop()
    {
        _macaronBottom = GameObject.FindGameObjectWithTag("MacaronBottom").transform;

        // The local y target is computed from the bottom's world y position.
        _bone.transform.DOLocalMoveY(_macaronBottom.position.y + 0.4f, 0.3f);

        _bone.animation.timeScale = 0.5f;

        _bone.animation.Play("CreamOnBread1", 1);

        //移动到合适位置 然后再播放动画
        _bone.AddDBEventListener(EventObject.COMPLETE, OnBoneAnimComplete);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.3f, () =>
        {
            Debug.Log("酱料落到马卡龙底部音效");
            Singleton<AudioManager>.Instance.PlayEffect("摆1",false);
        });
    }


    //骨骼动画播放完毕
    private void OnBoneAnimComplete(string type, EventObject eventObject)
    {
        _macaronTop.transform.DOLocalMoveY(_macaronBottom.position.y + 1, 0.3f).onComplete = delegate
        {
            OnTopMoveComplete();
        };
    }

    //顶部移动完成
    private void OnTopMoveComplete()
    {
        Debug.Log("马卡龙顶部落到底部音效");
        Singleton<AudioManager>.Instance.PlayEffect("摆放装饰", false);

        if (_addPastry.IsRightColor)
        {
            _macaronTop.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f),0.5f,5);
            _bone.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 5);
            _macaronBottom.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 5);
        }
        else
        {
            Rigidbody2D rb2d = _macaronTop.GetComponent<Rigidbody2D>();

            rb2d.gravityScale = 1;
            // A force of (1500, 1500) pushes the falling top up and to the right.
            rb2d.AddForce(new Vector2(10, 10) * 150f);
            rb2d.angularVelocity = Random.Range(-200, -300);
        }

    }

}
