/*
 * Turns this sprite green when a target-tagged trigger enters and white when one leaves.
 */
using UnityEngine;

public class dumbbell1 : MonoBehaviour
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
            // Set only on entry, so with two overlapping targets the sprite turns white as soon as
            // either one leaves.
            sprite.color = Color.green;
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "target")
        {
            sprite.color = Color.white;
        }
    }
}
