/// <summary>
/// Double 板路模版数据
/// </summary>
public interface IDoubleNarrowPathData : IPathData {
    /// <summary>
    /// 相.对.x 左 板路 角度
    /// </summary>
    float LeftOffset { get; set; }
    /// <summary>
    /// 相.对.x 右 板路 角度
    /// </summary>
    float RightOffset { get; set; }
    /// <summary>
    /// 左 板路 tile 数量
    /// </summary>
    int LeftTileCount { get; }
    /// <summary>
    /// 右 板路 tile 数量
    /// </summary>
    int RightTileCount { get; }
    /// <summary>
    /// 左板路 的 长度
    /// </summary>
    float LeftLength { get; }
    /// <summary>
    /// 右板路 长度
    /// </summary>
    float RightLength { get; }
    /// <summary>
    /// 左板路 金币 数据
    /// </summary>
    CoinData LeftCoinData { get; set; }
    /// <summary>
    /// 右板路 金币 数据
    /// </summary>
    CoinData RightCoinData { get; set; }
}
