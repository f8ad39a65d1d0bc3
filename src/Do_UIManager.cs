/*
 * Runs the level's time bar and coin counter. The bar drains from the first tap, and when it
 * empties this shows the retry panel, stops the bar, plays a sound and shows an ad, once per
 * attempt. The next, previous and retry buttons route to Do_LevelManager and each one refills the
 * bar. Clocks and cleared targets add time through AddClockTime.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Do_UIManager : MonoBehaviour
{
    private Scrollbar timeBar;
    private bool isTiming = false;
    public float speed = 1;
    private Animator animator;
	public Button nextLevelbtn;
	public Button againLevelbtn;
	public Button next, last;
	//关卡管理
	private Do_LevelManager level;
	//失败后弹出的重新开始界面
	private GameObject againLevel;
	private Text coinText;
	private int coins, savedCoins;
	//是否已经弹出失败界面
	private bool _isFail;

	void Start()
    {
		coinText = transform.Find("Text").GetComponent<Text>();
		againLevel = transform.Find("AgainLevel").gameObject;
		timeBar = transform.Find("Scrollbar").GetComponent<Scrollbar>();
        animator = GameObject.Find("Camera").GetComponent<Animator>();
		level = GameObject.Find("Level").GetComponent<Do_LevelManager>();

		nextLevelbtn.onClick.AddListener(() => { NextLevelbtn(); });
		againLevelbtn.onClick.AddListener(() => { AgainLevelbtn(); });
		savedCoins = PlayerPrefs.GetInt("Do_coin");
		coins = savedCoins;
		coinText.text = coins.ToString();
		next.onClick.AddListener(() => { NextLevelbtn(); });
		last.onClick.AddListener(() => { LastLevelbtn(); });
	}

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) { isTiming = true; }
        if (isTiming)
        {
            timeBar.size -= speed * Time.deltaTime;
        }

        // Scrollbar size is clamped at 0, so the exact comparison is met once the bar is empty,
        // and _isFail limits the failure to once per attempt.
        if (timeBar.size == 0 && !_isFail)
		{
			againLevel.SetActive(true);
			level.StopDumbbell();
			Singleton<AudioManager>.Instance.PlayEffect("失败");
			Debug.Log("哑铃游戏失败弹出广告");
			Singleton<UI_ShowAd>.Instance.Show(true);
			_isFail = true;
		}
		ComingTime();

    }
    public void ComingTime()
    {
        // Trigger and heartbeat fire once, on the frame the draining bar passes 0.25.
        if (timeBar.size < 0.25f && timeBar.size + speed * Time.deltaTime >= 0.25f)
        {
            animator.SetTrigger("Camera");
			//播放心率快的声音
			Singleton<AudioManager>.Instance.PlayEffect("心跳");

		}
	}
    public void AddClockTime(float time)
    {
        timeBar.size += time;
    }

    public void Setspeed(float newSpeed)
    {
        speed = newSpeed;
    }
    public void NextLevelbtn()
    {
		// coins counts this run, savedCoins the saved total; advancing commits coins, a retry rolls
		// back to savedCoins.
		savedCoins = coins;
		PlayerPrefs.SetInt("Do_coin", savedCoins);
		timeBar.size = 1f;
        isTiming = false;
        // Also undoes the 0 set when a level is cleared; at 0.05 a full bar drains in 20 seconds.
        Setspeed(0.05f);
		level.NextLevel();
		_isFail = false;
	}
    public void LastLevelbtn()
    {
		timeBar.size = 1f;
		isTiming = false;
		Setspeed(0.05f);
		level.LastLevel();
		_isFail = false;
	}
    public void AgainLevelbtn()
	{
		coins = savedCoins;
		coinText.text = coins.ToString();
		// Speed is left unchanged, so a retry drains at the rate set by the last level button.
		isTiming = false;
		timeBar.size = 1f;
		againLevel.SetActive(false);
		level.AgainLevel();
		_isFail = false;
    }
	public void AddCoins(int count)
	{
		// maxLevel goes past index + 1 only after LastLevel steps back, so coins taken while
		// replaying an earlier level are not added.
		if (level.maxLevel <= level.index + 1)
		{
			coins += count;
			coinText.text = coins.ToString();
		}
	}
	//返回游戏入口界面
	public void Back()
	{
		Singleton<AudioManager>.Instance.PlayEffect("按钮");
		SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
	}
}
