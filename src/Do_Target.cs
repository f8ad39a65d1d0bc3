/*
 * Turns a target bar by flipping it about alternate ends once a second, starting two seconds after
 * it wakes. A tap while both bar ends overlap it plays effects, adds time and reports the clear to
 * Do_LevelManager. The tap then deactivates the target and restores the color and sprite recorded
 * from the ends.
 */
using UnityEngine;

public class Do_Target : MonoBehaviour
{
	private int overlapCount;
	private Transform left;
	private Transform right;
	private Vector3 point;
	public float rotation = 2;
	public float speed = 3;
	private bool nextPivotLeft = true;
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
		// Each Move call turns the bar one fixed step, rotation × speed = 2 × 3 = 6 degrees, in
		// alternating directions.
		InvokeRepeating("Move", 2, 1);
		levelManager.Settargetcount(targetcount);
	}
	/// <summary>
	/// Do_LevelManager calls this on every level change and retry to reset the remaining count to
	/// this target's targetcount.
	/// </summary>
	public void Settargetcount()
	{
		levelManager.Settargetcount(targetcount);
	}


	void Update()
	{
		// overlapCount counts bar ends now inside the target; 2 means both.
		if (overlapCount == 2 && Input.GetMouseButtonDown(0))
		{
			Singleton<AudioManager>.Instance.PlayEffect("完成一个哑铃");
			GameObject leftParticle = GameObject.Find("PlayerRespawn");
			GameObject rightParticle = GameObject.Find("PlayerRespawn1");
			leftParticle.transform.localPosition = left.transform.position;
			rightParticle.transform.localPosition = right.transform.position;
			leftParticle.GetComponent<ParticleSystem>().Play();
			rightParticle.GetComponent<ParticleSystem>().Play();
			uiManager.AddClockTime(0.2f);
			// When this leaves no targets remaining, Addtargetcount opens the next-level panel.
			levelManager.Addtargetcount();
			gameObject.SetActive(false);
			spritel.color = Color.white;
			spriter.color = Color.white;
			spritel.sprite = pictureL;
			spriter.sprite = pictureR;
			// Cleared so that a reactivated target starts with no overlap counted.
			overlapCount = 0;
		}
	}
	public void Move()
	{
		if (nextPivotLeft)
		{
			rotation = rotation * (-1);
			point = left.position;
			nextPivotLeft = false;
		}
		else
		{
			rotation = rotation * (-1);
			point = right.position;
			nextPivotLeft = true;
		}

		// Pivot and direction toggle on every call, but the turn is applied only while the target
		// is active in the hierarchy.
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
			overlapCount++;
			// Keeps the renderer and sprite of the entering end so Update can restore them after a
			// clear.
			spritel = collision.gameObject.GetComponent<SpriteRenderer>();
			pictureL = spritel.sprite;
		}
		if (collision.gameObject.tag == "dumbbelr")
		{
			overlapCount++;
			spriter = collision.gameObject.GetComponent<SpriteRenderer>();
			pictureR = spriter.sprite;
		}
	}
	void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "dumbbell")
		{
			overlapCount--;
		}
		if (collision.gameObject.tag == "dumbbelr")
		{
			overlapCount--;
		}
	}
}
