/*
 * Each closed type Singleton<T> has its own cached field. When no T is in the scene, a new
 * GameObject named after T is made to hold one.
 */
using UnityEngine;

// 场景单例: 先找场景里的, 没有就新建一个(随场景销毁)
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // 已销毁的也当作没有
            if (_instance == null)
                _instance = FindObjectOfType<T>();
            if (_instance == null)
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }
}
