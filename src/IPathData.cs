using UnityEngine;

/// <summary>
/// 路面 数据
/// </summary>
public interface IPathData: ITemplateData<IPathData> {
    /// <summary>
    /// 墙壁的数据
    /// </summary>
    WallData[] WallData { get; }
    /// <summary>
    /// 金币数据
    /// </summary>
    CoinData CoinData { get; }
    /// <summary>
    /// 路面类型
    /// </summary>
    RoadType RoadType { get; set; }
    /// <summary>
    /// 开始位置
    /// </summary>
    Vector3 StartPos { get; set; }
    /// <summary>
    /// 结束位置
    /// </summary>
    Vector3 EndPos { get; set; }
    /// <summary>
    /// 第一个 墙壁
    /// </summary>
    WallData FirstWall { get;}
    /// <summary>
    /// 最后一个 墙壁
    /// </summary>
    WallData LastWall { get;}
    /// <summary>
    /// 存根长度
    /// </summary>
    float Length {get;}
    /// <summary>
    /// 应 使用哪个设置
    /// </summary>
    PathSettings Settings { get; set; }
    /// <summary>
    /// tile的数量
    /// </summary>
    int TileCount { get; }
}
