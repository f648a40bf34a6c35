/// <summary>
/// Pairs an attribute id with an integer value and its countType code.
/// </summary>
public struct AttributeBase
{
    public int id;
    //1-直接数值，2-万分比
    public int countType;
    public int value;
}
