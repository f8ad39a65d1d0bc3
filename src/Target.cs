/*
 * Turns a target once a second, starting two seconds after Start, by flipping it about alternate
 * ends. A tap while two dumbbell-tagged colliders overlap it adds time through UIManager and
 * destroys it.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    private int overlapCount;
    private Transform left;
    private Transform right;
    private Vector3 point;
    public float rotation = 2;
    public float speed = 3;
    private bool nextPivotLeft = true;
    private UIManager uiManager;
    void Start()
    {
        uiManager = GameObject.Find("Canvas").GetComponent<UIManager>();
        left = transform.Find("Left");
        right = transform.Find("Right");
        InvokeRepeating("Move", 2, 1);
    }

    void Update()
    {
        // Requires two colliders tagged dumbbell to be inside at the same moment.
        if (overlapCount == 2 && Input.GetMouseButtonDown(0))
        {
            Debug.Log("消除");
            uiManager.AddClockTime(0.2f);
            Destroy(gameObject);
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
        // Turns 2 × 3 = 6 degrees per call; the sign alternates on each call and flips again on
        // each wall hit.
        transform.RotateAround(point, new Vector3(0, 0, 1), rotation * speed);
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
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "dumbbell")
        {
            overlapCount--;
        }
    }
}
