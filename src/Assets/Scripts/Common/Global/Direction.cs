/// <summary>
/// The three axes X, Y and Z as zero, one and two.
/// </summary>
public enum Direction
{
    X,
    Y,
    Z
}
