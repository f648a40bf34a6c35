/// <summary>
/// Which 3D UI camera is meant: home UI (0) or pop-up UI (1).
/// </summary>
public enum UICamera3DType
{
    HomeUI,
    PopUI
}
