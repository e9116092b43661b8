/// <summary>
/// A double lane piece whose broken lane ends at BrokenPathCollider.
/// </summary>
public interface IBrokenNarrowPath : IDoubleNarrowPath {
    PathCollider BrokenPathCollider { get; set; }
}
