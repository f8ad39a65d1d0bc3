/*
 * Steps through the dough-cutting and pressing prefabs in order, driven by FINISH_STEP messages. A
 * Lv4CutDough key advances with the particle effect, Lv4PressDough advances without it, and any
 * other key is ignored. Each advance destroys the current step after two seconds, spawns the next
 * one, eases the camera's orthographic size to cameraScale and reveals the progress bar. A finish
 * on the last step announces the game-over effect and the next stage instead.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 处理切分面团和压面动作
/// </summary>
public class CutPressDough : MonoBehaviour
{
    /// <summary>
    /// 做油条前的每个步骤
    /// </summary>
    [SerializeField]
    private GameObject[] _goPreDoughs;
    /// <summary>
    /// 压面成功的特效
    /// </summary>
    [SerializeField]
    private GameObject _goEffect;
    /// <summary>
    /// 进度条
    /// </summary>
    [SerializeField]
    private GameObject _goProgress;

    private int _index;

    //当前步骤
    private GameObject _goCurStep;

    private void Awake()
    {
        MessageCenter.AddMsgListener("FINISH_STEP", OnFinishDoughStep);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FINISH_STEP", OnFinishDoughStep);
    }

    private void Start()
    {
        _goCurStep = Instantiate(_goPreDoughs[_index]);
    }

    //完成某一步
    private void OnFinishDoughStep(MessageEntity msgEntity)
    {
        switch (msgEntity.Key) 
        {
            case "Lv4CutDough":
                SetStep(true);
                break;
            case "Lv4PressDough":
                SetStep(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 设置下一步
    /// </summary>
    /// <param name="isShowEff"></param>
    /// <param name="cameraScale"></param>
    private void SetStep(bool isShowEff,float cameraScale = 5.3f)
    {
        // With four prefabs, the finish received at _index 3 ends the stage instead of advancing
        // it.
        if(_index >= _goPreDoughs.Length-1)
        {
            MessageCenter.DispatchMessage("ShowGameOverEffect");
            MessageCenter.DispatchMessage("SHOW_PROGRESS", new MessageEntity("炸油条"));
        }
        else
        {
            _index++;

            if (isShowEff)
            {
                _goEffect.GetComponent<ParticleSystem>().Play();
            }
            

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () => {

                Destroy(_goCurStep);

                _goCurStep = Instantiate(_goPreDoughs[_index]);

                //摄像机缩小
                Camera.main.DOOrthoSize(cameraScale, 1);

                // _index is already at least 1 here, so the bar is shown at the first advance and
                // left as it is after that.
                if(_index >= 1 && !_goProgress.activeSelf)
                {
                    _goProgress.SetActive(true);
                }
            });
        }
    }
}
