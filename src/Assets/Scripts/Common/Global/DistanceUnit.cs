/// <summary>
/// Distance units pixels, inches and centimetres, Pixels being zero.
/// </summary>
public enum DistanceUnit
{
    Pixels,
    Inches,
    Centimeters
}
