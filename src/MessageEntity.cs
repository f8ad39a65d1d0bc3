// 消息内容: 关键字和可选参数
public class MessageEntity
{
    public string Key;
    public object[] Value;

    /// <summary>
    /// For a key alone this overload wins over the params one, so Value stays null.
    /// </summary>
    public MessageEntity(string key)
    {
        Key = key;
    }

    public MessageEntity(string key, params object[] value)
    {
        Key = key;
        Value = value;
    }
}
