/*
 * After CreateRole is called, spawns a character every seven seconds at either the left or the
 * right point. The prefab always differs from the one before it, and left-side spawns are mirrored
 * horizontally.
 */
using UnityEngine;

public class CreatePlayer : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _players;

    [SerializeField]
    private Transform _leftPoint;
    [SerializeField]
    private Transform _rightPoint;

    private int _preNum;
    private int _randomNum;
    public void CreateRole()
    {
        InvokeRepeating("CreatePlayerAtPoint", 0, 7);
    }

    private void CreatePlayerAtPoint()
    {
        do
        {
            // Keeps the last pick, and the loop draws again until the new pick differs from it;
            // because _randomNum starts at 0, the first spawn never uses index 0.
            _preNum = _randomNum;
            _randomNum = Random.Range(0, _players.Length);
        } while (_preNum == _randomNum);
        
        GameObject player = Instantiate(_players[_randomNum]);

        int randomDir = Random.Range(0, 2);
        if (randomDir == 0)
        {
            //在左边生成
            player.transform.SetParent(_leftPoint, false);
            player.transform.position = _leftPoint.position;
            player.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            //在右边生成
            player.transform.SetParent(_rightPoint, false);
            player.transform.position = _rightPoint.position;
        }
    }
}
