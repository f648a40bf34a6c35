// The game's text outline, Unity's Outline under the game's name.
using UnityEngine.UI;

/// <summary>
/// It derives from Outline, which derives from Shadow, so GetComponent&lt;Outline&gt; and
/// GetComponent&lt;Shadow&gt; both find it.
/// </summary>
public class OutlineBP : Outline
{
}
