/// <summary>
/// 池 组 的 接口，管理 关于 此接口的 所有 物件
/// </summary>
/// <typeparam name="T"></typeparam>
public interface IPoolPackage<T> {

    /// <summary>
    /// 创建 物件（批量）
    /// </summary>
    /// <param name="pCount"></param>
    void Create(int pCount, T pTemplate);
    /// <summary>
    /// 回收一个物件（之前没创建出来的物件，丢进来的，直接销毁掉）
    /// </summary>
    /// <param name="pObject"></param>
    void Recycle(T pObject);
    /// <summary>
    /// 回收 所有
    /// </summary>
    void Clear();
    /// <summary>
    /// 得到一个 物件（如果不存在，则创建出来）
    /// </summary>
    /// <returns>物件</returns>
    T GetNewObject();
    /// <summary>
    /// 得到 正在使用的 对象
    /// </summary>
    /// <returns>The used objects.</returns>
    T[] GetUsedObjects();
    /// <summary>
    /// 得到未使用的对象
    /// </summary>
    /// <returns>The un used objects.</returns>
    T[] GetUnUsedObjects();
    /// <summary>
    /// 所有对象
    /// </summary>
    /// <returns></returns>
    T[] GetAllObjects();
    /// <summary>
    /// 池内物件的数量
    /// </summary>
    int Count { get; }
    /// <summary>
    /// 正在使用的 数量
    /// </summary>
    int CountInUsing { get; }
}
