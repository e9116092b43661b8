using System;

/// <summary>
/// Values are distinct powers of two, so they can be combined as flags; none equals 0.
/// </summary>
[Serializable]
public enum RoadType
{
    /// <summary>
    /// 正常 板路
    /// </summary>
    Normal = 2,
    /// <summary>
    /// 狭窄 板路
    /// </summary>
    Narrow = 4,
    /// <summary>
    /// 坡型 板路
    /// </summary>
    Ramp = 8,
    /// <summary>
    /// 双重 子弹路 
    /// 使用 于关卡 快速生成 算法中，无法计算出具体类型时使用
    /// </summary>
    DoubleNarrow = 16,
    /// <summary>
    /// 没有板路的 狭窄路面
    /// </summary>
    BrokenNarrow = 32
}
