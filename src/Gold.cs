using DG.Tweening;
using UnityEngine;

/// <summary>
/// A coin that, on its first click, flies to (5, 3) over 0.5 s, then adds one to GameData.Gold,
/// broadcasts "GetGold" and destroys itself; _isMove ignores further clicks during the flight.
/// </summary>
public class Gold : MonoBehaviour {
    private bool _isMove;

    private void OnMouseDown()
    {
        if (_isMove)
        {
            return;
        }
        transform.DOMove(new Vector3(5, 3), 0.5f).onComplete = OnMoveComplete;
        _isMove = true;
        Debug.Log("拾取金币音效");
        Singleton<AudioManager>.Instance.PlayEffect("金币收到工具栏");
    }

    private void OnMoveComplete()
    {
        SingletonNormal<GameData>.Instance.Gold++;
        MessageCenter.DispatchMessage("GetGold", null);
        Destroy(gameObject);
    }
}
