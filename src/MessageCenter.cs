/*
 * A static table from message key to handler list, so it outlives scene loads. Adding the same
 * handler twice makes it run twice, and each removal takes out one copy. Dispatching an unknown
 * key does nothing. Handlers receive the given MessageEntity, or null when none is passed.
 */
using System;
using System.Collections.Generic;
using Handlers = System.Collections.Generic.List<System.Action<MessageEntity>>;

// 消息中心: 按名字注册、移除、派发消息
public static class MessageCenter
{
    private static Dictionary<string, Handlers> _listeners = new Dictionary<string, Handlers>();

    public static void AddMsgListener(string key, Action<MessageEntity> handler)
    {
        Handlers list;
        if (!_listeners.TryGetValue(key, out list))
            _listeners[key] = list = new Handlers();
        list.Add(handler);
    }

    public static void RemoveMsgListener(string key, Action<MessageEntity> handler)
    {
        Handlers list;
        if (_listeners.TryGetValue(key, out list))
            list.Remove(handler);
    }

    public static void DispatchMessage(string key, MessageEntity msg = null)
    {
        Handlers list;
        if (!_listeners.TryGetValue(key, out list))
            return;
        // 复制一份: 处理中可能增删监听
        foreach (Action<MessageEntity> handler in list.ToArray())
            handler(msg);
    }
}
