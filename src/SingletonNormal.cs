using System;
using System.Collections.Generic;

// 普通单例(非组件), 用到时创建
public class SingletonNormal<T> where T : new()
{
    public static T Instance
    {
        get
        {
            object o;
            if (!SingletonNormalStore.Items.TryGetValue(typeof(T), out o))
                SingletonNormalStore.Items[typeof(T)] = o = new T();
            return (T)o;
        }
    }
}

// Instances live in a non-generic class so a domain reload (Host.Reset) clears them too.
static class SingletonNormalStore
{
    public static Dictionary<Type, object> Items = new Dictionary<Type, object>();
}
