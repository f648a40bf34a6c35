/// <summary>
/// None is 0, so an unset field means no canvas animation.
/// </summary>
public enum CanvasAnimatorType
{
    None,
    PopFade,//弹出淡出
    NormalFade//渐变淡出
}
