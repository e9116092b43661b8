/// <summary>
/// 有墙壁的 路面
/// 继承 此方法，可使用 杂物
/// </summary>
public interface IPathWithWalls : IReturnable , IPath{
    /// <summary>
    /// Walls are added one by one and animated together.
    /// </summary>
    Obstacle[] Walls { get;}
    void AddWall(Obstacle pWall);

    /// <summary>
    /// 播放 墙壁 动画
    /// </summary>
    void PlayWallAnimation();
}
