/// <summary>
/// 位置
/// </summary>
public enum Position
{
    /// <summary>
    /// 在上面
    /// </summary>
    Top = 1,
    /// <summary>
    /// 在下面
    /// </summary>
    Bottom = 2
}
