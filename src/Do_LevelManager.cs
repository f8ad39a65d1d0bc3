/*
 * Tracks the active level object, its remaining target count and its children's start positions,
 * and saves the level index in PlayerPrefs. Do_Target reports each cleared target through
 * Addtargetcount. When none remain, that call shows the next-level panel, stops the time bar and
 * the player's bar, and may show an ad. On a level change, ResetLevel captures the start positions
 * that AgainLevel then restores, and AgainLevel also resets the bar and reloads the target count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Do_LevelManager : MonoBehaviour
{
	public GameObject[] Do_Level;
	public int index;
	private int targetcount;
	private int fullTargetCount;
	public GameObject[] nextLevelUI;
	private Vector3[] startPositions;
	public Text t;
	public int maxLevel;
	public Do_BG bg;
	void Start()
	{
		index = PlayerPrefs.GetInt("Do_Level");
		// Example: a saved index of 3 sets maxLevel to 4, and NextLevel can move to 4 once. After
		// that, 4 < 4 fails until clearing level 4 raises maxLevel to 5.
		maxLevel = index + 1;
		Do_Level[index].SetActive(true);
		t.text = (index + 1).ToString();
		ResetLevel();
	}

	void Update()
	{
	}
	public void Settargetcount(int count)
	{
		targetcount = count;
		fullTargetCount = count;
	}

	public void Addtargetcount()
	{
		// The count set through Settargetcount drops by one for each cleared target, and reaching
		// 0 finishes the level.
		targetcount--;
		if (targetcount <= 0)
		{
			Debug.Log("通关声音");
			nextLevelUI[0].SetActive(true);
			// The panel's parent carries Do_UIManager, and speed 0 stops the time bar from
			// draining.
			nextLevelUI[0].transform.parent.gameObject.GetComponent<Do_UIManager>().Setspeed(0);
			if (maxLevel <= index + 1)
			{
				maxLevel = index + 1;
			}
			StopDumbbell();
			//偶数关卡弹广告
			if ((index + 1) % 2 == 0)
			{
				Debug.Log("哑铃游戏偶数关卡弹出广告");
				Singleton<UI_ShowAd>.Instance.Show(true);
			}
		}
	}

	//下一关
	public void NextLevel()
	{
		if (index < maxLevel)
		{
			// Puts the level being left back into its start layout before it is hidden.
			if (startPositions != null)
			{
				AgainLevel();
			}
			Do_Level[index].SetActive(false);
			if (index <= 13)
			{
				index++;
			}
			t.text = (index + 1).ToString();
			// Saved so that Start reopens this level next time.
			PlayerPrefs.SetInt("Do_Level", index);
			Do_Level[index].SetActive(true);
			nextLevelUI[0].SetActive(false);
			startPositions = null;
			DestroyLastCoin();
			// Start positions of the new level must be captured here, before AgainLevel reads them.
			ResetLevel();
			ResetDumbbellAndTarget();
			AgainLevel();
		}
	}
	//上一关
	public void LastLevel()
	{
		if (startPositions != null)
		{
			AgainLevel();
		}
		Do_Level[index].SetActive(false);
		if (index >= 1)
		{
			index--;
		}
		t.text = (index + 1).ToString();
		PlayerPrefs.SetInt("Do_Level", index);
		Do_Level[index].SetActive(true);
		nextLevelUI[0].SetActive(false);
		startPositions = null;
		DestroyLastCoin();
		ResetLevel();
		ResetDumbbellAndTarget();
		AgainLevel();
	}
	//重新开始
	public void AgainLevel()
	{
		bg.SetBg();
		// fullTargetCount keeps the full count, so a retry needs every target again.
		targetcount = fullTargetCount;
		for (int i = 0; i < Do_Level[index].transform.childCount; i++)
		{
			Do_Level[index].transform.GetChild(i).gameObject.SetActive(true);
			// startPositions must hold one entry per child, in child order, captured by ResetLevel
			// for this level.
			Do_Level[index].transform.GetChild(i).transform.position = startPositions[i];
			Do_Level[index].transform.GetChild(i).transform.rotation = Quaternion.identity;
		}
		ResetDumbbellAndTarget();
	}
	public void ResetDumbbellAndTarget()
	{
		// Each level object needs children named Dumbbell and target that carry these components.
		Do_Level[index].transform.Find("Dumbbell").GetComponent<Do_Dumbbell>().ResetTurn();
		Do_Level[index].transform.Find("target").GetComponent<Do_Target>().Settargetcount();
	}
	public void DestroyLastCoin()
	{
		Do_Level[index].transform.Find("Dumbbell").GetComponent<Do_Dumbbell>().DestroyLastCoin();
	}
	public void StopDumbbell()
	{
		Do_Level[index].transform.Find("Dumbbell").GetComponent<Do_Dumbbell>().StopTurn();
	}
	//获取物体的位置数组
	public void ResetLevel()
	{
		// One entry per direct child, in child order, taken from world positions.
		startPositions = new Vector3[Do_Level[index].transform.childCount];

		for (int i = 0; i < Do_Level[index].transform.childCount; i++)
		{
			startPositions[i] = Do_Level[index].transform.GetChild(i).transform.position;
		}
	}
}
