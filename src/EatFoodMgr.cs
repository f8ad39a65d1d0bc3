/*
 * Manages the eating scene. Start shows an ad, then spawns the role prefab matching the player's
 * name and the food prefab matching the current dish. On "GiveGold" it destroys the food and
 * spawns two or three shaking coins at the _goldPos markers. Each "GetGold" sent by a collected
 * coin lowers the remaining count. When the last coin is taken, it waits two seconds and
 * broadcasts "PLAY_GAMEOVER_ANIM".
 */
using DG.Tweening;
using UnityEngine;

public class EatFoodMgr : MonoBehaviour {
    [SerializeField]
    private GameObject[] _preFoods;
    [SerializeField]
    private GameObject[] _preRoles;
    [SerializeField]
    private GameObject _preGold;
    [SerializeField]
    private Transform[] _goldPos;

    private GameObject _curDish;
    private GameObject _goGold;
    /// <summary>
    /// Coins still on screen; set in OnGiveGold and counted down by OnGetGold.
    /// </summary>
    private int _goldCount;

    private void Awake()
    {
        MessageCenter.AddMsgListener("GiveGold", OnGiveGold);
        MessageCenter.AddMsgListener("GetGold", OnGetGold);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("GiveGold", OnGiveGold);
        MessageCenter.RemoveMsgListener("GetGold", OnGetGold);
    }

    private void OnGiveGold(MessageEntity msgEntity)
    {
        Destroy(_curDish);
        // The integer Random.Range excludes its upper bound, so this is 2 or 3, and _goldPos needs
        // at least three entries.
        _goldCount = Random.Range(2, 4);
        for (int i = 0; i < _goldCount; i++)
        {
            _goGold = Instantiate(_preGold);
            // The marker's localPosition is used as a world position here.
            _goGold.transform.position = _goldPos[i].localPosition;
            _goGold.transform.DOShakeScale(1.1f, 1, 10, 90, true);
        }
        Debug.Log("金币出现音效");
        Singleton<AudioManager>.Instance.PlayEffect("金币出现");
    }

    private void OnGetGold(MessageEntity msgEntity)
    {
        _goldCount--;
        // Exact equality, so the end animation is scheduled once, when the last of the 2 or 3
        // coins arrives.
        if (_goldCount ==0)
        {
            Debug.Log("拾取了所有金币，播放教育小漫画");
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () => {
                MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM", null);
            });
        }
    }

    // Use this for initialization
    void Start () {
        Debug.Log("吃东西前-----------------------------------------------------加广告");
        Singleton<UI_ShowAd>.Instance.Show();
        // Names map to _preRoles indices 0 to 4; a name not listed spawns no role.
        switch (SingletonNormal<GameData>.Instance.PlayerName)
        {
            case "小狗":
                Instantiate(_preRoles[0]);
                break;
            case "小鹿":
                Instantiate(_preRoles[1]);
                break;
            case "兔子":
                Instantiate(_preRoles[2]);
                break;
            case "猴子":
                Instantiate(_preRoles[3]);
                break;
            case "浣熊":
                Instantiate(_preRoles[4]);
                break;
            default:
                break;
        }
        // _curDish keeps the spawned food so that OnGiveGold can remove it; a dish not listed
        // leaves it unset.
        switch (SingletonNormal<GameData>.Instance.CurDish)
        {
            case Dish.三明治:
                _curDish = Instantiate(_preFoods[0]);
                break;
            case Dish.油条:
                _curDish = Instantiate(_preFoods[1]);
                break;
            case Dish.马卡龙:
                _curDish = Instantiate(_preFoods[2]);
                break;
            case Dish.华夫饼:
                _curDish = Instantiate(_preFoods[3]);
                break;
            case Dish.蛋挞:
                _curDish = Instantiate(_preFoods[4]);
                break;
            default:
                break;
        }
    }
}
