using DG.Tweening;
using UnityEngine;

/// <summary>
/// Feeds the _foods pieces to the mouth one at a time. Each "StartEatFood" waits 0.6 s, then tweens
/// the current piece to the object named "Mouth" and raises its sorting order. On arrival the piece
/// is destroyed and the index advances. If pieces remain, it sends an unkeyed "NextFood" and slides
/// the next piece to local x 0. After the last piece it sends "NextFood" keyed "FinishEat".
/// </summary>
public class FoodCtrl : MonoBehaviour {
    [SerializeField]
    private GameObject[] _foods;

    private Transform _mouth;
    /// <summary>
    /// Index of the piece being eaten; it advances only in OnFoodMoveComplete.
    /// </summary>
    private int _index;

    private void Awake()
    {
        MessageCenter.AddMsgListener("StartEatFood", OnStartEatFood);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("StartEatFood", OnStartEatFood);
    }

    public Transform Mouth
    {
        get
        {
            if (_mouth == null)
            {
                // Looked up by name once and cached; a scene without an object named "Mouth" fails
                // here.
                _mouth = GameObject.Find("Mouth").transform;
            }
            return _mouth;
        }
    }

    private void OnStartEatFood(MessageEntity msgEntity)
    {
        // Stops requests once every piece has been eaten.
        if (_index >= _foods.Length)
        {
            return;
        }
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.6f, () =>
        {
            _foods[_index].transform.DOMove(Mouth.transform.position, 0.5f).onComplete = OnFoodMoveComplete;
            var sr = _foods[_index].GetComponent<SpriteRenderer>();
            // Raising the sorting order by 5 draws the moving piece above the others.
            sr.sortingOrder += 5;
        });
    }

    private void OnFoodMoveComplete()
    {
        Destroy(_foods[_index]);
        _index++;
        if (_index < _foods.Length)
        {
            MessageCenter.DispatchMessage("NextFood", null);
            _foods[_index].transform.DOLocalMoveX(0, 0.3f);
        }
        else
        {
            MessageCenter.DispatchMessage("NextFood", new MessageEntity("FinishEat"));
        }
    }
}
