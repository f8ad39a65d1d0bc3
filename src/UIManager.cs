/*
 * Drains a scrollbar time bar from the first tap and lets pickups refill it; once the bar is
 * empty, this only logs a message each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    private Scrollbar timeBar;
    private bool isTiming = false;
    public float speed = 1;

    void Start()
    {
        timeBar = transform.Find("Scrollbar").GetComponent<Scrollbar>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) { isTiming = true; }
        if (isTiming)
        {
            timeBar.size -= speed * Time.deltaTime;
        }
        // Scrollbar size is clamped at 0, so this holds on every frame once the bar has drained.
        if (timeBar.size == 0)
        {          
            Debug.Log("时间到了");
           
        }
    }
    public void AddClockTime(float time)
    {
        timeBar.size += time;
    }

}
