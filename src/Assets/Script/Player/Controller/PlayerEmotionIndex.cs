// The emotion faces a rabbit shows (PlayerEmotion.ShowEmotion's emotionType); 7 is the idle face, as
// CreatePlayerScene and PlayerEmotion show it.
public enum PlayerEmotionIndex
{
    IDLE = 7
}
