// 菜式
public enum Dish
{
    /// <summary>
    /// This is value zero, so an unset GameData.CurDish reads as this dish.
    /// </summary>
    三明治,
    油条,
    马卡龙,
    华夫饼,
    蛋挞,
}
