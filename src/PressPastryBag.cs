/*
 * A piping bag that is pressed by holding the mouse on it. OnMouseDrag adds up the hold time, and
 * the ratio of that time to PressTime drives the bag's height, its own armature pose and the
 * target armature's pose. Reaching PressTime sends NextItem to PressPastryMgr and hides the bag.
 */
using UnityEngine;
using DragonBones;

/// <summary>
/// 挤裱花袋工具
/// </summary>
public class PressPastryBag : MonoBehaviour 
{
    /// <summary>
    /// 目标骨骼
    /// </summary>
    [SerializeField]
    private UnityArmatureComponent _targetBone;

    //自身骨骼
    private UnityArmatureComponent _bone;

    /// <summary>
    /// 挤压所需的时间
    /// </summary>
    public float PressTime;

    /// <summary>
    /// 骨骼动画名称
    /// </summary>
    public string BoneAnimName;
    /// <summary>
    /// 目标骨骼动画名称
    /// </summary>
    public string TargetBoneAnimName;

    //累计挤压时间
    private float _curPressTime;

    //挤压的位置
    private float _posY = -0.17f;

    void Start()
    {
        _bone = GetComponent<UnityArmatureComponent>();
    }

    
    private void OnMouseDown()
    {
        Debug.Log("裱花袋挤酱料音效");
        Singleton<AudioManager>.Instance.PlayEffect("碰2",false);
    }

    private void OnMouseDrag()
    {
        Debug.Log("开始按压");
        _curPressTime += Time.deltaTime;

        // Moves linearly from -0.17 with no hold time to 0 at PressTime; halfway through it is
        // -0.085.
        _posY = _curPressTime / PressTime * 0.17f-0.17f;
        _posY = Mathf.Clamp(_posY, -0.17f, 0);

        transform.localPosition = new Vector3(0, _posY, 0);

        // Capping the hold time keeps the progress ratio at most 1, and PressTime must be positive
        // for that ratio to be defined.
        _curPressTime = _curPressTime > PressTime ? PressTime : _curPressTime;
        _bone.animation.GotoAndStopByProgress(BoneAnimName, _curPressTime / PressTime);
        _targetBone.animation.GotoAndStopByProgress(TargetBoneAnimName, _curPressTime / PressTime);

        if (_curPressTime >= PressTime)
        {
            _curPressTime = 0;
            MessageCenter.DispatchMessage("NextItem");
            gameObject.SetActive(false);
        }
    }
}
