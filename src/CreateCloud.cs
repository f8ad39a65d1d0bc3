/*
 * Spawns one random cloud prefab under a parent every five seconds, starting at once, placed at a
 * random offset from that parent. Prefabs at even array indices are drawn at half opacity.
 */
using UnityEngine;

public class CreateCloud : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _clouds;
    [SerializeField]
    private Transform _cloudParent;
    void Start()
    { 
        InvokeRepeating("SetCloudMove", 0, 5);
    }

    private void SetCloudMove()
    {
        // The integer overload excludes its upper bound, so any index of _clouds can come up.
        int randomNum = Random.Range(0, _clouds.Length);

        GameObject cloud =  Instantiate(_clouds[randomNum]);
        cloud.transform.SetParent(_cloudParent);
        cloud.transform.position = _cloudParent.position + new Vector3(Random.Range(-6,2),Random.Range(0.5f,4.5f),0);

        if (randomNum % 2 == 0)
        {
            cloud.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
        }
    }
    }
