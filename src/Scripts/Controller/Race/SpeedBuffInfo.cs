/// <summary>
/// Plain record of a speed buff: value, player state, duration and a super-slow flag.
/// </summary>
public class SpeedBuffInfo {
	public float buffValue = 0f;
	public PlayerState buffState = PlayerState.NULL;
	public float duration = 0f;
	public bool isSuperSlow = false;
}
