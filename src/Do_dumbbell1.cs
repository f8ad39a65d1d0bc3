/*
 * Marks one bar end against targets: it plays a sound on entering a target-tagged trigger, stays
 * green while inside and turns white on leaving.
 */
using UnityEngine;

public class Do_dumbbell1 : MonoBehaviour
{
    private SpriteRenderer sprite;
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "target")
        {
            Singleton<AudioManager>.Instance.PlayEffect("哑铃一端触发");
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "target")
        {
            sprite.color = Color.white;
        }
    }
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "target")
        {
            // Runs on every physics step while inside, so any color reset made during the overlap
            // is overwritten on the next step.
            sprite.color = Color.green;
        }
    }
}
