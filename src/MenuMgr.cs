/*
 * Dish menu made of category tabs and dish buttons. A tab click shows the panel named like the
 * tab, then enlarges and slides that tab, and other tab clicks are blocked until the slide ends. A
 * dish click locks the whole menu and broadcasts CloseMenu. After 0.9 s it stores the dish in
 * GameData and sends SHOW_PROGRESS with the scene to load. At 1 s the menu hides itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuMgr : MonoBehaviour
{
    [SerializeField]
    private Button[] _btnOptions;
    [SerializeField]
    private GameObject[] _goDishes;
    [SerializeField]
    private Button[] _btnDishes;

    /// <summary>
    /// Set once a dish is chosen and never cleared here.
    /// </summary>
    private bool _isFreeze;
    private bool _isOptionFreeze;//菜单选项动画过程中会冻结按钮操作

    void Start()
    {
        for (int i = 0; i < _btnOptions.Length; i++)
        {
            EventTriggerListener.Get(_btnOptions[i].gameObject).onClick = OnBtnOptionsClick;
        }
        for (int i = 0; i < _btnDishes.Length; i++)
        {
            EventTriggerListener.Get(_btnDishes[i].gameObject).onClick = OnBtnDishesClick;
        }

        //判断 第一次玩游戏 没第一次玩!
        if (PlayerPrefs.HasKey("FirstTimeRun"))
        {
            // The key exists only after the first run. On the first run the fifth tab opens
            // instead (so at least five tabs are needed), and a finger hint shows for 5 s.
            OnBtnOptionsClick(_btnOptions[0].gameObject);
        }
        else 
        {
            //先播放提示动画
            OnBtnOptionsClick(_btnOptions[4].gameObject);
            Singleton<Tips_Touch>.Instance.ShowFinger(new Vector2(-5.8f, -1.2f), 0f);
            //记录第一次打开游戏数据
            PlayerPrefs.SetInt("FirstTimeRun", 1);

            //5秒后关闭提示动画
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(5,()=> 
            {
                Singleton<Tips_Touch>.Instance.Close();
            });
        }
    }

    void OnBtnOptionsClick(GameObject go)
    {
        //只有走前一个会影响
        if (_isFreeze )
            return;
        if (_isOptionFreeze)
            return;
        Singleton<Tips_Touch>.Instance.Close();

        Debug.Log("菜单选项按钮音效");
        Singleton<AudioManager>.Instance.PlayEffect("菜单");

        // Loops over _goDishes but indexes _btnOptions with the same i, so tabs and panels pair by
        // index. A tab whose name matches no panel resets every tab, hides every panel and sets no
        // lock.
        for (int i = 0; i < _goDishes.Length; i++)
        {
            _btnOptions[i].transform.localScale = Vector3.one;
            // Duration 0 snaps every tab back to x = -684 at once. The chosen tab then slides to
            // -730.
            _btnOptions[i].GetComponent<RectTransform>().DOAnchorPosX(-684, 0);
            _goDishes[i].SetActive(false);
            if (go.name == _goDishes[i].name)
            {
                _goDishes[i].SetActive(true);
                go.transform.DOScale(new Vector3(1.2f,1.2f,1.2f), 0.3f);

                go.GetComponent<RectTransform>().DOAnchorPosX(-730, 0.3f).onComplete= OnMoveComplete;
                // Released by OnMoveComplete when the 0.3 s slide ends.
                _isOptionFreeze = true;
            }
                
        }
    }

    void OnMoveComplete()
    {
        _isOptionFreeze = false;
    }

    void OnBtnDishesClick(GameObject go)
    {
        if (_isFreeze)
            return;
        Debug.Log("菜单菜式按钮音效");
        Singleton<AudioManager>.Instance.PlayEffect("点击过场景音效");
        // Once a dish is chosen, tabs and dishes stay locked for the rest of this menu's lifetime.
        _isFreeze = true;
        // 关闭手提示
        Singleton<Tips_Touch>.Instance.Close();

        MessageCenter.DispatchMessage("CloseMenu");

        // go.name must be one of the five dish names. Any other name schedules nothing, yet the
        // menu stays frozen.
        switch (go.name)
        {
            case "三明治":
                {
                    SelectDish(Dish.三明治, "煎东西");
                }
                break;
            case "油条":
                {
                    SelectDish(Dish.油条, "油条过滤鸡蛋");
                }
                break;
            case "马卡龙":
                {
                    SelectDish(Dish.马卡龙, "抖面粉");
                }
                break;
            case "华夫饼":
                {
                    SelectDish(Dish.华夫饼, "华夫饼过滤鸡蛋");
                }
                break;
            case "蛋挞":
                {
                    SelectDish(Dish.蛋挞, "蛋挞过滤鸡蛋");
                }
                break;
            default:
                break;
        }
    }

    void SelectDish(Dish dish,string sceneName)
    {
        // The dish is stored and SHOW_PROGRESS sent at 0.9 s, before the menu hides at 1 s.
        // CurDish must be set before the dispatch, because ProgressCanvasMgr reads it to pick the
        // step pictures.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, () =>
        {
            gameObject.SetActive(false);

        });
        // 动画执行一定时间后，通知关闭界面
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.9f, () =>
        {
            //发消息给角色选择制作不同的菜
            SingletonNormal<GameData>.Instance.CurDish = dish;
            // The key is the scene to load, and the 0 is the delay ProgressCanvasMgr waits before
            // showing the steps.
            MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity(sceneName,0f));
        });
    }
}
