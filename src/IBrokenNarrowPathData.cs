/// <summary>
/// 断开的 双板路 数据
/// </summary>
public interface IBrokenNarrowPathData : IDoubleNarrowPathData {
    /// <summary>
    /// 断开的 一侧
    /// </summary>
    Side BrokenSide { get; }
}
