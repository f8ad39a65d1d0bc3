// 公共类型
public class Common_Type
{
    // 移动方向
    public enum MoveType
    {
        up,
        down,
        left,
        right,
        LeftUpToRightDown,
        /// <summary>
        /// Tips_Touch.Dir reaches this value only through its default case.
        /// </summary>
        RightUpToLeftDown,
    }
}
