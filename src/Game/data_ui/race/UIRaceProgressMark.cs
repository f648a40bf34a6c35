/*
 * Positions a race progress marker along a 250-unit horizontal track by changing only its anchored
 * x, and fills the marker with the racer's player icon. Init spawns the icon as a child, shows or
 * hides the QQ blue-diamond name for the local player, and caches the RectTransform and a starting
 * position with x set to 0. UpdatePos (waypoint progress) or UpdatePos4Endless (distance) then
 * rewrite x and keep the cached y. Start does the same caching, but only if Init has not already
 * done it.
 */
using System;
using UnityEngine;

public class UIRaceProgressMark : MonoBehaviour
{
    private Vector2 _markPos;
    private const float TrackWidth = 9;
    public UnityEngine.UI.Text blueVipName;
    /// <summary>
    /// Divisor in UpdatePos; it has to be set to a nonzero waypoint count before the first call.
    /// </summary>
    public int totalWpCount;
    private RectTransform _rectTransform;
    private float _posX = TrackWidth;

    public BlueVipIcon blueVipIcon;

    private int _oldRank = 1;

    /// <summary>
    /// Distance that maps to the full 250 units in UpdatePos4Endless; it has to be nonzero.
    /// </summary>
    public float targetDist;

    // Use this for initialization
    void Start()
    {
        // Skips caching when Init has already run, so Start does not overwrite Init's values.
        if (_rectTransform == null)
        {
            _rectTransform = gameObject.GetComponent<RectTransform>();
            _markPos = _rectTransform.anchoredPosition;
            // Zeroing x puts the mark at the left end of the track, while y keeps its layout
            // value.
            _markPos.x = 0;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(RacePlayerInfo racePlayerInfo)
    {

        UnityEngine.Object prefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("2D/Player_Icon", true);
        GameObject playerIcon = (GameObject)(UnityEngine.Object.Instantiate(prefab));
        UIPlayerIconItem iconItem = playerIcon.GetComponent<UIPlayerIconItem>();
        iconItem.SetContent(racePlayerInfo.playerIcon, racePlayerInfo.playerId, racePlayerInfo.playerVip, null);
        // The blue-diamond name is used only on the QQ publisher and only for the local player; on
        // other publishers the icon is hidden.
        if (GameManager.publisher == Publisher.QQClient)
        {
            // 显示qq蓝钻
            if (racePlayerInfo.isPlayer && blueVipIcon != null)
            {
                var blueVipInfo = QQBP.getInstance().QQUserInfo.blueVipInfo;
                // The name label is shown only for blue VIP users, but its text is set either way.
                ExtensionFunction.Visible(blueVipName, blueVipInfo.isBlueVip);
                blueVipName.text = racePlayerInfo.playerName;
                blueVipIcon.SetContent(QQBP.getInstance().QQUserInfo.blueVipInfo);
            }
        }
        else
        {
            ExtensionFunction.Visible(blueVipIcon, false);
        }
        var iconTransfrom = playerIcon.GetComponent<RectTransform>();
        uGUIPlayTool.SetRectParentFrame(playerIcon.transform, this.transform, false);
        // Centres the icon on the mark once it has been reparented.
        iconTransfrom.anchoredPosition = Vector2.zero;


        _rectTransform = gameObject.GetComponent<RectTransform>();
        _markPos = _rectTransform.anchoredPosition;
        _markPos.x = 0;
    }


    public void UpdateRank(int rank)
    {

    }

    public void UpdatePos(int curWpIndex)
    {
        // The 1f makes the division floating point; with integer division the mark would stay at 0
        // until the last waypoint. Example: waypoint 3 of 12 gives 3/12*250 = 62.5.
        _markPos.x = 1f * curWpIndex / totalWpCount * 250f;
        _rectTransform.anchoredPosition = _markPos;
    }

    public void UpdatePos4Endless(float dist)
    {
        // Example: dist 400 with targetDist 800 gives 125. The value is not clamped, so a distance
        // past the target places the mark beyond 250.
        _markPos.x = dist / targetDist * 250f;
        _rectTransform.anchoredPosition = _markPos;

    }


}
