// The cake contest's "you passed a friend" pop-up.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the pop-up with the friend's name and score and shows it; a null info leaves it as it was.
/// </summary>
public class CakeRankUpView : MonoBehaviour
{
    public Text friendName;
    public Text friendScore;
    public SingleUIResponse closeBtn;

    public void ShowRankUp(FriendEndlessInfo info)
    {
        if (info == null)
            return;
        friendName.text = info.playerName;
        friendScore.text = info.score.ToString();
        // Closing only hides the view.
        closeBtn.ResetEvent(() => this.Visible(false));
        this.Visible(true);
    }
}
