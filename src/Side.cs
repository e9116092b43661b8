using System;

/// <summary>
/// 宫殿墙壁 位于左侧或右侧
/// </summary>
[Serializable]
public enum Side
{
    /// <summary>
    /// Values start at 1, so a default of 0 matches neither side.
    /// </summary>
    Left = 1,
    Right = 2
}
