/*
 * Runs the plating stage. Start spawns the plating prefab for the current dish. Each
 * "FinishBaiPan" sent by a placed item raises a counter. When the counter reaches the dish's
 * target, it waits two seconds, broadcasts "ShowGameOverEffect" and loads the scene named 吃东西. The
 * listener is added in Awake and removed in OnDestroy, so messages reach it only while this object
 * exists.
 */
using UnityEngine;

public class BaiPanMgr : MonoBehaviour {
    /// <summary>
    /// Indices 0 to 3 are read in Start's switch order for the four dishes that have a plating
    /// prefab; 马卡龙 uses no entry.
    /// </summary>
    public GameObject[] _preBaiPanDishes;

    /// <summary>
    /// Number of items placed so far; it is never reset, so each plating run needs a fresh
    /// instance.
    /// </summary>
    private int _count;

    private void Awake()
    {
        MessageCenter.AddMsgListener("FinishBaiPan", OnFinishBaiPan);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishBaiPan", OnFinishBaiPan);
    }

    // Use this for initialization
    void Start () {
        switch (SingletonNormal<GameData>.Instance.CurDish)
        {
            case Dish.三明治:
                Instantiate(_preBaiPanDishes[0]);
                break;
            case Dish.油条:
                Instantiate(_preBaiPanDishes[1]);
                break;
            // 马卡龙 spawns nothing here, and its case in OnFinishBaiPan never finishes either.
            case Dish.马卡龙:
                break;
            case Dish.华夫饼:
                Instantiate(_preBaiPanDishes[2]);
                break;
            case Dish.蛋挞:
                Instantiate(_preBaiPanDishes[3]);
                break;
            default:
                break;
        }
	}

    private void OnFinishBaiPan(MessageEntity msgEntity)
    {
        _count++;
        switch (SingletonNormal<GameData>.Instance.CurDish)
        {
            case Dish.三明治:
                // For 三明治 the first three messages only count; the fourth makes _count 4 and
                // starts the scene change. 油条 needs two, and 华夫饼 and 蛋挞 need four.
                if (_count>=4)
                {
                    Debug.Log("完成三明治摆盘");
                    LoadToStartGameScene();
                }
                break;
            case Dish.油条:
                if (_count >= 2)
                {
                    Debug.Log("完成油条摆盘");
                    LoadToStartGameScene();
                }
                break;
            case Dish.马卡龙:
                break;
            case Dish.华夫饼:
                if (_count >= 4)
                {
                    Debug.Log("完成华夫饼摆盘");
                    LoadToStartGameScene();
                }
                break;
            case Dish.蛋挞:
                if (_count >= 4)
                {
                    Debug.Log("完成蛋挞摆盘");
                    LoadToStartGameScene();
                }
                break;
            default:
                break;
        }
    }

    private void LoadToStartGameScene()
    {
        // The two-second wait lets the last item's snap tween and sound play out before the effect
        // and the scene load.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () => {
            MessageCenter.DispatchMessage("ShowGameOverEffect", null);
            SingletonNormal<SceneMgr>.Instance.LoadNextScene("吃东西");
        });
    }
}
