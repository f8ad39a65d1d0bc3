/*
 * Drives a multi-phase upward drag in which each PhaseData entry shows its touch object and an
 * up-arrow tip, and the player drags upward until the accumulated distance reaches that phase's
 * MoveLength. Play begins on StartMessage, or in Start when StartMessage is empty. Each finished
 * phase dispatches "BakeMove" keyed by its DoneMessage and opens the next phase; after the last
 * one, DoneMessage is dispatched and the state stays wait.
 */
using MoveType = Common_Type.MoveType;
using State = Common_Item.State;
using UnityEngine;

public class BakeCtrl : Common_Item
{
	/// <summary>
	/// 烘焙拖拽控制器
	/// </summary>

	public string StartMessage;                       //开始消息
	public string DoneMessage;                        //完成消息
	public BakePhaseData[] PhaseData;                 //每一阶段的数据信息
	private Vector2 _startPos = Vector2.zero;         //起点
	private Vector2 _lastPos = Vector2.zero;          //结束点
	private float _curMoveLength;                     //当前拖拽的长度
	private int _index;                               //当前的步骤
	public Color TipColor = Color.white;              //当前提示图标的颜色
 
	//初始化
	void Awake()
	{
		//添加消息的接收
		MessageCenter.AddMsgListener(StartMessage, OnStart);
	}

	//删除消息
	void OnDestroy()
	{
		//删除消息
		MessageCenter.RemoveMsgListener(StartMessage, OnStart);
	}

	void Start()
	{
		// With no start message there is nothing to wait for, so the first phase opens
		// immediately.
		if (string.IsNullOrEmpty(StartMessage))
		{
			OnStart(null);
		}
	}

	private void OnStart(MessageEntity me)
	{
		// A start message that arrives during a drag or after completion does nothing.
		if (state != State.idle)
		{
			return;
		}
		_curMoveLength = 0;
		objTouch = PhaseData[_index].objTouch;
		objTouch.SetActive(true);
		state = State.idle;

		Tips_Touch.Instance.SetColor(TipColor);
		Tips_Touch.Instance.Show(PhaseData[_index].objTouch.transform.position, MoveType.up);
	}

	/// <summary>
	/// 鼠标点中
	/// </summary>
	public override void TouchDown()
	{
		_startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		state = State.touch;
		Debug.Log("点中");
	}

	/// <summary>
	/// 更新拖拽过程
	/// </summary>
	public override void UpdateTouch()
	{
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Vector2 curMovePos = mousePos - _startPos;

		BakePhaseData data = PhaseData[_index];

		if (curMovePos.y > 0f)
		{
			// After a release, upward movement only counts while the pointer is above the height
			// where the button was released.
			if (_lastPos != Vector2.zero)
			{
				if (mousePos.y > _lastPos.y)
				{
					_curMoveLength += Mathf.Abs(curMovePos.y);
				}
			}
			else
			{
				_curMoveLength += Mathf.Abs(curMovePos.y);
			}
		}

		if (_curMoveLength >= data.MoveLength)
		{
			Debug.Log("移动完");
			_curMoveLength = 0;
			Tips_Touch.Instance.Close();

			//发送完成指定步骤的完成消息
			if (!string.IsNullOrEmpty(data.DoneMessage))
				MessageCenter.DispatchMessage("BakeMove", new MessageEntity(data.DoneMessage));

			_index++;
			//是否超出数组长度
			if (_index >= PhaseData.Length)
			{
				Debug.Log("全部步骤完成");
				MessageCenter.DispatchMessage(DoneMessage, null);
				state = State.wait;
			}
			else //进入下一个阶段
			{
				objTouch = PhaseData[_index].objTouch;
				objTouch.SetActive(true);

				// Clearing _lastPos lets the new phase count upward movement from any height.
				_lastPos = Vector2.zero;
				state = State.idle;
				Tips_Touch.Instance.Show(PhaseData[_index].objTouch.transform.position, MoveType.up);
			}
		}
		// _startPos follows the mouse every frame, so curMovePos is only this frame's movement;
		// going from y 0 to 0.2 and then to 0.5 adds 0.2 and then 0.3.
		_startPos = mousePos;
		//鼠标松开，当作一次拖拽完成，需要再次点击再来拖拽
		if (Input.GetMouseButtonUp(0) && state != State.wait)
		{
			// The release position becomes the height threshold for the next drag.
			_lastPos = mousePos;
			state = State.idle;
		}
	}
}
