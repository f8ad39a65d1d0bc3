using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    private Scrollbar s;
    private bool b = false;
    public float speed = 1;

    void Start()
    {
        s = transform.Find("Scrollbar").GetComponent<Scrollbar>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) { b = true; }
        if (b)
        {
            s.size -= speed * Time.deltaTime;
        }
        // Size is clamped to 0..1 so it reaches exactly 0; this logs every frame while empty.
        if (s.size == 0)
        {          
            Debug.Log("时间到了");
           
        }
    }
    public void AddClovkTime(float time)
    {
        s.size += time;
    }

}
