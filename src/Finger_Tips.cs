/*
 * Shows one hint finger that either slides toward a point with DOTween, once or repeating
 * endlessly, or orbits a point while keeping its orientation. ShowFinger starts the move tween,
 * ShowRotateFinger sets the pivot and turns on the orbit in Update, and CloseFinger stops both and
 * hides the object.
 */
using DG.Tweening;
using UnityEngine;

public class Finger_Tips : Singleton<Finger_Tips> {

    private Vector2 _originPos;
    private Tweener _tweener;
    private bool _isRotate;
    private Transform _childTrans;
    private Vector2 _tempPos;
	// Use this for initialization
	void Start () {
        _originPos = transform.position;
        _childTrans = transform.Find("Finger").GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (_isRotate)
	    {
	        // Each frame the object orbits _tempPos by 3 degrees clockwise while the child turns 3
	        // degrees back, so the finger circles without spinning.
	        transform.RotateAround(_tempPos, Vector3.forward, -3);
            _childTrans.Rotate(Vector3.forward,3);
	    }
	}


    /// <summary>
    /// 手指动画 提示
    /// </summary>
    /// <param name="endPos">终结位置</param>
    /// <param name="time">动画时间</param>
    /// <param name="loop">循环</param>
    public void ShowFinger(Vector2 endPos,float time ,bool loop = true)
    {
        gameObject.SetActive(true);
        if (loop)
        {
            // SetLoops(-1) repeats the move endlessly, each loop restarting from the tween's
            // starting point.
            _tweener =
                transform.DOMove(endPos, time)
                    .SetLoops(-1);
        }
        else
        {
            _tweener =
                transform.DOMove(endPos,time);
        }
    }

    public void ShowFinger(Vector2 startPos, Vector2 endPos, float time, bool loop = true)
    {
        gameObject.SetActive(true);
        transform.position = startPos;
        if (loop)
        {
            _tweener =
                transform.DOMove(endPos, time)
                    .SetLoops(-1);
        }
        else
        {
            _tweener =
                transform.DOMove(endPos, time);
        }
    }
    public void ShowRotateFinger(Vector2 pos)
    {
        gameObject.SetActive(true);
        _tempPos = pos;
        // Starting one unit right and one up puts the finger on a circle of radius about 1.41
        // around pos.
        transform.position = pos + new Vector2(1,1) ;
        _isRotate = true;
    }

    public void CloseFinger()
    {
        _tweener.Kill();
        gameObject.SetActive(false);
        _isRotate = false;
    }
}
