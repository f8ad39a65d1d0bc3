/*
 * Uses Singleton<T>'s lookup and marks the instance's GameObject DontDestroyOnLoad on every read,
 * so it survives scene loads.
 */
using UnityEngine;

// 跨场景单例: 同场景单例, 但切换场景不销毁
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get
        {
            T instance = Singleton<T>.Instance;
            DontDestroyOnLoad(instance.gameObject);
            return instance;
        }
    }
}
