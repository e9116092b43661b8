/// <summary>
/// 狭窄 路面 数据
/// </summary>
public interface INarrowPathData : IPathData {
    /// <summary>
    /// 将路面 放置 相对于坐标原点的 x 位置
    /// </summary>
    float HorizontalOffset { get; set; }
}
