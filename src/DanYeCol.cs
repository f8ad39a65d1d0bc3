using DG.Tweening;
using UnityEngine;

/// <summary>
/// Counts hits from objects tagged "EggBottom". On the second hit it destroys itself after 0.1 s
/// and broadcasts "FinishOne". It also drops a _preDrop instance beside the hitting object, which
/// falls to y = -10 over 2 s and is then destroyed.
/// </summary>
public class DanYeCol : MonoBehaviour {
    [SerializeField]
    private GameObject _preDrop;

    private int _count;
    private GameObject _goDrop;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "EggBottom")
        {
            _count++;
            Debug.Log(_count);
            // An equality test, so any further hits during the 0.1 s before destruction do not
            // send "FinishOne" again.
            if (_count == 2)
            {
                Destroy(gameObject, 0.1f);
                MessageCenter.DispatchMessage("FinishOne", null);
                _goDrop = Instantiate(_preDrop);
                // A hitter whose name contains 左 gets the drop 2 units to its right; any other
                // hitter gets it 2 units to its left.
                if (collision.gameObject.name.Contains("左"))
                {
                    _goDrop.transform.position = collision.transform.position + new Vector3(2, 0, 0);
                }
                else
                {
                    _goDrop.transform.position = collision.transform.position + new Vector3(-2, 0, 0);
                }
                _goDrop.transform.DOMoveY(-10, 2).onComplete = OnMoveComplete;
            }
        }
    }

    private void OnMoveComplete()
    {
        Destroy(_goDrop);
    }
}
