/*
 * Turns a level target string into display data and tracks it during a race. The constructor
 * parses an "id_value" string, looks up config and localized texts, and formats the detail text.
 * UpdateProgress refreshes curValue from the local racer's stats and settles the target once, as
 * finished or failed, through uiTargetInfo; ResetTarget clears the fail flag. uiTargetInfo must be
 * assigned before either call.
 */
using UnityEngine;

public class RaceTargetInfo {
	public int targetId;
	public string targetInfoDetail;
	public string targetInfo;
	public bool showValue = true;
	public int targetValue;
	public string targetValueDisplay;
	public string targetIcon = null; // image target2, target6
	public string targetValueDesc = string.Empty; // desc target5, target17.
	public float curValue = 0;
	public bool isShowProgress = false;

	public bool isFinished = false;
	public bool isFail = false;
	public UITargetInfo uiTargetInfo = null;

	public RaceTargetInfo (string levelTargetStr) {
		// The string "0" returns early, leaving every field at its initializer and targetId at 0.
		if (levelTargetStr == "0")
			return;
		
		// Example: "5_120" gives id 5 and value 120; the value must be integer text even for time
		// targets, since int.Parse reads it first.
		string[] levelTargetArr = levelTargetStr.Split ('_');
		int targetId = int.Parse (levelTargetArr [0]); 
		
		int value = int.Parse (levelTargetArr [1]);
		DataTarget dataTarget = SingletonBase<ConfigDataModel>.getInstance().GetTargetInfo (targetId);

		// this.targetId comes from the config record; the local targetId that shadows it is the
		// parsed id used by the checks below.
		this.targetId = dataTarget.targetId;
		
		targetInfo = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById (dataTarget.targetDesRace);
		if (!string.IsNullOrEmpty (dataTarget.targetValueDescRace)) {
			targetValueDesc = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById (dataTarget.targetValueDescRace);
		} else {
			targetValueDesc = string.Empty;
		}
		
		if (dataTarget.targetIcon == 1) {// 需要拼图片.
			targetIcon = "race_target_" + this.targetId;
		} else {
			targetIcon = string.Empty;
		}

		targetValue = value;

		string targetInfoDetail = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById (dataTarget.targetDes);
		targetInfoDetail = BpUtil.ReplaceRichText (targetInfoDetail);

		// 如果是时间目标，调用一个TimeToUIString.
		if (targetId == (int)RaceTargetType.Time) {
			targetValueDisplay = BpUtil.TimeToUIString (float.Parse (levelTargetArr [1]));
		} else {
			targetValueDisplay = levelTargetArr [1];
		}
		this.targetInfoDetail = string.Format (targetInfoDetail, targetValueDisplay);

		if (targetId == (int)RaceTargetType.Splice) {
			showValue = false;
		}

		isShowProgress = dataTarget.showProgress == 1 ? true : false;
	}

	public bool isTimeTarget {
		get {
			return targetId == (int)RaceTargetType.Time;
		}
	}

	public void UpdateProgress () {
		int targetId = this.targetId;
		int realKey = 0;
		// Ids strictly between the two obstacle bounds share one case: the id collapses to the
		// lower bound and realKey keeps the offset, so lower bound + 3 reads
		// eatObstacleTypeKeyDict[3], which must hold that key.
		if (RaceToTypeValueTarget.MIN_OBSTACLE_TYPE_ID_TARGET < targetId && targetId < RaceToTypeValueTarget.MAX_OBSTACLE_TYPE_ID_TARGET) {
			targetId = RaceToTypeValueTarget.MIN_OBSTACLE_TYPE_ID_TARGET;
			realKey = this.targetId - RaceToTypeValueTarget.MIN_OBSTACLE_TYPE_ID_TARGET;
		}

		RacePlayerInfo raceInfo = SingletonBase<RaceManager>.getInstance ().yourRacePlayerInfo;
		switch (targetId) {
		case (int)RaceTargetType.CountSlides:
			curValue = raceInfo.slideCount.GetValue ();
			break;
		case (int)RaceTargetType.MaxCombo:
			curValue = Mathf.Max (raceInfo.maxCombo.GetValue (), raceInfo.curCombo.GetValue ());
			break;
		case (int)RaceTargetType.CountPowerPerfectStops:
			curValue = raceInfo.coolCount.GetValue ();
			break;
		case (int)RaceTargetType.CountCurveStops:
			curValue = raceInfo.curvePerfectCount.GetValue ();
			break;
		case (int)RaceTargetType.DurationNitro:
			curValue = Mathf.Floor (raceInfo.nitroTotalDuration.GetValue ());
			break;
		case (int)RaceTargetType.CountPerfectStops:
			curValue = raceInfo.perfectCount.GetValue ();
			break;
		case (int)RaceTargetType.Score:
			curValue = raceInfo.curScore.GetValue ();
			break;
		case (int)RaceToTypeValueTarget.MIN_OBSTACLE_TYPE_ID_TARGET:
			if (realKey != 0) {
				curValue = raceInfo.eatObstacleTypeKeyDict [realKey];
			}
			break;
		case (int)RaceTargetType.CountJumpShoes:
			curValue = raceInfo.jumpWithShoeCount.GetValue ();
			break;
		case (int)RaceTargetType.SuperMario:
			curValue = raceInfo.bigMarioCount.GetValue ();
			break;
		case (int)RaceTargetType.MaxSpeed:
			curValue = raceInfo.topSpeedDuration;
			break;
		case (int)RaceTargetType.FireCircle:
			curValue = raceInfo.fireCircle.GetValue ();
			break;
		case (int)RaceTargetType.RemainTime:
			curValue = SingletonBase<RaceManager>.getInstance().raceInfo.remainTime;
			break;
		case (int)RaceTargetType.Hp:
			// A whole percentage: 45 of 60 hp gives 75.
			curValue = (int)(raceInfo.curHp.GetValue() / raceInfo.totalHp.GetValue() * 100);
			break;
		case (int)RaceTargetType.Rank:
			// Rank 0 becomes float.MaxValue so an unranked racer never meets a rank-at-most goal.
			if (raceInfo.raceRank.GetValue () == 0) {
				curValue = float.MaxValue;
			} else {
				curValue = raceInfo.raceRank.GetValue ();
			}
			break;
		case (int)RaceTargetType.Time:
			curValue = raceInfo.runTime.GetValue ();
			break;
		}

		// curValue keeps refreshing after the target settles, but the flags and UI below change
		// only once.
		if (this.isFail || this.isFinished)
			return;

		if (isShowProgress) { // 显示进度的直接显示进度
			uiTargetInfo.UpdateProgress (this);

			if (curValue >= targetValue) {
				isFinished = true;
			}
		} else {
			// Without a progress bar: id 10, Score and MaxSpeed succeed on reaching the value,
			// Rank succeeds at or below it, and Time and RemainTime fail instead. Other ids never
			// settle here.
			if (targetId == 10 && curValue >= targetValue) {
				uiTargetInfo.ShowTick();
				isFinished = true;
			} else if (targetId == (int)RaceTargetType.Rank && curValue <= targetValue) {
				uiTargetInfo.ShowTick();
				isFinished = true;
			} else if (targetId == (int)RaceTargetType.Time && curValue >= targetValue) { // 时间到时
				uiTargetInfo.ShowFail();

				this.isFinished = false;
				this.isFail = true;
			} else if (targetId == (int)RaceTargetType.RemainTime && curValue <= targetValue) {
				uiTargetInfo.ShowFail();
				
				this.isFinished = false;
				this.isFail = true;
			} else if (targetId == (int)RaceTargetType.Score && curValue >= targetValue) {
				uiTargetInfo.ShowTick();
				isFinished = true;
			} else if (targetId == (int)RaceTargetType.MaxSpeed && curValue >= targetValue) {
				uiTargetInfo.ShowTick();
				isFinished = true;
			}
		}
	}

	/// <summary>
	/// Only isFail is cleared; isFinished keeps its value.
	/// </summary>
	public void ResetTarget (bool isShow) {
		if (isShow) {
			uiTargetInfo.ShowAct(0);
		}
		uiTargetInfo.imgStar.gameObject.SetActive(true);
		
		isFail = false;
	}
}
