using UnityEngine;

/// <summary>
/// 坡路 的数据
/// </summary>
public interface IRampPathData : IPathData {
    /// <summary>
    /// 方向
    /// </summary>
    RampDirection Direction { get; set; }
    /// <summary>
    /// 使用的奖励物体位置
    /// </summary>
    PathSettings BonusSettings { get; set; }
    /// <summary>
    /// 奖励数据
    /// </summary>
    BonusData BonusData { get; set; }
}
