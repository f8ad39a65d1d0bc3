/*
 * Game state held in memory. Setting Gold also writes it to PlayerPrefs under the key Gold, while
 * reads return only the field.
 */
using UnityEngine;

// 游戏数据
public class GameData
{
    private int _gold;

    // 金币, 设置时存档
    public int Gold
    {
        get { return _gold; }
        set
        {
            _gold = value;
            PlayerPrefs.SetInt("Gold", value);
        }
    }

    public string PlayerName;
    public Dish CurDish;
    public bool IsSelectPlayer;
}
