using UnityEngine;

/// <summary>
/// A narrow path pooled and placed like any path, with separate colliders for its left and right
/// boards.
/// </summary>
public interface INarrowPath : IReturnable , IPath{

    /// <summary>
    /// 砖头 路
    /// </summary>
    BrickRoad BrickRoad { get; set; }
    /// <summary>
    /// 左 侧 板路 碰撞器
    /// </summary>
    PathCollider LeftPathCollider { get; }
    /// <summary>
    /// 右侧 板路 碰撞器
    /// </summary>
    PathCollider RightPathCollider { get; }
}
