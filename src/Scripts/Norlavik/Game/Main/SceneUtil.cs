/// <summary>
/// 场景切换用到的数据
/// </summary>
public class SceneUtil
{
    // The scene the loading scene is taking the game to ("GameLogin", "GameDemo", ...), set by whoever starts the change.
    public static string TARGET_SCENE = string.Empty;
}
