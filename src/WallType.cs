using UnityEngine;

/// <summary>
/// 墙壁类型
/// </summary>
public enum WallType
{
    /// <summary>
    /// Values start at 1; a default of 0 matches no wall type.
    /// </summary>
    Alternate = 1,
    Parallel = 2,
    Narrow = 3
}
