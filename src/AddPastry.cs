/*
 * Runs the macaron color-matching round. Bottoms appear in a random order, the player taps a sauce
 * bottle, and the top for the chosen color is spawned and compared with the current bottom.
 * RandomTheNum fixes the order once, and CreateBottom spawns and hints the bottom at _index.
 * Update turns a tap on a Bottle-tagged collider into a CheckMacaronColor call and freezes input
 * until that attempt is resolved. A match moves on to the next bottom or ends the stage; a miss
 * plays the fail animation and removes only the new top. MacaronTop reads IsRightColor to decide
 * how its top behaves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DragonBones;
using DG.Tweening;

/// <summary>
/// 选色加颜色的酱料
/// </summary>
public class AddPastry : MonoBehaviour
{
    public LayerMask Mask;
    /// <summary>
    /// 底部
    /// </summary>
    [SerializeField]
    private GameObject[] _preBottoms;
    /// <summary>
    /// 顶部
    /// </summary>
    [SerializeField]
    private GameObject[] _preTops;
    [SerializeField]
    private GameObject[] _bottles;
    /// <summary>
    /// 失败后的动画
    /// </summary>
    [SerializeField]
    private UnityArmatureComponent _failAnim;

    /// <summary>
    /// 底部随机数
    /// </summary>
    private List<int> _randomNumList = new List<int>();

    //当前的底部和顶部
    private GameObject _curBottom;
    private GameObject _curTop;


    //当前底部索引
    private int _index;

    //是否可以点击
    private bool _isFreeze;

    /// <summary>
    /// 是否是正确的颜色
    /// </summary>
    [HideInInspector]
    public bool IsRightColor;

    private void Start()
    {
        RandomTheNum();

        CreateBottom();

        // COMPLETE fires after the fail animation's last repeat, and the handler hides the
        // animation again.
        _failAnim.AddDBEventListener(EventObject.COMPLETE, OnFailAnimFinish);
    }

    void Update()
    {
        if (_isFreeze)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if(EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            {
                Debug.Log("点击到UI返回");
                return;
            }

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Only colliders on the Mask layers and within a distance of 1 count as hits.
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 1, Mask);
            if (hit && hit.collider.tag == "Bottle")
            {
                Debug.Log("点中"+hit.collider.gameObject.name);
                CheckMacaronColor(hit.collider.gameObject.GetComponent<MacaronArg>().MacaronColor);

                // Input stays frozen until a delayed callback in CheckMacaronColor releases it, so
                // a second tap cannot start another attempt in the meantime.
                _isFreeze = true;

                Singleton<Tips_Touch>.Instance.CloseAllClickTips();
            }
        }
    }

    //创建底部
    private void CreateBottom()
    {
        // The hint marks the bottle with the same index as the bottom being spawned and is closed
        // after 3 seconds.
        Singleton<Tips_Touch>.Instance.ShowClicksOnPos(_bottles[_randomNumList[_index]].transform.position,new Vector2(0,2), Color.cyan,_bottles[_randomNumList[_index]].name);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(3, () => { 
       
            Singleton<Tips_Touch>.Instance.CloseAllClickTips();
        });
        _curBottom = Instantiate(_preBottoms[_randomNumList[_index]]);

        _curBottom.transform.DOPunchScale(new Vector3(0.2f,0.2f,0.2f),1.5f,2,0.5f);
    }

    private void CreateTop(MacaronColor color)
    {
        // Every prefab whose MacaronColor equals the chosen color is instantiated, and if several
        // match, _curTop keeps the last one.
        for (int i = 0; i < _preTops.Length;i++)
        {
            if (_preTops[i].GetComponent<MacaronArg>().MacaronColor == color)
            {
                _curTop = Instantiate(_preTops[i]);
            }
        }
    }

    //先随机出马卡龙
    private void RandomTheNum()
    {
        do
        {
            // Draws are repeated and duplicates are discarded until every index from 0 to Length-1
            // is in the list.
            int randomIndex = UnityEngine.Random.Range(0, _preBottoms.Length);

            if (!_randomNumList.Contains(randomIndex))
            {
                _randomNumList.Add(randomIndex);
            }

        } while (_randomNumList.Count < _preBottoms.Length);

    }

    //检查马卡龙颜色
    private void CheckMacaronColor(MacaronColor color)
    {
        // The top is spawned before IsRightColor is set, but MacaronTop waits 0.3 seconds plus an
        // animation before reading the flag, so it sees the value for this attempt.
        CreateTop(color);
        //如果选对颜色
        if (color == _curBottom.GetComponent<MacaronArg>().MacaronColor)
        {
            Debug.Log("选对了");
            IsRightColor = true;

            _index++;

            Destroy(_curBottom,2);//防止动画播放未完成，直接删除名字报空
            Destroy(_curTop,2);//同上

            // After 3 seconds, either the next bottom spawns and input is released, or after the
            // last bottom input stays frozen and the final effect and the next stage are
            // announced.
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(3, () => {

                MessageCenter.DispatchMessage("NextMacaron");

                //如果后面还有颜色
                if (_index < _preBottoms.Length)
                {
                    CreateBottom();

                    _isFreeze = false;
                }
                else
                {
                    Debug.Log("已加完全部酱料");
                    MessageCenter.DispatchMessage("ShowGameOverEffect", new MessageEntity("TheLastStep"));
                    MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("吃东西"));
                    _isFreeze = true;
                }
            });
        }
        else
        {
            IsRightColor = false;

            // On a miss the bottom stays. The fail animation starts at 2 seconds and plays twice,
            // and at 4 seconds only the wrong top is destroyed and input is released.
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, () =>
            {

                Destroy(_curTop);//只有销毁刚生成的顶部
                _isFreeze = false;
            });

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () => { 

                _failAnim.gameObject.SetActive(true);

                _failAnim.animation.Play("Step", 2);
            });
        }
    }

    //失败动画播放完成
    private void OnFailAnimFinish(string type, EventObject eventObject)
    {
        _failAnim.gameObject.SetActive(false);
    }
}
