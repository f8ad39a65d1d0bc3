/*
 * Serializable value holder for one cutting phase, editable in the inspector and with no
 * behaviour. The enums beside it give the two kinds of cut and the allowed cut directions,
 * including two diagonals and unlimited.
 */
using System;
using UnityEngine;

// 切割阶段数据
[Serializable]
public class CutPhaseData
{
    public CutType cutType;
    public CutDirection cutDirection;
    public Vector2 knifePos;             //刀的位置(相对)
    public Vector3 knifeAngle;           //刀的角度
    public float cutRange;               //可切范围
    public float cutLength;              //要切的长度
    public string cutAnimationName;      //切的动画
    public string cutOverAnimationName;  //切完的动画
    public GameObject objWith;           //切用的物体
}

// 切割类型
public enum CutType
{
    fromTo,
    peel,
}

// 切割方向
public enum CutDirection
{
    leftRight,
    upDown,
    up,
    down,
    left,
    right,
    unlimited,
    LeftUpToRightDown,
    RightUpToLeftDown,
}
