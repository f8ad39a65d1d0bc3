/*
 * Shows gesture hints made of child sprite objects under this component. There is one reused
 * finger that pulses in place or slides along a direction, one reused ring that pulses, and any
 * number of named marks that pulse until closed. Each hint is a looping tween. Starting a finger
 * or ring kills its previous tween first, so only one animation drives it. Close hides the finger
 * and ring but keeps the marks, which are destroyed by name with CloseOneTip or all together with
 * CloseAllClickTips.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using MoveType = Common_Type.MoveType;

// 操作提示: 手指、点击圈、点击标记(子物体, 占位图)
public class Tips_Touch : Singleton<Tips_Touch>
{
    public float slideLength = 2f;   //滑动提示的距离
    private GameObject _finger;
    private GameObject _ring;
    private Tweener _fingerTween;
    private Tweener _ringTween;
    /// <summary>
    /// Kept so that a finger made or reused later is tinted with the last SetColor value.
    /// </summary>
    private Color _color = Color.white;
    private List<GameObject> _marks = new List<GameObject>();

    public void SetColor(Color color)
    {
        _color = color;
        if (_finger != null)
            _finger.GetComponent<SpriteRenderer>().color = color;
    }

    // 在 pos 点按的手指
    public void ShowFinger(Vector2 pos, float angle = 0)
    {
        Transform t = Finger(pos);
        t.eulerAngles = new Vector3(0, 0, angle);
        // Shrinks from the scale 1 that Finger sets to 0.8 over 0.5 s, restarting from 1 on each
        // loop, forever.
        _fingerTween = t.DOScale(Vector3.one * 0.8f, 0.5f).SetLoops(-1);
    }

    // 从 pos 向 dir 滑动的手指, 循环
    public void Show(Vector2 pos, MoveType dir)
    {
        Transform t = Finger(pos);
        t.eulerAngles = Vector3.zero;
        // For pos (1,0), right and slideLength 2, the finger slides to (3,0) in 1 s, then jumps
        // back to (1,0) and repeats.
        _fingerTween = t.DOMove(pos + Dir(dir) * slideLength, 1f).SetLoops(-1);
    }

    public void ShowClick(Vector2 pos)
    {
        // The old pulse is killed first so that two tweens never scale the ring at once.
        Kill(_ringTween);
        if (_ring == null)
            _ring = Make("Ring", Color.white);
        _ring.SetActive(true);
        _ring.transform.position = pos;
        _ring.transform.localScale = Vector3.one;
        _ringTween = _ring.transform.DOScale(Vector3.one * 1.3f, 0.5f).SetLoops(-1);
    }

    public void Close()
    {
        Kill(_fingerTween);
        Kill(_ringTween);
        if (_finger != null)
            _finger.SetActive(false);
        if (_ring != null)
            _ring.SetActive(false);
    }

    public void ShowClicksOnPos(Vector2[] positions, Color color)
    {
        foreach (Vector2 pos in positions)
            Mark(pos, color, "Mark");
    }

    public void ShowClicksOnPos(Vector2 pos, Vector2 offset, string name)
    {
        Mark(pos + offset, Color.white, name);
    }

    public void ShowClicksOnPos(Vector2 pos, Vector2 offset, Color color, string name)
    {
        Mark(pos + offset, color, name);
    }

    public void CloseOneTip(string name)
    {
        // Walks backwards so RemoveAt does not skip the entry after a removed one; every mark with
        // that name is destroyed.
        for (int i = _marks.Count - 1; i >= 0; i--)
        {
            if (_marks[i].name == name)
            {
                Destroy(_marks[i]);
                _marks.RemoveAt(i);
            }
        }
    }

    public void CloseAllClickTips()
    {
        foreach (GameObject mark in _marks)
            Destroy(mark);
        _marks.Clear();
    }

    private Transform Finger(Vector2 pos)
    {
        Kill(_fingerTween);
        if (_finger == null)
            _finger = Make("Finger", _color);
        _finger.SetActive(true);
        _finger.GetComponent<SpriteRenderer>().color = _color;
        Transform t = _finger.transform;
        t.position = pos;
        t.localScale = Vector3.one;
        return t;
    }

    private void Mark(Vector2 pos, Color color, string name)
    {
        GameObject go = Make(name, color);
        go.transform.position = pos;
        go.transform.DOScale(Vector3.one * 1.3f, 0.5f).SetLoops(-1);
        _marks.Add(go);
    }

    // 子物体, 空白占位图
    private GameObject Make(string name, Color color)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(transform, false);
        go.AddComponent<SpriteRenderer>().color = color;
        return go;
    }

    private static void Kill(Tweener tween)
    {
        if (tween != null)
            tween.Kill();
    }

    private static Vector2 Dir(MoveType dir)
    {
        switch (dir)
        {
            case MoveType.up: return Vector2.up;
            case MoveType.down: return Vector2.down;
            case MoveType.left: return Vector2.left;
            case MoveType.right: return Vector2.right;
            // 0.71 is about 1/√2, so the diagonal step is nearly unit length, like the straight
            // ones.
            case MoveType.LeftUpToRightDown: return new Vector2(0.71f, -0.71f);
            // The default case also covers RightUpToLeftDown.
            default: return new Vector2(-0.71f, -0.71f);
        }
    }
}
