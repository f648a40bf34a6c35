/// <summary>
/// Fruit kinds with explicit values, None zero and the three fruits one to three.
/// </summary>
public enum FruitType
{
    None   = 0,
    Apple = 1,
    Pineapple = 2,
    Watermelon = 3
}
