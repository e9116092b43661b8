/// <summary>
/// Where a brick road lies on its narrow path.
/// </summary>
public enum BrickRoadSide
{
    LEFT,
    RIGHT,
    CENTER
}
