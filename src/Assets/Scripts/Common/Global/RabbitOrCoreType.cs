/// <summary>
/// Whether something is a rabbit, a core, or neither (None is 0).
/// </summary>
public enum RabbitOrCoreType
{
    None,
    Rabbit,
    Core
}
