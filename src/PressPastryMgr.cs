/*
 * Moves the player through the piping bags one at a time. Start zooms the camera in on the first
 * bag, and each NextItem, sent when a bag is finished, turns on the next bag and centres the
 * camera on it after one second. The NextItem for the last bag zooms back out to the origin and, a
 * second later, announces the game-over effect and the next stage.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

/// <summary>
/// 轮流挤裱花袋管理
/// </summary>
public class PressPastryMgr : MonoBehaviour
{
    //四个方向
    [SerializeField]
    private GameObject[] _items;

    private int _index;
    
    void Awake()
    {
        MessageCenter.AddMsgListener("NextItem",OnNextItem);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("NextItem", OnNextItem);
    }

    //开始生成，移动摄像机
    void Start()
    {
        // The position is read before the delay, so the camera goes to where the first bag was at
        // Start.
        Vector3 pos = _items[_index].transform.position;
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () => {

            Camera.main.transform.DOMove(new Vector3(pos.x, pos.y, -10), 1);
            Camera.main.DOOrthoSize(2.5f, 1);
        
        });
    }

    //切换到下一个
    private void OnNextItem(MessageEntity msgEntity)
    {
        if (_index >= _items.Length - 1)
        {
            Debug.Log("完成挤酱料");

            Camera.main.transform.DOMove(new Vector3(0, 0f, -10), 1);
            Camera.main.DOOrthoSize(5.3f, 1);

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () => {
               
                MessageCenter.DispatchMessage("ShowGameOverEffect");
                MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("烤马卡龙"));
            });
           
        }
        else
        {
            _index++;
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () => {
                // Each later bag is turned on only when its turn comes.
                _items[_index].SetActive(true);

                Vector3 pos = _items[_index].transform.position;

                Camera.main.transform.DOMove(new Vector3(pos.x, pos.y, -10), 1);
            });
        }
    }
}
