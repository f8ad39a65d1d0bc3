/*
 * Sets up the entrance scene and resets GameData.IsSelectPlayer to false on every load. The first
 * load in a run shows only the cartoon canvas, and later loads show the two other canvases and
 * start spawning characters.
 */
using UnityEngine;

/// <summary>
/// 入口场景管理类（入口场景分成两种情况：刚启动游戏时、从子游戏返回时）
/// </summary>
public class EntranceMgr : MonoBehaviour
{
    /// <summary>
    /// 探索画布
    /// </summary>
    [SerializeField]
    private GameObject _tgCanvas;
    /// <summary>
    /// 闯关画布
    /// </summary>
    [SerializeField]
    private GameObject _xyCanvas;
    /// <summary>
    /// 卡通画布
    /// </summary>
    [SerializeField]
    private GameObject _cartoonCanvas;
    /// <summary>
    /// 添加小孩
    /// </summary>
    [SerializeField]
    private CreatePlayer _createPlayer;
    /// <summary>
    /// 是否已经播放过卡通界面
    /// </summary>
    private static bool _isPlayCartoon;
    void Awake()
    {
        SingletonNormal<GameData>.Instance.IsSelectPlayer = false;

        // _isPlayCartoon is static, so it survives scene reloads and the cartoon is shown once per
        // run.
        if (!_isPlayCartoon)
        {
            _cartoonCanvas.SetActive(true);
            _isPlayCartoon = true;
        }
        else
        {
            _tgCanvas.SetActive(true);
            _xyCanvas.SetActive(true);
            _createPlayer.CreateRole();
        }

    }
    private void Start()
    {
        //播放背景音乐
        Singleton<AudioManager>.Instance.PlayBGM("BGM");
    }
}
