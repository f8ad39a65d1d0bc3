using UnityEngine;

/// <summary>
/// 马卡龙参数
/// </summary>
public class MacaronArg : MonoBehaviour
{
    /// <summary>
    /// Colour compared between bottles, bottoms and tops to decide a match.
    /// </summary>
    public MacaronColor MacaronColor;
}
