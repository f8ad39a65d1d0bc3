/*
 * A pastry bag that fills while it is held. Each frame of dragging adds to a press timer. The
 * timer scrubs the "AddPastry2" armature animation and fades in _sr in step. When the timer is
 * full, the bag shows _goBlueBerry and hides itself. Releasing never resets the timer, so progress
 * carries over between presses.
 */
using DragonBones;
using UnityEngine;

public class BaiPanPressPastyBag : MonoBehaviour {
    public float PressTime;
    public SpriteRenderer _sr;
    public GameObject _goBlueBerry;

    private UnityArmatureComponent _bone;
    private float _curPressTime;

    // Use this for initialization
    void Start () {
        _bone = GetComponent<UnityArmatureComponent>();
        // The fill sprite starts fully transparent and gains alpha only from pressing.
        _sr.color = new Color(1, 1, 1, 0);
    }

    private void OnMouseDrag()
    {
        Debug.Log("开始按压");
        _curPressTime += Time.deltaTime;
        // Clamped so progress never passes 1; for example, with PressTime 2, after 1 s held the
        // animation sits halfway and alpha is 0.5.
        _curPressTime = _curPressTime > PressTime ? PressTime : _curPressTime;
        _bone.animation.GotoAndStopByProgress("AddPastry2", _curPressTime / PressTime);
        _sr.color = new Color(1, 1, 1, _curPressTime / PressTime);
        if (_curPressTime >= PressTime)
        {
            _curPressTime = 0;
            _goBlueBerry.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
