/// <summary>
/// Path data carrying a flag for whether its walls are reversed.
/// </summary>
public interface IReversedPathData : IPathData {
    bool IsWallReversed { get; set; }
}
