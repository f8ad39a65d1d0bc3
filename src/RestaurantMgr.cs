/*
 * Sets up the restaurant scene. Start spawns the role prefab matching GameData.PlayerName, which
 * the entrance character stored. It wires the order button to open the menu and hide the order
 * canvas, and replaces any GameProgress and GameEffect objects with fresh instances. The order
 * canvas appears when a StartOrder message arrives, which RestaurantRoleCtrl sends once a role
 * finishes walking in.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestaurantMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _preRoles;
    [SerializeField]
    private GameObject _orderCanvas;
    [SerializeField]
    private GameObject _menu;
    [SerializeField]
    private GameObject _preGameProgress;
    [SerializeField]
    private GameObject _preGameEffect;

    private Button _btnOrder;

    private GameObject[] _gpArr;
    private GameObject[] _geArr;

    void Awake()
    {
        MessageCenter.AddMsgListener("StartOrder", OnStartOrder);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("StartOrder", OnStartOrder);
    }

    void Start()
    {
        CreateRole();

        // includeInactive is true, so the button is found even while the order canvas is hidden.
        _btnOrder = _orderCanvas.GetComponentInChildren<Button>(true);
        _btnOrder.onClick.AddListener(() => 
        {
            Debug.Log("点击角色上方菜单音效");
            Singleton<AudioManager>.Instance.PlayEffect("按钮");

            _menu.SetActive(true);
            _orderCanvas.SetActive(false);
        });

        ResetGameProgress();
        ResetGameEffect();
    }

    void ResetGameProgress()
    {
        // The search runs before Instantiate, so only earlier copies are destroyed and the fresh
        // instance is not in the array.
        _gpArr = GameObject.FindGameObjectsWithTag("GameProgress");

        for (int i = 0; i < _gpArr.Length; i++)
        {
            Destroy(_gpArr[i]);
        }

        Instantiate(_preGameProgress);

    }
    void ResetGameEffect()
    {
        _geArr = GameObject.FindGameObjectsWithTag("GameEffect");
        for (int i = 0; i < _geArr.Length; i++)
        {
            Destroy(_geArr[i]);
        }

        Instantiate(_preGameEffect);

    }

    void OnStartOrder(MessageEntity msgEntity)
    {
        _orderCanvas.SetActive(true);
    }
 
    void CreateRole()
    {
        // Each name maps to a fixed _preRoles index. An unknown name creates no role.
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
    }
}
