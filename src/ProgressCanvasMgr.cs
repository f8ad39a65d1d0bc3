/*
 * Step-picture overlay that survives scene loads. Each SHOW_PROGRESS increments a counter, and the
 * first one shows an ad. After the message's delay (3 s by default), it shows the overlay and the
 * item for GameData.CurDish. It also stores the scene name and starts a 3 s timer that loads the
 * scene. Skip loads at once and cancels the timer. LoadNextScene always hides the overlay but
 * loads only when a name was given.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProgressCanvasMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject _goAll;
    [SerializeField]
    private Button _btnSkip;
    [SerializeField]
    private GameObject[] _items;
    private string _sceneName;

    private int _count;

    void Awake()
    {
        // Keeps the listener alive across the scene loads this object starts. DontDestroyOnLoad
        // applies only to root objects.
        DontDestroyOnLoad(this.gameObject);
        MessageCenter.AddMsgListener("SHOW_PROGRESS", OnShowProgress);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("SHOW_PROGRESS", OnShowProgress);
    }

    void OnEnable()
    {
        // Added on enable and removed on disable, so the handler is never registered twice.
        _btnSkip.onClick.AddListener(OnBtnSkipClick);
    }

    void OnDisable()
    {
        _btnSkip.onClick.RemoveListener(OnBtnSkipClick);
    }

    void OnBtnSkipClick()
    {
        LoadNextScene();
        // Stops the pending WaitToLoad, so the scene is not loaded a second time.
        StopAllCoroutines();
    }

    void OnShowProgress(MessageEntity msgEntity)
    {
        _count++;
        // The ad shows only on the first message while this object lives, which spans scene
        // changes.
        if (_count == 1)
        {
            //加广告
            Debug.Log("步骤图第一步--------------------------------------------------------加广告");
            Singleton<UI_ShowAd>.Instance.Show(false);
        }

        float delayTime = 3f;


        if (msgEntity != null && msgEntity.Value != null)
        {
            // The first value must be a boxed float; MenuMgr sends 0f, so the steps appear with no
            // wait. A boxed int would throw InvalidCastException.
            delayTime = (float)msgEntity.Value[0];
        }

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(delayTime, () =>
        {
            _goAll.SetActive(true);
            //显示步骤
            switch (SingletonNormal<GameData>.Instance.CurDish)
            {
                // _items follows this dish order from 0 to 4. A dish outside these cases shows no
                // item.
                case Dish.三明治:
                    _items[0].SetActive(true);
                    break;
                case Dish.油条:
                    _items[1].SetActive(true);
                    break;
                case Dish.马卡龙:
                    _items[2].SetActive(true);
                    break;
                case Dish.华夫饼:
                    _items[3].SetActive(true);
                    break;
                case Dish.蛋挞:
                    _items[4].SetActive(true);
                    break;
                default:
                    break;
            }

            // A missing or empty key clears the name, so an earlier scene name is not reused and
            // LoadNextScene only hides the overlay.
            if (msgEntity != null && !string.IsNullOrEmpty(msgEntity.Key))
            {
               _sceneName = msgEntity.Key;
            }
            else
            {
                _sceneName = null ;
            }
            Debug.Log("sceneName===="+ _sceneName);
            StartCoroutine(WaitToLoad());
        });
    }

    IEnumerator WaitToLoad()
    {
        yield return new WaitForSeconds(3f);
        //如果没有点跳过按钮会执行
        LoadNextScene();
        Debug.Log("没有点跳过按钮跳场景");
    }

    void LoadNextScene()
    {
        _goAll.SetActive(false);
        if (!string.IsNullOrEmpty(_sceneName))
        {
            SingletonNormal<SceneMgr>.Instance.LoadNextScene(_sceneName);
        }
    }
}
