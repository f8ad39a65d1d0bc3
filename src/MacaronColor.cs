// 马卡龙颜色
public enum MacaronColor
{
    /// <summary>
    /// This is value zero, so an unset MacaronColor field reads as red.
    /// </summary>
    red,
    orange,
    yellow,
    green,
    blue,
    purple,
    pink,
    white,
}
