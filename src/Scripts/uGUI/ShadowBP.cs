// The game's text shadow, Unity's Shadow under the game's name.
using UnityEngine.UI;

/// <summary>
/// It derives from Shadow, so GetComponent&lt;Shadow&gt; also finds this component.
/// </summary>
public class ShadowBP : Shadow
{
}
