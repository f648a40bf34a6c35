/// <summary>
/// Server kinds: Normal is 0 and AppReview is 1.
/// </summary>
public enum ServerType
{
    Normal = 0,
    AppReview = 1
}
