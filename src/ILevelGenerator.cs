using UnityEngine;

/// <summary>
/// Builds level data between two points, optionally following a given section template.
/// </summary>
public interface ILevelGenerator {
    /// <summary>
    /// 生成 关卡模型 数据
    /// </summary>
    LevelData GenerateData(Vector3 pStartPos, Vector3 pEndPos);
    /// <summary>
    /// 生成 关卡模型 数据
    /// </summary>
    LevelData GenerateData(Vector3 pStartPos, Vector3 pEndPos, LevelSection[] pTemplate);
    /// <summary>
    /// 每条路面 间距
    /// </summary>
    float DistanceBetweenPaths { get; set; }
    /// <summary>
    /// 替换最开始处 的 板路
    /// </summary>
    void ReplaceStartRampPath();
}
