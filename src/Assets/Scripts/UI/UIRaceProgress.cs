/*
 * Draws a race progress fill 250 units wide, plus one marker per racer taken from RaceManager's
 * player list. Init for lap races, or Init4Endless, must run before any update, since they assign
 * each player's progressMark and reset the fill to zero. Updates then scale the fill from absolute
 * waypoint progress or endless distance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRaceProgress : MonoBehaviour {
    private float _barWidth = 250f;
    public Image imgPlayerProgress;
    public UIRaceProgressMark[] markArr;

    private float _curDist;

    private Vector2 _playerProgressSize;

    private int _totalWpCount;
    private int _wpCountPerLoop;

    public void Init(int loop, int totalWpCount) {
        // markArr needs at least as many entries as there are racers.
        for (var i = 0; i < this.markArr.Length; i++) {
            this.markArr[i].gameObject.SetActive(false);
        }

        var playerList = SingletonBase<RaceManager>.getInstance().racePlayerList;
        for (var i = 0; i < playerList.Count; i++) {
            this.markArr[i].gameObject.SetActive(true);
            var racePlayerInfo = SingletonBase<RaceManager>.getInstance().racePlayerList[i];
            if (racePlayerInfo.isPlayer) {
                var isShowText = false;
                if (playerList.Count > 1) {
                    isShowText = true;
                }
                this.markArr[i].Init(racePlayerInfo);
            } else {
                this.markArr[i].Init(racePlayerInfo);
            }
            // Totals cover every lap, so markers and fill share one absolute scale.
            this.markArr[i].totalWpCount = totalWpCount * loop;
            racePlayerInfo.progressMark = this.markArr[i];
        }
        this._totalWpCount = totalWpCount * loop;
        this._wpCountPerLoop = totalWpCount;
        this._playerProgressSize = this.imgPlayerProgress.rectTransform.sizeDelta;
        this._playerProgressSize.x = 0;
        this.imgPlayerProgress.rectTransform.sizeDelta = this._playerProgressSize;
    }

    public void UpdatePlayerProgress(RacePlayerInfo racePlayerInfo, int curWpIndex, int wpLoopCount) {
        // Turns a lap-relative index into an absolute one. With 20 waypoints per loop, lap 3 and
        // index 5 give 45 of 60, a fill of 187.5.
        if (wpLoopCount > 1) {
            curWpIndex += (wpLoopCount - 1) * this._wpCountPerLoop;
        }
        if (racePlayerInfo.isPlayer) {
            // Only the local player moves the fill; every racer moves their own marker.
            this._playerProgressSize.x = 1f * curWpIndex / this._totalWpCount * this._barWidth;
            this.imgPlayerProgress.rectTransform.sizeDelta = this._playerProgressSize;
        }
        racePlayerInfo.progressMark.UpdatePos(curWpIndex);
    }

    /// <summary>
    /// 更新无限式跑道的长度
    /// </summary>
    /// <param name="dist">Dist.</param>
    public void Init4Endless(float dist) {
        var racePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        for (var i = 0; i < this.markArr.Length; i++) {
            this.markArr[i].gameObject.SetActive(false);
        }
        this.markArr[0].gameObject.SetActive(true);

        this.markArr[0].Init(racePlayerInfo);

        racePlayerInfo.progressMark = this.markArr[0];

        this._playerProgressSize = this.imgPlayerProgress.rectTransform.sizeDelta;
        this._playerProgressSize.x = 0;
        this.imgPlayerProgress.rectTransform.sizeDelta = this._playerProgressSize;

        this.UpdateEndlessDist(dist);
    }

    public void UpdateEndlessDist(float dist) {
        this._curDist = dist;
        this.markArr[0].targetDist = dist;
    }

    public void UpdateEndlessProgress(RacePlayerInfo racePlayerInfo) {
        // Passing the target distance by more than 10 triggers a checkpoint.
        if (racePlayerInfo.distance4Endless - this._curDist > 10f) {
            RaceScene.getInstance().TriggerCheckpoint(null);
        }
        // For example, 120 units travelled against a 400 target gives a fill of 75.
        this._playerProgressSize.x = racePlayerInfo.distance4Endless / this._curDist * this._barWidth;
        this.imgPlayerProgress.rectTransform.sizeDelta = this._playerProgressSize;
        racePlayerInfo.progressMark.UpdatePos4Endless(racePlayerInfo.distance4Endless);
    }
}
