/*
 * Moves a cloud left at its own random speed until it enters a trigger tagged Wall, which destroys
 * it.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour
{
    private float _speed;


    void Start()
    {
        // With float bounds the speed can be any value from 0.5 to 1.
        _speed = Random.Range(0.5f, 1);
    }

    void Update()
    {
        transform.Translate(Vector3.left * Time.deltaTime * _speed);
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if( collision.tag == "Wall")
        {
            Destroy(gameObject);
        }
    }
}
