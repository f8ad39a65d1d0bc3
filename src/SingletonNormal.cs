// 普通单例(非组件), 用到时创建
public class SingletonNormal<T> where T : new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // The first read creates the instance; every later read returns that same object.
            if (_instance == null)
                _instance = new T();
            return _instance;
        }
    }
}
