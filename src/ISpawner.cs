/// <summary>
/// Reset recycles everything and restarts the index; Begin and Stop only start or halt spawning.
/// </summary>
public interface ISpawner {
    /// <summary>
    /// 生成 所有 能生成的 物件（设计器专用）
    /// </summary>
    void CreateObjects();
    /// <summary>
    /// 回收 所有 物体，并且重置 索引
    /// </summary>
    void Reset();
    /// <summary>
    /// 开始生成
    /// </summary>
    void Begin();
    /// <summary>
    /// 停止生成
    /// </summary>
    void Stop();
}
