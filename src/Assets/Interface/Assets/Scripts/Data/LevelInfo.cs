/*
 * Holds one level's per-player state on top of its config row in levelBase: stars, best
 * evaluation, daily challenge attempts, VIP resets, sweep count and a pending star-upgrade effect.
 * Challenge attempts start at zero, so IsMaxChanllage is true until ResetOnMidNight or
 * UpdateVipLeftTime refills them to levelBase.levelNumber. Target descriptions are built from the
 * config's underscore-separated target strings.
 */
using System;
using UnityEngine;
using System.Globalization;

public class LevelInfo
{
	public LevelInfo()
	{
	}

	public LevelInfo(DataLevel dt)
	{
		this.levelBase = dt;
		this.levelId = this.levelBase.levelId;
		this._isUnLocked = false;
		this.SlotGo = null;
	}

	public LevelInfo(int levelId)
	{
		// levelId is copied from the config row that is returned, not from the argument.
		this.levelBase = SingletonBase<ConfigDataModel>.getInstance().GetLevelInfo(levelId);
		this.levelId = this.levelBase.levelId;
		this._isUnLocked = false;
		this.SlotGo = null;
	}

	public int NowStar { get; set; }

	public int StaminaCost { get; set; }

	public int NextStaminaCost { get; set; }

	public int Eva { get; set; }

	public int WipeOutCount { get; set; }

	// must return a copy of struct, otherwise defference will not to revert!
	public LevelInfo.StarUpgradeInfo GetStarEffectInfo()
	{
		return this.starEffectInfo;
	}

	public bool HaveStarEffect
	{
		get
		{
			return this.starEffectInfo.haveEffect;
		}
	}

	public void SetStarEffect(int startNum, int endNum)
	{
		// The effect carries the star counts to animate from and to until ClearStarEffect is
		// called.
		this.starEffectInfo.haveEffect = true;
		this.starEffectInfo.startNum = startNum;
		this.starEffectInfo.endNum = endNum;
	}

	public void ClearStarEffect()
	{
		// Only the flag is cleared; startNum and endNum keep their last values.
		this.starEffectInfo.haveEffect = false;
	}

	public int VipResetTime { get; set; }

	public int VipLeftTime
	{
		get
		{
			// Remaining resets are the VIP limit minus resets used, floored at zero; for example,
			// a limit of 3 with 5 used gives 0.
			return UnityEngine.Mathf.Max(0, GameManager._Player.GetVip.MyVipInfo.LevelRestNumMax - this.VipResetTime);
		}
	}

	public void SpendStamina()
	{
		// This method performs no balance check before deducting StaminaCost.
		ResourceManager.SpendNoCheck(ResType.Stamina, this.StaminaCost);
	}

	public void SpendChallengeTime(int num)
	{
		// Nothing here bounds the count, and IsMaxChanllage treats any value of zero or below as
		// exhausted.
		this._chanllengeTimeLeft -= num;
	}

	public bool IsUnLocked
	{
		get
		{
			return this._isUnLocked;
		}
	}

	public bool IsMaxChanllage
	{
		get
		{
			return this._chanllengeTimeLeft <= 0;
		}
	}

	public int ChanllageTimeLeft
	{
		get
		{
			return this._chanllengeTimeLeft;
		}
	}

	public GameObject SlotGo { get; set; }

	public void UpdateLevelProcess(int star, int eva)
	{
		this.NowStar = star;
		// Eva keeps the best evaluation seen, while NowStar is always overwritten, even with a
		// lower value.
		if (eva > this.Eva)
		{
			this.Eva = eva;
		}
	}

	public void ResetOnMidNight()
	{
		this._chanllengeTimeLeft = this.levelBase.levelNumber;
	}

	public string GetOneTargetDesc()
	{
		return this.GetTargetDesc(this.levelBase.levelOneTarget);
	}

	public string GetTwoTargetDesc()
	{
		return this.GetTargetDesc(this.levelBase.levelTwoTarget);
	}

	public string GetThreeTargetDesc()
	{
		return this.GetTargetDesc(this.levelBase.levelThreeTarget);
	}

	private string GetTargetDesc(string targetStr)
	{
		if (string.IsNullOrEmpty(targetStr))
		{
			return string.Empty;
		}
		// The target string is "type_value", for example "1_90.5": type 1 is a time, parsed with
		// the invariant culture and shown through BpUtil.TimeToUIString; any other type inserts
		// the raw second field into the target word.
		string[] array = targetStr.Split(new char[]
		{
			'_'
		});
		int num = int.Parse(array[0]);
		string text = SingletonBase<ConfigDataModel>.getInstance().GetTargetWord(num);
		text = BpUtil.ReplaceRichText(text);
		if (num == 1)
		{
			string arg = BpUtil.TimeToUIString(float.Parse(array[1], CultureInfo.InvariantCulture));
			return string.Format(text, arg);
		}
		return string.Format(text, array[1]);
	}

	public void OpenLevel()
	{
		this._isUnLocked = true;
	}

	public void UpdateVipLeftTime()
	{
		// Each VIP reset counts one use and refills the daily attempts.
		this.VipResetTime++;
		this._chanllengeTimeLeft = this.levelBase.levelNumber;
	}

	public void SpendWipeOutCount()
	{
		this.WipeOutCount--;
		// The sweep count is clamped so that it never stays below zero.
		if (this.WipeOutCount < 0)
		{
			this.WipeOutCount = 0;
		}
	}

	public int levelId;

	public int levelIndex;

	public bool isJustUnlock;

	public bool isJustPass;

	private bool _isUnLocked;

	private int _chanllengeTimeLeft;

	public DataLevel levelBase;

	/// <summary>
	/// A struct field, so the changes that SetStarEffect and ClearStarEffect make land directly on
	/// this object.
	/// </summary>
	private LevelInfo.StarUpgradeInfo starEffectInfo = default(LevelInfo.StarUpgradeInfo);

	public struct StarUpgradeInfo
	{
		public int startNum;

		public int endNum;

		public bool haveEffect;
	}
}
