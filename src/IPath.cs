/// <summary>
/// 变化的 路面 的 模版的 值
/// </summary>
public interface IPath : IReturnable {
    /// <summary>
    /// Template values this path instance is laid out from.
    /// </summary>
    IPathData PathData { get; set; }
    PathCollider Collider { get; set; }
    LevelObjectsMgr Manager { get; set; }
    IReturnable[] AllChildren { get; }
    Tile[] Tiles { get; }
    Coin[] Coins { get; }
    EdgeCollider[] EdgeColliders { get; }
    float FurthestZ { get; }
    float NearestZ { get; }
    /// <summary>
    /// Adders for the child objects exposed by the array properties above.
    /// </summary>
    void AddTile(Tile pTile);
    void AddCoin(Coin pCoin);
    void AddEdgeCollider(EdgeCollider pCollider);
    /// <summary>
    /// Turns child colliders on or off according to pEnabled.
    /// </summary>
    void SetColliderOnChildren(bool pEnabled);
    void Enter();
}
