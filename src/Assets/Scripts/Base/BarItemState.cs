/// <summary>
/// Three states for a bar item, Normal being the default zero.
/// </summary>
public enum BarItemState {
    Normal,
    Gain,
    Already
}
