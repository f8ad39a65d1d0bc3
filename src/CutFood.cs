/*
 * Drives a phased drag-to-cut interaction on a DragonBones food armature, with one CutPhaseData
 * entry per phase. ReadyToCut sets up the phase's tool, the food collider and a hint. Update then
 * dispatches on cutState: UpdateWait waits for a press on the right object, and UpdateCutting
 * moves that object under the pointer in the allowed direction while turning travelled distance
 * into a scrubbed frame of the cut animation. Once enough distance is gathered, the finish
 * animation plays and UpdateKnife keeps the tool following the pointer. On its COMPLETE event,
 * FinishedAnimation advances curPhase and either prepares the next phase or announces the end.
 */
using MoveType = Common_Type.MoveType;
using DG.Tweening;
using DragonBones;
using UnityEngine;

/// <summary>
/// 切割食物
/// </summary>
public class CutFood : MonoBehaviour
{
    public string readyNotifyEvent;     //准备切
    public string disappearNotifyEvent;
    public string postNotifyEvent;      //切完过后
    public UnityArmatureComponent food;
    /// <summary>
    /// Per-phase settings read through curPhase; Start reads index 0 via Init, so at least one
    /// entry is needed.
    /// </summary>
    public CutPhaseData[] cutPhaseData;

    public bool isSave;     //是否是存档的物体

    /// <summary>
    /// Index of the running phase; FinishedAnimation increments it and pins it at
    /// cutPhaseData.Length once every phase is done.
    /// </summary>
    private int curPhase = 0;

    /// <summary>
    /// cutOver and cutOverWait both cover the stretch after a phase's distance is met and before
    /// its finish animation completes; they differ only in whether the pointer is holding the tool.
    /// </summary>
    enum CutState
    {
        wait,   //准备切
        cutting,//正在切
        cutOver,//切完一步
        finished,   //全部完成
        disable,    //失能
        cutOverWait, //切完一步与wait区别是是否触控到了刀
    }

    /// <summary>
    /// Distance gathered in the current phase, capped at the phase's cutLength each frame and reset
    /// to zero when the finish animation starts.
    /// </summary>
    private float cutLength;
    /// <summary>
    /// Offset from the dragged object to the pointer, captured on press so the object keeps its
    /// grab point; it is re-captured whenever the drag leaves range or goes the wrong way.
    /// </summary>
    private Vector2 disToObjTouch = Vector2.zero;
    /// <summary>
    /// Previous pointer sample in world space; Vector2.zero means no sample yet, so the first frame
    /// after a reset yields a zero step.
    /// </summary>
    private Vector2 lastCutPos = Vector2.zero;
    /// <summary>
    /// The object the press landed on: objWith in fromTo phases, the food in peel phases.
    /// </summary>
    private GameObject objTouch;
    /// <summary>
    /// Tool of the current phase, swapped by ReadyToCut; every drag case writes its position.
    /// </summary>
    private GameObject objWith;
    /// <summary>
    /// Starts as disable, which Update ignores, until Start calls Init.
    /// </summary>
    private CutState cutState = CutState.disable;

    void Awake()
    {
    }

    void OnDestroy()
    {
    }
    // Use this for initialization
    void Start()
    {
        Init();
    }

    public void Init()
    {
        ReadyToCut();
    }

    // Update is called once per frame
    void Update()
    {
        // disable has no case and finished does nothing, so both states are idle.
        switch (cutState)
        {
            case CutState.wait:
            case CutState.cutOverWait:
                UpdateWait();
                break;
            case CutState.cutting:
                UpdateCutting();
                break;
            case CutState.cutOver:
                UpdateKnife();
                break;
            case CutState.finished:
                break;
        }
    }

    void UpdateWait()
    {
        // Only a press made this frame starts a drag; a held button does not.
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit)
            {
                CutPhaseData data = cutPhaseData[curPhase];
                // fromTo needs the press on the tool itself, peel needs it on the food, whose
                // collider ReadyToCut enables only for peel.
                switch (data.cutType)
                {
                    case CutType.fromTo:
                        if (hit.collider.gameObject == objWith)
                        {
                            Debug.Log("点中" + objWith.name);
                            objTouch = objWith;
                            disToObjTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition) - objTouch.transform.position;
                            // A press during cutOverWait returns to cutOver, so the finish stretch
                            // resumes without gathering distance again.
                            cutState = (cutState == CutState.cutOverWait ? CutState.cutOver : CutState.cutting);
                        }
                        break;
                    case CutType.peel:
                        if (hit.collider.gameObject == food.gameObject)
                        {
                            Debug.Log("点中" + food.gameObject.name);
                            objTouch = food.gameObject;
                            disToObjTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition) - objTouch.transform.position;
                            cutState = (cutState == CutState.cutOverWait ? CutState.cutOver : CutState.cutting);
                        }
                        break;
                }
            }
        }
    }

    void UpdateCutting()
    {
        // Runs each frame while the object is held; dir is the pointer's movement since the
        // previous frame, and only movement the phase allows counts toward cutLength.
        CutPhaseData data = cutPhaseData[curPhase];
        //获取当前鼠标位置
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        //获取是否lastCutPos为零位置
        if (lastCutPos == Vector2.zero)
        {
            lastCutPos = mousePos;
        }
        //获取方向向量
        Vector2 dir = mousePos - lastCutPos;
        // Storing the sample now makes next frame's dir a per-frame delta, e.g. pointer at (1,0)
        // then (1.3,0) gives dir (0.3,0).
        lastCutPos = mousePos;

        switch (data.cutDirection)
        {
            case CutDirection.leftRight:
                //记录移动物体位置
                Vector2 curObjPos = objTouch.transform.position;
                // Only x follows the pointer; y keeps objTouch's current y, and the result is
                // written to objWith.
                curObjPos.x = mousePos.x - disToObjTouch.x;
                //移动
                objWith.transform.position = curObjPos;

                // Beyond cutRange from the knife point the offset is re-captured, so next frame
                // the object stays put instead of drifting, and that frame's movement is not
                // counted; e.g. with cutRange 2, an object 2.1 units from the knife adds nothing.
                Vector2 knifePos = data.knifePos + (Vector2)transform.position;
                ////判断范围是否需要重置
                if (Mathf.Abs((curObjPos - knifePos).x) >= data.cutRange)
                {
                    //重置拉的偏移距离---处理蛋糕拿去自动滑动的现象
                    disToObjTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition) - objTouch.transform.position;
                }
                else
                {
                    // Movement either way counts, e.g. a dir.x of -0.3 adds 0.3.
                    cutLength += Mathf.Abs(dir.x);
                }
                break;
            case CutDirection.upDown:
                //记录移动物体位置
                Vector2 curObjPos2 = objWith.transform.position;
                // Here the base position is objWith's own, so only its y changes.
                curObjPos2.y = mousePos.y - disToObjTouch.y;
                //移动
                objWith.transform.position = curObjPos2;

                Vector2 knifePos2 = data.knifePos + (Vector2)transform.position;
                ////判断范围是否需要重置
                if (Mathf.Abs((curObjPos2 - knifePos2).y) >= data.cutRange)
                {
                    //重置拉的偏移距离---处理蛋糕拿去自动滑动的现象
                    disToObjTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition) - objTouch.transform.position;
                }
                else
                {
                    cutLength += Mathf.Abs(dir.y);
                }
                break;
            case CutDirection.up:
                //记录移动物体位置
                Vector2 curObjPos3 = objTouch.transform.position;
                // Only upward movement moves the object and adds distance; any other step goes to
                // IsOutControlArea, which may end the drag.
                if (dir.y > 0)
                {
                    curObjPos3.y = mousePos.y - disToObjTouch.y;
                    //移动
                    objWith.transform.position = curObjPos3;
                    cutLength += Mathf.Abs(dir.y);
                }
                else
                {
                    IsOutControlArea();
                }
                break;
            case CutDirection.down:
                //记录移动物体位置
                Vector2 curObjPos4 = objTouch.transform.position;
                if (dir.y < 0)
                {
                    curObjPos4.y = mousePos.y - disToObjTouch.y;
                    //移动
                    objWith.transform.position = curObjPos4;
                    cutLength += Mathf.Abs(dir.y);
                }
                else
                {
                    IsOutControlArea();
                }
                break;
            case CutDirection.left:
                //记录移动物体位置
                Vector2 curObjPos5 = objTouch.transform.position;
                if (dir.x < 0)
                {
                    curObjPos5.x = mousePos.x - disToObjTouch.x;
                    //移动
                    objWith.transform.position = curObjPos5;
                    cutLength += Mathf.Abs(dir.x);
                }
                else
                {
                    IsOutControlArea();
                }
                break;
            case CutDirection.right:
                //记录移动物体位置
                Vector2 curObjPos6 = objTouch.transform.position;
                if (dir.x > 0)
                {
                    curObjPos6.x = mousePos.x - disToObjTouch.x;
                    //移动
                    objWith.transform.position = curObjPos6;
                    cutLength += Mathf.Abs(dir.x);
                }
                else
                {
                    IsOutControlArea();
                }
                break;
            // unlimited is handled after this switch by the pointer's angle around the knife
            // point.
            case CutDirection.unlimited:
                break;
            case CutDirection.LeftUpToRightDown:
                //记录移动物体位置
                Vector2 curObjPos7 = objTouch.transform.position;
                // Both components must be strict: a purely horizontal or vertical step fails and
                // goes to IsOutControlArea.
                if (dir.x > 0 && dir.y < 0)
                {
                    curObjPos7.x = mousePos.x - disToObjTouch.x;
                    curObjPos7.y = mousePos.y - disToObjTouch.y;
                    //移动
                    objWith.transform.position = curObjPos7;

                    // Adds the squared length of the step: dir (0.3,-0.4) adds 0.25.
                    cutLength += Mathf.Abs(dir.x*dir.x+dir.y*dir.y);
                }
                else
                {
                    IsOutControlArea();
                }
                break;
            case CutDirection.RightUpToLeftDown:
                //记录移动物体位置
                Vector2 curObjPos8 = objTouch.transform.position;
                if (dir.x < 0 && dir.y < 0)
                {
                    curObjPos8.x = mousePos.x - disToObjTouch.x;
                    curObjPos8.y = mousePos.y - disToObjTouch.y;
                    //移动
                    objWith.transform.position = curObjPos8;

                    cutLength += Mathf.Abs(dir.x * dir.x + dir.y * dir.y);
                }
                else
                {
                    IsOutControlArea();
                }
                break;
        }
        // Capping keeps the scrub below from passing the animation's end.
        cutLength = cutLength >= data.cutLength ? data.cutLength : cutLength;
        if (data.cutDirection != CutDirection.unlimited)
        {
            // Play is used to obtain totalTime, then GotoAndStopByTime freezes the clip at the
            // fraction cut so far; e.g. cutLength 2 of 4 with totalTime 1.5 stops at 0.75 seconds.
            DragonBones.AnimationState state = food.animation.Play(data.cutAnimationName, 1);
            float pro = cutLength / data.cutLength * state.totalTime;
            food.animation.GotoAndStopByTime(data.cutAnimationName, pro);
        }
        else
        {
            // Progress only counts while the pointer is left of the knife point; dir1.x < 0 also
            // keeps the division below away from zero.
            Vector2 dir1 = mousePos - (data.knifePos + (Vector2)transform.position);
            if(dir1.x < 0)
            {
                // dir1 (-1,1) gives -45, then -90 after the shift, so pro is 1; (-1,-1) gives 45,
                // then 0, so pro is 0; straight left gives 0, then -45, so pro is 0.5. Moving from
                // lower left to upper left therefore scrubs the clip from start to end.
                float angle = Mathf.Atan(dir1.y / dir1.x) * 180 / Mathf.PI;
                angle = angle < -45 ? -45 : angle;
                angle = angle > 45 ? 45 : angle;

                angle = angle - 45;
                float pro = Mathf.Abs(angle / 90);
                DragonBones.AnimationState state = food.animation.Play(data.cutAnimationName, 1);
                float pro1 = pro * state.totalTime;
                food.animation.GotoAndStopByTime(data.cutAnimationName, pro1);

                // Vertical movement either way adds distance, which ends the phase once it reaches
                // data.cutLength.
                cutLength += Mathf.Abs(dir.y);
            }
            else
            {
                IsOutControlArea();
            }
        }
        //鼠标弹起回复状态
        if (Input.GetMouseButtonUp(0))
        {
            // Release ends the drag but keeps cutLength, so a new press on the same phase resumes
            // from the distance already gathered.
            lastCutPos = Vector2.zero;
            cutState = CutState.wait;
        }
        // Checked after the release handling, so distance met in the release frame still moves on
        // to cutOver.
        if (cutLength >= data.cutLength)
        {
            Debug.Log("切完");
            Singleton<Tips_Touch>.Instance.Close();
            switch (data.cutType)
            {
                case CutType.fromTo://从上到下切类型
                    break;
                case CutType.peel:
                    break;
            }
            cutLength = 0;
            // FinishedAnimation removes this listener again, so one is registered per finished
            // phase.
            food.AddEventListener(EventObject.COMPLETE, FinishedAnimation);
            food.animation.Play(data.cutOverAnimationName, 1);
            // From here UpdateKnife runs until the COMPLETE event prepares the next phase.
            cutState = CutState.cutOver;
        }
    }

    //完成一个阶段切食物动画开始
    public void UpdateKnife()
    {
        // Mirrors the drag cases of UpdateCutting but gathers no distance and leaves the animation
        // alone, so the tool follows the pointer while the finish animation plays.
        CutPhaseData data = cutPhaseData[curPhase];
        //获取当前鼠标位置
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        //获取是否lastCutPos为零位置
        if (lastCutPos == Vector2.zero)
        {
            lastCutPos = mousePos;
        }
        //获取方向向量
        Vector2 dir = mousePos - lastCutPos;
        lastCutPos = mousePos;

        switch (data.cutDirection)
        {
            case CutDirection.leftRight:
                //记录移动物体位置
                Vector2 curObjPos = objTouch.transform.position;
                curObjPos.x = mousePos.x - disToObjTouch.x;
                //移动
                objWith.transform.position = curObjPos;

                Vector2 knifePos = data.knifePos + (Vector2)transform.position;
                ////判断范围是否需要重置
                if (Mathf.Abs((curObjPos - knifePos).x) >= data.cutRange)
                {
                    //重置拉的偏移距离---处理蛋糕拿去自动滑动的现象
                    disToObjTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition) - objTouch.transform.position;
                }
                else
                {
                }
                break;
            case CutDirection.upDown:
                //记录移动物体位置
                Vector2 curObjPos2 = objWith.transform.position;
                curObjPos2.y = mousePos.y - disToObjTouch.y;
                //移动
                objWith.transform.position = curObjPos2;

                Vector2 knifePos2 = data.knifePos + (Vector2)transform.position;
                ////判断范围是否需要重置
                if (Mathf.Abs((curObjPos2 - knifePos2).y) >= data.cutRange)
                {
                    //重置拉的偏移距离---处理蛋糕拿去自动滑动的现象
                    disToObjTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition) - objTouch.transform.position;
                }
                else
                {
                }
                break;
            case CutDirection.up:
                //记录移动物体位置
                Vector2 curObjPos3 = objTouch.transform.position;
                if (dir.y > 0)
                {
                    curObjPos3.y = mousePos.y - disToObjTouch.y;
                    //移动
                    objWith.transform.position = curObjPos3;
                }
                else
                {
                    IsOutControlArea();
                }
                break;
            case CutDirection.down:
                //记录移动物体位置
                Vector2 curObjPos4 = objTouch.transform.position;
                if (dir.y < 0)
                {
                    curObjPos4.y = mousePos.y - disToObjTouch.y;
                    //移动
                    objWith.transform.position = curObjPos4;
                }
                else
                {
                    IsOutControlArea();
                }
                break;
            case CutDirection.left:
                //记录移动物体位置
                Vector2 curObjPos5 = objTouch.transform.position;
                if (dir.x < 0)
                {
                    curObjPos5.x = mousePos.x - disToObjTouch.x;
                    //移动
                    objWith.transform.position = curObjPos5;
                }
                else
                {
                    IsOutControlArea();
                }
                break;
            case CutDirection.right:
                //记录移动物体位置
                Vector2 curObjPos6 = objTouch.transform.position;
                if (dir.x > 0)
                {
                    curObjPos6.x = mousePos.x - disToObjTouch.x;
                    //移动
                    objWith.transform.position = curObjPos6;
                }
                else
                {
                    IsOutControlArea();
                }
                break;
            case CutDirection.unlimited:
                break;
            case CutDirection.LeftUpToRightDown:
                //记录移动物体位置
                Vector2 curObjPos7 = objTouch.transform.position;
                if (dir.x > 0 && dir.y < 0)
                {
                    curObjPos7.x = mousePos.x - disToObjTouch.x;
                    curObjPos7.y = mousePos.y - disToObjTouch.y;
                    //移动
                    objWith.transform.position = curObjPos7;
                }
                else
                {
                    IsOutControlArea();
                }
                break;
            case CutDirection.RightUpToLeftDown:
                //记录移动物体位置
                Vector2 curObjPos8 = objTouch.transform.position;
                if (dir.x < 0 && dir.y < 0)
                {
                    curObjPos8.x = mousePos.x - disToObjTouch.x;
                    curObjPos8.y = mousePos.y - disToObjTouch.y;
                    //移动
                    objWith.transform.position = curObjPos8;
                }
                else
                {
                    IsOutControlArea();
                }
                break;
        }
        //鼠标弹起回复状态
        if (Input.GetMouseButtonUp(0))
        {
            lastCutPos = Vector2.zero;
            // Release goes to cutOverWait, so the next press returns to cutOver rather than
            // cutting.
            cutState = CutState.cutOverWait;
        }
    }
    //超出控制区域
    public void IsOutControlArea()
    {
        // Re-base the grab offset so the object stays put while the pointer moves the wrong way.
        // Drops to wait (cutOverWait during the cut-over) when the pointer is over nothing or over
        // something other than objTouch.
        disToObjTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition) - objTouch.transform.position;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
        if (hit)
        {
            if (hit.collider.gameObject != objTouch)
            {
                lastCutPos = Vector2.zero;
                cutState = (cutState == CutState.cutOver ? CutState.cutOverWait : CutState.wait);
            }
        }
        else
        {
            lastCutPos = Vector2.zero;
            cutState = (cutState == CutState.cutOver ? CutState.cutOverWait : CutState.wait);
        }
    }

    public void ReadyToCut()
    {
        // Prepares the phase at curPhase; runs from Init and after each phase's finish animation.
        CutPhaseData data = cutPhaseData[curPhase];
        //赋值并显示裁剪物体
        if (objWith != null)
        {
            // The previous tool is hidden before the new one is shown; if both are the same object
            // it ends up active.
            objWith.SetActive(false);
        }
        objWith = data.objWith;
        objWith.SetActive(true);

        objWith.transform.localRotation = Quaternion.Euler(data.knifeAngle);
        // knifePos is applied as a local position here, while hints and range checks add
        // transform.position to it.
        objWith.transform.localPosition = data.knifePos;

        switch (data.cutType)
        {
            case CutType.fromTo:
                // With the food collider off in fromTo phases, the raycast in UpdateWait cannot
                // land on the food; peel phases need it on so the food can be pressed.
                food.transform.GetComponent<BoxCollider2D>().enabled = false;
                break;
            case CutType.peel:
                food.transform.GetComponent<BoxCollider2D>().enabled = true;
                break;
        }
        switch (data.cutDirection)
        {
            case CutDirection.upDown:
                break;
            case CutDirection.leftRight:
                break;
            case CutDirection.up:
                Singleton<Tips_Touch>.Instance.Show(data.knifePos + (Vector2)transform.position, MoveType.up);
                break;
            case CutDirection.down:
                Singleton<Tips_Touch>.Instance.Show(data.knifePos + (Vector2)transform.position, MoveType.down);
                break;
            case CutDirection.left:
                Singleton<Tips_Touch>.Instance.Show(data.knifePos + (Vector2)transform.position, MoveType.left);
                break;
            case CutDirection.right:
                Singleton<Tips_Touch>.Instance.Show(data.knifePos + (Vector2)transform.position, MoveType.right);
                break;
            case CutDirection.unlimited:
                // The click hint sits two units left of the knife point, where the unlimited angle
                // check requires the pointer to be.
                Singleton<Tips_Touch>.Instance.ShowClick(data.knifePos + (Vector2)transform.position + Vector2.left * 2);
                break;
            case CutDirection.LeftUpToRightDown:
                Singleton<Tips_Touch>.Instance.Show(data.knifePos + (Vector2)transform.position, MoveType.LeftUpToRightDown);
                break;
            case CutDirection.RightUpToLeftDown:
                Singleton<Tips_Touch>.Instance.Show(data.knifePos + (Vector2)transform.position, MoveType.RightUpToLeftDown);
                break;
        }

        // Clearing the sample and returning to wait means each phase starts only on a fresh press.
        lastCutPos = Vector2.zero;
        cutState = CutState.wait;
    }
    public void FinishedCut()
    {
        DestroyObject(gameObject);
    }

    /// <summary>
    /// Handles the COMPLETE event of the finish animation registered in UpdateCutting.
    /// </summary>
    private void FinishedAnimation(string type, EventObject eventObj)
    {
        switch (type)
        {
            case EventObject.COMPLETE:
                Debug.Log("完成");

                Debug.Log("切东西音效");
                Singleton<AudioManager>.Instance.PlayEffect("切");

                food.RemoveEventListener(EventObject.COMPLETE, FinishedAnimation);

                // With three phases, the third completion makes curPhase 3 and ends the sequence;
                // a lower value prepares the next phase.
                curPhase++;
                Debug.Log("curPhase===" + curPhase);
                //完成全部切割步骤
                if (curPhase >= cutPhaseData.Length)
                {
                    Debug.Log("全部切完");
                    //在 FoodMake 脚本中 处理 切完东西
                    MessageCenter.DispatchMessage("FINISH_STEP", new MessageEntity(postNotifyEvent));
                    // finished has no Update case, so the array is not indexed again after this.
                    curPhase = cutPhaseData.Length;
                    cutState = CutState.finished;
                }
                else
                {
                    ReadyToCut();
                }
                break;
        }
    }
}
