/*
 * Drives the player's bar. Each tap makes the other end the pivot and reverses the spin, and
 * holding the button doubles the speed. Once turning has started the bar rotates about that pivot
 * every frame and bounces off walls, and it reports the coins and clocks it collects to the
 * Canvas's Do_UIManager. Do_LevelManager calls StopTurn, ResetTurn and DestroyLastCoin around each
 * attempt.
 */
using UnityEngine;

public class Do_Dumbbell : MonoBehaviour
{
    private Transform left;
    private Transform right;
    private Vector3 point;
    /// <summary>
    /// Degrees per frame before the speed factor; its sign sets the spin direction.
    /// </summary>
    private float rotation = 2;
    private float speed = 1.5f;
    private bool nextPivotLeft = true;
    private bool oncollision;
    private bool isTurning = false;
    private Do_UIManager uiManager;
    private GameObject lastCoin; 

    void Awake()
    {
        uiManager = GameObject.Find("Canvas").GetComponent<Do_UIManager>();
        left = transform.Find("Left");
        right = transform.Find("Right");
        point = right.position;
    }
    void Update()
    {
        Move();
        // isTurning stays false until the first tap, so the bar is still at level start.
        if (isTurning)
        {
            // The step is not scaled by deltaTime: 2 × 1.5 gives 3 degrees per frame, or 6 while
            // the button is held.
            transform.RotateAround(point, new Vector3(0, 0, 1), rotation * speed);
        }
    }

    public void Move()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Arms a single reversal in OnCollisionStay2D for a bar that is already touching a
            // wall when the tap comes.
            oncollision = true;
            isTurning = true;
            rotation = rotation * (-1);
            if (nextPivotLeft)
            {
                point = left.position;
                nextPivotLeft = false;
            }
            else
            {
                point = right.position;
                nextPivotLeft = true;
            }
        }
        if (Input.GetMouseButton(0))
        {
            speed = 3f;
        }
        if (Input.GetMouseButtonUp(0))
        {
            speed = 1.5f;
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Wall")
        {
            // Entering a wall always reverses the spin and disarms the stay reversal.
            rotation = rotation * (-1);
            oncollision = false;
        }
    }
    void OnCollisionStay2D(Collision2D collision)
    {
        // A tap made while resting against a wall reverses the spin once, and oncollision stays
        // false until the next tap.
        if (collision.gameObject.tag == "Wall" && oncollision)
        {
            rotation = rotation * (-1);
            oncollision = false;
        }
    }
    void OnCollisionExit2D(Collision2D collision)
    {
       
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "coin")
        {
            uiManager.AddCoins(1);
            Singleton<AudioManager>.Instance.PlayEffect("吃到金币");
            // Only the last coin taken is kept, for DestroyLastCoin; earlier ones stay deactivated.
            lastCoin = collision.gameObject;
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.tag == "clock")
        {
            Debug.Log("得到闹钟");
            Singleton<AudioManager>.Instance.PlayEffect("吃到时钟");
            // Scrollbar size is clamped to 1, so a clock can at most fill the bar completely.
            uiManager.AddClockTime(1);
            collision.gameObject.SetActive(false);
        }
    }

    public void StopTurn()
    {
        // Stops the turn while isTurning stays true.
        rotation = 0;
    }
    public void ResetTurn()
    {
        // Restores the starting spin and pivot order; speed is left as it is, and the bar stays
        // still until the next tap.
        rotation = 2;
        isTurning = false;
        nextPivotLeft = true;
        point = left.position;
    }
    public void DestroyLastCoin()
    {
        // Leaves the level now: ResetLevel, later in this frame, must not count it.
        if (lastCoin != null)
            lastCoin.transform.SetParent(null);
        Destroy(lastCoin);
    }
}
