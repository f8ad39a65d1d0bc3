/*
 * Runs the waffle timer. A finger hint points at the start button; a click closes the hint, plays
 * the switch sound and lets Update turn the dial. After 360 frames the steaming sound stops and
 * the last-step and plating messages are dispatched.
 */
using UnityEngine;

public class BakeWaffle : MonoBehaviour
{
    /// <summary>
    /// 烤华夫饼
    /// </summary>

    [SerializeField]
    private UnityEngine.UI.Button _btnStart;    //开始按钮
    [SerializeField]
    private GameObject _goMiaoZhen;           //时间指针
    private bool _isStart;                  //是否点击开关，进入制作视角
    private bool _isPlayEffect;             //是否播放音效
    private int _turned;                    //指针转过的度数

	void Start ()
    {
        Tips_Touch.Instance.ShowFinger(new Vector2(0.2f,-3.8f), 0);

        _btnStart.onClick.AddListener(delegate
        {
            UnityEngine.Debug.Log("点击开关音效");
            Singleton<AudioManager>.Instance.PlayEffect("点击煤气炉声音", false);

            Tips_Touch.Instance.Close();
            _isStart = true;

            // The steaming sound loops, so this flag keeps repeated clicks from starting another
            // copy.
            if (!_isPlayEffect)
            {
                UnityEngine.Debug.Log("考华夫饼音效");
                Singleton<AudioManager>.Instance.PlayEffect("蒸东西声音", true);
                _isPlayEffect = true;
            }
        });
    }
	
    void Update()
    {
        if (_isStart)
        {
            // The hand turns 359 degrees (one back) a frame; the bake ends after one full circle.
            _goMiaoZhen.transform.Rotate(Vector3.forward, 359);
            if (++_turned >= 360)
            {
                _isStart = false;
                UnityEngine.Debug.Log("烤华夫饼完成");

                UnityEngine.Debug.Log("停止考华夫饼音效");
                Singleton<AudioManager>.Instance.StopEffect("蒸东西声音");

                MessageCenter.DispatchMessage("ShowGameOverEffect", new MessageEntity("TheLastStep"));
                MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("摆盘"));
            }
        }
    }
}
