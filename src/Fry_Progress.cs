/*
 * Drives frying through an ordered list of phases once a Start message arrives: it opens the fire,
 * reads the current fire size and enters phase 0. Each frame, progress rises toward the phase's
 * target, but only while the fire size set through FireSize matches the phase's. When a phase
 * reaches its target, its sprite is swapped and the next phase begins. After the last phase it
 * closes the fire and dispatches FryDough_Finish. Progress is one value shared by all phases, so a
 * phase whose target is not above the previous one completes at once.
 */
using UnityEngine;
using UnityEngine.UI;

// 煎炸进度: 按阶段(FryPhaseData)推进, 火候不对时等待
public class Fry_Progress : Singleton<Fry_Progress>
{
    public FryPhaseData[] phaseData;
    public Text txtTip;                     //提示语(可空)
    public float secondsPerProgress = 10f;  //进度从0涨到1所需的秒数

    private int _index = -1;   //当前阶段, -1 未开始
    private int _fireSize;
    private float _progress;
    private bool _isOver;

    void Awake()
    {
        // The listener is removed again in OnDestroy, because MessageCenter is static and would
        // otherwise keep calling a destroyed instance.
        MessageCenter.AddMsgListener("Start", OnStart);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("Start", OnStart);
    }

    private void OnStart(MessageEntity msgEntity)
    {
        // 只开始一次
        if (_index >= 0)
            return;
        MessageCenter.DispatchMessage("OPEN_FIRE");
        _fireSize = Fry_FireProgress.Instance.GetFireSize();
        EnterPhase(0);
    }

    // 火候与当前阶段要求不同时等待
    public bool IsWait()
    {
        return _index >= 0 && !_isOver && _fireSize != phaseData[_index].fireSize;
    }

    public void FireSize(int size)
    {
        _fireSize = size;
        ShowTip();
    }

    public float GetProgress()
    {
        return _progress;
    }

    void Update()
    {
        if (_index < 0 || _isOver || IsWait())
            return;
        FryPhaseData data = phaseData[_index];
        if (_progress < data.progress)
        {
            // With secondsPerProgress 10 and a 0.02 s frame, progress gains 0.002 per frame, so
            // going from 0 to 0.5 takes 5 s of correct fire.
            _progress += Time.deltaTime / secondsPerProgress;
            if (_progress < data.progress)
                return;
            // Clamped to the target so that overshoot does not carry into the next phase.
            _progress = data.progress;
        }
        // 本阶段完成: 换图, 进入下一阶段
        if (data.obj != null && data.sprite != null)
            data.obj.GetComponent<SpriteRenderer>().sprite = data.sprite;
        if (_index + 1 < phaseData.Length)
        {
            EnterPhase(_index + 1);
            return;
        }
        _isOver = true;
        ShowTip();
        MessageCenter.DispatchMessage("CLOSE_FIRE");
        MessageCenter.DispatchMessage("FryDough_Finish");
    }

    private void EnterPhase(int index)
    {
        _index = index;
        FryPhaseData data = phaseData[index];
        if (data.obj != null)
            data.obj.SetActive(true);
        if (data.prefSoy != null)
            Instantiate(data.prefSoy);
        ShowTip();
    }

    private void ShowTip()
    {
        bool wait = IsWait();
        if (wait)
            Debug.Log("提示: " + phaseData[_index].Message);
        if (txtTip == null)
            return;
        txtTip.gameObject.SetActive(wait);
        if (wait)
            txtTip.text = phaseData[_index].Message;
    }
}
