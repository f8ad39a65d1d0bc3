using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 烤焙阶段表格
/// </summary>
[Serializable]
public class BakePhaseData
{
    /// <summary>
    /// One row of per-phase tap data.
    /// </summary>
    public GameObject objTouch;//点击对象
    public float MoveLength;//向上移动距离
    public string DoneMessage;//完成消息
}
