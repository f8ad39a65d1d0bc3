/*
 * Turns a bar about one of its ends every frame from the start. Taps make the other end the pivot
 * and reverse the spin, holding the button doubles the speed, and walls reverse it. Coins and
 * clocks are destroyed on contact, and clocks also add time through UIManager.
 */
using UnityEngine;

public class Dumbbell : MonoBehaviour
{
    private Transform left;
    private Transform right;
    private Vector3 point;
    private float rotation = 2;
    private float speed = 1f;
    private bool nextPivotLeft = true;
    private UIManager uiManager;

    void Start()
    {
        uiManager = GameObject.Find("Canvas").GetComponent<UIManager>();
        left = transform.Find("Left");
        right = transform.Find("Right");
        // The right end is the pivot until the first tap, which moves the pivot to the left end.
        point = right.position;
    }

    void Update()
    {
        Move();
        // The step is not scaled by deltaTime: 2 degrees per frame, or 4 while the button is held.
        transform.RotateAround(point, new Vector3(0, 0, 1), rotation * speed);
    }

    public void Move()
    {
        if (Input.GetMouseButtonDown(0))
        {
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
            speed = 2f; 
        }
        if (Input.GetMouseButtonUp(0))
        {
            speed = 1f;
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Wall")
        {
            rotation = rotation * (-1);
        }


    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "coin")
        {
            Debug.Log("得到星星");
            Destroy(collision.gameObject);
        }
        if (collision.gameObject.tag == "clock")
        {
            // Adds one full unit to the scrollbar size, which Scrollbar clamps to 1.
            uiManager.AddClockTime(1);
            Destroy(collision.gameObject);
        }
    }

}
