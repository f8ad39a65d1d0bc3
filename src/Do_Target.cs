using UnityEngine;

/// <summary>
/// Target bar that walks by flipping its pivot once a second; tapping while both bar ends overlap
/// it clears it.
/// </summary>
public class Do_Target : MonoBehaviour
{
	private int index;
	private Transform left;
	private Transform right;
	private Vector3 point;
	public float rotation = 2;
	public float speed = 3;
	private bool bb = true;
	private Do_UIManager uiManager;
	public int targetcount;
	public Do_LevelManager levelManager;
	private SpriteRenderer spritel, spriter;
	private Sprite pictureL, pictureR;

	void Awake()
	{
		uiManager = GameObject.Find("Canvas").GetComponent<Do_UIManager>();
		left = transform.Find("Left");
		right = transform.Find("Right");
		// Steps once a second after a 2 s delay, not every frame.
		InvokeRepeating("Move", 2, 1);
		// levelManager must be assigned in the Inspector before Awake runs.
		levelManager.Settargetcount(targetcount);
	}
	public void Settargetcount()
	{
		levelManager.Settargetcount(targetcount);
	}


	void Update()
	{
		// index counts bar ends now inside the target; 2 means both.
		if (index == 2 && Input.GetMouseButtonDown(0))
		{
			Singleton<AudioManager>.Instance.PlayEffect("完成一个哑铃");
			GameObject pointpaticluleF = GameObject.Find("PlayerRespawn");
			GameObject pointpaticluleN = GameObject.Find("PlayerRespawn1");
			pointpaticluleF.transform.localPosition = left.transform.position;
			pointpaticluleN.transform.localPosition = right.transform.position;
			pointpaticluleF.GetComponent<ParticleSystem>().Play();
			pointpaticluleN.GetComponent<ParticleSystem>().Play();
			uiManager.AddClovkTime(0.2f);
			levelManager.Addtargetcount();
			gameObject.SetActive(false);
			// Restores the colour and sprite each bar end had when it entered.
			spritel.color = Color.white;
			spriter.color = Color.white;
			spritel.sprite = pictureL;
			spriter.sprite = pictureR;
			// A re-enabled target starts with no overlaps counted.
			index = 0;
		}
	}
	public void Move()
	{
		if (bb)
		{
			rotation = rotation * (-1);
			point = left.position;
			bb = false;
		}
		else
		{
			rotation = rotation * (-1);
			point = right.position;
			bb = true;
		}

		// The pivot still alternates on every call, but the turn applies only while active; each
		// step is 2 * 3 = 6 degrees.
		if (gameObject.activeInHierarchy)
		{
			transform.RotateAround(point, new Vector3(0, 0, 1), rotation * speed);
		}
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Wall")
		{
			rotation = rotation * (-1);
		}
		if (collision.gameObject.tag == "dumbbell")
		{
			index++;
			// "dumbbell" and "dumbbelr" tag the two bar ends; their renderer and sprite are kept
			// for the restore.
			spritel = collision.gameObject.GetComponent<SpriteRenderer>();
			pictureL = spritel.sprite;
		}
		if (collision.gameObject.tag == "dumbbelr")
		{
			index++;
			spriter = collision.gameObject.GetComponent<SpriteRenderer>();
			pictureR = spriter.sprite;
		}
	}
	void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "dumbbell")
		{
			index--;
		}
		if (collision.gameObject.tag == "dumbbelr")
		{
			index--;
		}
	}
}
