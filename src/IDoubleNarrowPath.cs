/// <summary>
/// A pooled piece of two narrow lanes; each tile is added to its lane and to the piece.
/// </summary>
public interface IDoubleNarrowPath : IReturnable, IPath {
    Tile[] LeftTiles { get; }
    Tile[] RightTiles { get; }
    void AddLeftTile(Tile pTile);
    void AddRightTile(Tile pTile);
}
