/*
 * Holds one racer's full race state: identity and tuning stats read from a server ByteMessage or a
 * debug profile, live speed, hp, score, gold and combo counters, obstacle pass records, and
 * end-of-race rewards. InitDataWithBm or InitDummyData fills the stats, and InitAudioClip then
 * loads sounds through rabbitBase. DoStartRun or Respawn begins a run, after which DoDeltaSpeed,
 * the obstacle methods and the Add* scorers update the shared counters. Scoring multiplies raw
 * values by several factor fields, and AddScore copies the running total into the linked
 * RacePlayerSimpleInfo. Init4Serialize rebuilds several per-run containers and flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RacePlayerInfo
{
	public bool isBestScore;

	/// <summary>
	/// Field initializers run before this body, so curSpeed takes the initializer value of
	/// startSpeedPerSec (3) here; InitDataWithBm later changes startSpeedPerSec without touching
	/// curSpeed.
	/// </summary>
	public RacePlayerInfo()
	{
		this.isJustStart = true;
		this.isStart = false;
		this.isFinish = false;
		this.isWin = false;
		this.raceRank = new BpInt(0);
		this.runTime = new BpFloat(0f);
		this.playerPrefabName = "Players/1200_race";
		this.curLoop = 0;
		this.passedObstacleInfoDict = new Dictionary<string, PassObstacleInfo>();
		this.toPassObstacleInfoDict = new Dictionary<string, PassObstacleInfo>();
		this.eatObstacleDict = new Dictionary<string, BpInt>();
		this.eatObstacleTypeKeyDict = new Dictionary<int, int>();
		this.toPassObstacleInfoList = new List<PassObstacleInfo>();
		this.raceRankInfo = new RaceRankInfo();
		this.curSpeed = this.startSpeedPerSec;
	}

	public bool isDestHistoryBest
	{
		get { return this.distRecordType == 2; }
	}

	public bool isScoreHistoryBest
	{
		get { return this.scoreRecordType == 2; }
	}

	/// <summary>
	/// Gives fresh, empty pending-obstacle containers, rank info and ignore list, and clears
	/// winEndlessFriend, isBigMario and isStart; fields marked NonSerialized come back empty after
	/// deserialization, so this makes them usable again. Passed-obstacle records and eat counts are
	/// left as they are.
	/// </summary>
	public void Init4Serialize()
	{
		this.toPassObstacleInfoDict = new Dictionary<string, PassObstacleInfo>();
		this.toPassObstacleInfoList = new List<PassObstacleInfo>();
		this.raceRankInfo = new RaceRankInfo();
		this.winEndlessFriend = null;
		this.isBigMario = false;
		this.ignoreObsDict = new Dictionary<ObstacleType, bool>();
		this.isStart = false;
	}

	/// <summary>
	/// Reads fields in the exact order the message carries them; each read advances bm, so adding,
	/// removing or reordering one read shifts every value after it. The buff and skill lists are
	/// appended to, not replaced, so a second call adds duplicate entries.
	/// </summary>
	public void InitDataWithBm(ByteMessage bm)
	{
		this.playerName = bm.readString();
		this.playerId = bm.readString();
		this.playerIcon = bm.readString();
		this.playerVip = bm.readInt();
		this.trackId = (int) bm.readShort();
		int num = bm.readInt();
		this.rabbitBase = ConfigDataModel.getInstance().GetRabbitBase(num);
		int num2 = bm.readInt();
		this.rabbitAvatar = ConfigDataModel.getInstance().GetRabbitAvAtId(num2);
		this.playerPrefabName = this.rabbitAvatar.modelPath + "_race";
		// A nitro core id of 0 means none: nitroEquipment keeps its current value, null on a fresh
		// object, and GetNitroTailEffectName needs it set.
		int num3 = bm.readInt();
		if (num3 != 0)
		{
			this.nitroEquipment = ConfigDataModel.getInstance().GetCoreBaseInfo(num3);
		}
		this.nitroEquipmentLevel = bm.readInt();
		this.curHp.SetValue(bm.readFloat());
		this.totalHp.SetValue(bm.readFloat());
		this.accelerate = bm.readFloat();
		this.maxSpeedPerSec = bm.readFloat();
		this.startSpeedPerSec = bm.readFloat();
		this.nitroMgr.nitroMax = bm.readFloat();
		this.jumpHeight = bm.readFloat();
		this.gravity = bm.readFloat();
		this.slideGravity = bm.readFloat();
		// The stream carries a bonus fraction; storing 1 + bonus turns it into a multiplier, e.g.
		// 0.25 becomes 1.25 and AddGold then scales 100 gold to 125.
		this.extraPercentGold.SetValue(1f + bm.readFloat());
		this.nitroMgr.startNitroValue = bm.readInt();
		this.nitroMgr.nitroSpeed = bm.readFloat();
		this.nitroMgr.loseNitro = bm.readInt();
		this.durationStartRun = bm.readFloat();
		this.timeQteStartPerfect = bm.readFloat();
		this.nitroMgr.nitroConsumeSpeed = bm.readFloat();
		this.nitroMgr.oldNitroConsumeSpeed = this.nitroMgr.nitroConsumeSpeed;
		this.playerReplay = bm.readString();
		// A non-empty replay string marks this racer as replay-driven through hasAI; null and
		// empty both give false.
		if (this.playerReplay != null && this.playerReplay.Length > 0)
		{
			this.hasAI = true;
		}
		else
		{
			this.hasAI = false;
		}
		// Arrays arrive as a length followed by that many entries; skills come as id and level
		// pairs.
		int num4 = bm.readArrLength();
		for (int i = 0; i < num4; i++)
		{
			int num5 = bm.readInt();
			this.startBuffIdList.Add(num5);
		}
		int num6 = bm.readArrLength();
		for (int j = 0; j < num6; j++)
		{
			int sdataId = bm.readInt();
			int level = bm.readInt();
			RacePlayerSkillInfo item = new RacePlayerSkillInfo(sdataId, level);
			this.skillInfoList.Add(item);
		}
		this.fallDamage = (int) bm.readShort();
		this.combo1 = (int) bm.readShort();
		this.combo2 = (int) bm.readShort();
		this.combo3 = (int) bm.readShort();
		// Seeds the rolling combo thresholds from the base values; with combos 20, 50 and 100 the
		// first thresholds are 20, 50 and 100, the first target is 20 and the first buff aimed for
		// is the combo-1 buff.
		this.nextCombo1 = this.combo1;
		this.nextCombo2 = this.combo2;
		this.nextCombo3 = this.combo3;
		this.nextComboTarget = this.nextCombo1;
		this.prevCombo = 0;
		this.nextComboBuffId = DalsarexConstant.BUFF_ID_COMBO1;
		this.appleScore.SetValue(bm.readInt());
		this.pineappleScore.SetValue(bm.readInt());
		this.watermelonScore.SetValue(bm.readInt());
		this.cakeSmallFactor.SetValue(bm.readInt());
		this.cakeMediumFactor.SetValue(bm.readInt());
		this.cakeLargeFactor.SetValue(bm.readInt());
		this.marioDuration.SetValue(bm.readFloat());
		this.magnetDuration.SetValue(bm.readFloat());
		this.superDashDuration.SetValue(bm.readFloat());
		this.superDashStartDist.SetValue(bm.readFloat());
		this.superDashEndDist.SetValue(bm.readFloat());
		this.maxLimitSpeed = bm.readFloat();
		this.maxLimitNitroSpeed = bm.readFloat();
		// Same 1 + bonus form as extraPercentGold; GetTotalScoreFactor and GetTimeExtraScore read
		// it.
		this.extraPercentScore.SetValue(1f + bm.readFloat());
		this.packageId = bm.readInt();
	}
	/// <summary>
	/// Debug setup that takes stats from a local profile instead of a message. skillLevelArr is
	/// read at every index of skillIdArr, so it must be at least as long. Fields not set here, such
	/// as the combo thresholds and jump values, keep their defaults.
	/// </summary>
	public void InitDummyData(RaceSceneDebug.DummyRabbitInfo debugRabbitInfo)
	{
		this.rabbitBase = ConfigDataModel.getInstance().GetRabbitBase(debugRabbitInfo.rabbitId);
		this.rabbitAvatar = ConfigDataModel.getInstance().GetRabbitAvAtId(debugRabbitInfo.avatarId);
		this.playerPrefabName = this.rabbitAvatar.modelPath + "_race";
		this.startSpeedPerSec = debugRabbitInfo.startSpeedPerSec;
		this.maxSpeedPerSec = debugRabbitInfo.maxSpeedPerSec;
		this.accelerate = debugRabbitInfo.accelerate;
		this.totalHp.SetValue(debugRabbitInfo.totalHp);
		this.curHp.SetValue(debugRabbitInfo.curHp);
		this.playerReplay = debugRabbitInfo.GetAI();
		if (this.playerReplay != null && this.playerReplay.Length > 0)
		{
			this.hasAI = true;
		}
		else
		{
			this.hasAI = false;
		}
		this.extraPercentGold.SetValue(1f);
		this.extraPercentScore.SetValue(1f);
		this.nitroMgr.nitroMax = debugRabbitInfo.nitroMax;
		this.nitroMgr.startNitroValue = debugRabbitInfo.startNitroValue;
		this.nitroMgr.nitroConsumeSpeed = debugRabbitInfo.nitroConsumeSpeed;
		this.nitroMgr.oldNitroConsumeSpeed = this.nitroMgr.nitroConsumeSpeed;
		this.nitroMgr.loseNitro = 0;
		for (int i = 0; i < debugRabbitInfo.skillIdArr.Length; i++)
		{
			int sdataId = debugRabbitInfo.skillIdArr[i];
			int level = debugRabbitInfo.skillLevelArr[i];
			RacePlayerSkillInfo item = new RacePlayerSkillInfo(sdataId, level);
			this.skillInfoList.Add(item);
		}
		this.nitroEquipment = ConfigDataModel.getInstance().GetCoreBaseInfo(debugRabbitInfo.nitroCoreId);
		this.nitroEquipmentLevel = debugRabbitInfo.nitroCoreLevel;
		this.extraPercentScore.SetValue(debugRabbitInfo.extraPercentScore);
		this.appleScore.SetValue(debugRabbitInfo.appleScore);
		this.pineappleScore.SetValue(debugRabbitInfo.pineappleScore);
		this.watermelonScore.SetValue(debugRabbitInfo.watermelonScore);
	}

	/// <summary>
	/// Test fill for result screens: score 198323 and one box holding five items of reward type 5
	/// with ids 1001 to 1005, each count 1.
	/// </summary>
	public void FillDummyResultData()
	{
		this.curScore.SetValue(198323);
		List<RewardItem> list = new List<RewardItem>();
		for (int i = 0; i < 5; i++)
		{
			RewardItem rewardItem = new RewardItem();
			rewardItem.rewardType = 5;
			rewardItem.rewardId = 1001 + i;
			rewardItem.rewardNum = 1;
			list.Add(rewardItem);
		}
		this.box3ItemList.Add(list);
	}
	/// <summary>
	/// Needs rabbitBase, so call it after InitDataWithBm or InitDummyData; a loaded asset that is
	/// not an AudioClip leaves its field null through the as cast.
	/// </summary>
	public void InitAudioClip()
	{
		this.audioClipPerfect = (GameAssetManager.getInstance().LoadPrefab("Sound", this.rabbitBase.soundPerfect) as AudioClip);
		this.audioClipNitro = (GameAssetManager.getInstance().LoadPrefab("Sound", this.rabbitBase.soundNitro) as AudioClip);
		this.audioClipHit = (GameAssetManager.getInstance().LoadPrefab("Sound", this.rabbitBase.soundHit) as AudioClip);
	}

	/// <summary>
	/// Reaction time is the seconds from the shared race start time to this call, e.g. start at
	/// 10.0 and a call at 10.35 gives 0.35.
	/// </summary>
	public void DoStartRun()
	{
		float num = UnityEngine.Time.time - RaceScene.getInstance().raceInfo.startTime;
		this.startReactionTime = num;
		this.isStart = true;
		this.isFinish = false;
	}

	public void Respawn()
	{
		// Sets reaction time to a very large value instead of measuring it as DoStartRun does.
		this.startReactionTime = 2.1474836E+09f;
		this.isStart = true;
		this.isFinish = false;
		this.SetCurSpeed(this.startSpeedPerSec);
		// pveRespawnHp picks the respawn hp: 0 restores full hp, -1 (the default) leaves curHp as
		// it is, and any other value is capped at totalHp, e.g. 500 with totalHp 400 stores 400
		// back into pveRespawnHp and sets curHp to 400.
		if (this.pveRespawnHp.GetValue() == 0)
		{
			this.ResetHp();
		}
		else if (this.pveRespawnHp.GetValue() != -1)
		{
			if ((float)this.pveRespawnHp.GetValue() >= this.totalHp.GetValue())
			{
				this.pveRespawnHp.SetValue((int)this.totalHp.GetValue());
			}
			this.curHp.SetValue(this.pveRespawnHp.GetValue());
		}
	}

	/// <summary>
	/// Caps only from above at maxSpeedPerSec; a lower or negative speed is stored as given.
	/// </summary>
	public void SetCurSpeed(float speed)
	{
		this.curSpeed = Mathf.Min(speed, this.maxSpeedPerSec);
	}

	/// <summary>
	/// Linear acceleration per call, e.g. speed 3, accelerate 0.1 and deltaTime 0.5 give 3.05, then
	/// capped by SetCurSpeed.
	/// </summary>
	public void DoDeltaSpeed(float deltaTime)
	{
		float num = this.curSpeed;
		num += this.accelerate * deltaTime;
		this.SetCurSpeed(num);
	}

	public bool IsRacing()
	{
		return this.isStart && !this.isFinish;
	}

	/// <summary>
	/// Prefixes the generated obstacle id with the current loop, e.g. loop 2 and id "a7" give
	/// "2*a7", so the same obstacle on a later loop counts as new in both obstacle dictionaries.
	/// </summary>
	public string GetObstacleKey(string obsGenId)
	{
		return this.curLoop + "*" + obsGenId;
	}

	/// <summary>
	/// Records a Bad result for an obstacle with no prefab data, stamped with the current time.
	/// </summary>
	public void AddPassedObstacleFail(string obstacleGenId)
	{
		PassObstacleInfo passObstacleInfo = new PassObstacleInfo(obstacleGenId, null);
		passObstacleInfo.result = QTEResult.Bad;
		passObstacleInfo.checkTime = Time.time;
		this.AddPassedObstacle(passObstacleInfo);
	}

	/// <summary>
	/// The first record for a key is stored as given; a later record for the same key keeps the
	/// stored object but replaces its result with the new one.
	/// </summary>
	public void AddPassedObstacle(PassObstacleInfo info)
	{
		string obstacleKey = this.GetObstacleKey(info.obsGenId);
		if (!this.passedObstacleInfoDict.ContainsKey(obstacleKey))
		{
			this.passedObstacleInfoDict.Add(obstacleKey, info);
		}
		else
		{
			PassObstacleInfo passObstacleInfo = this.passedObstacleInfoDict[obstacleKey];
			if (info.result > passObstacleInfo.result)
			{
				passObstacleInfo.result = info.result;
			}
			passObstacleInfo.result = info.result;
		}
	}

	public bool CheckObstaclePassed(string obstacleGenId)
	{
		string obstacleKey = this.GetObstacleKey(obstacleGenId);
		return this.passedObstacleInfoDict.ContainsKey(obstacleKey);
	}

	/// <summary>
	/// Returns null when no pending entry exists under this loop's key.
	/// </summary>
	private PassObstacleInfo GetToPassObstacleInfo(string obstacleGenId)
	{
		string obstacleKey = this.GetObstacleKey(obstacleGenId);
		if (this.toPassObstacleInfoDict.ContainsKey(obstacleKey))
		{
			return this.toPassObstacleInfoDict[obstacleKey];
		}
		return null;
	}

	/// <summary>
	/// Creates one pending entry per loop key, held both in the dictionary for lookup and in the
	/// list for ordered iteration. Repeat calls keep the smaller QTEResult value seen so far and
	/// move checkTime to 0.15 s after the latest call.
	/// </summary>
	public void AddToPassObstacle(string obstacleGenId, DataObstaclePrefab obsInfo, QTEResult result)
	{
		PassObstacleInfo passObstacleInfo = this.GetToPassObstacleInfo(obstacleGenId);
		if (passObstacleInfo == null)
		{
			passObstacleInfo = new PassObstacleInfo(obstacleGenId, obsInfo);
			string obstacleKey = this.GetObstacleKey(obstacleGenId);
			this.toPassObstacleInfoDict.Add(obstacleKey, passObstacleInfo);
			this.toPassObstacleInfoList.Add(passObstacleInfo);
		}
		if (passObstacleInfo.result > result)
		{
			passObstacleInfo.result = result;
		}
		passObstacleInfo.checkTime = Time.time + 0.15f;
	}

	/// <summary>
	/// Takes a full key as built by GetObstacleKey, not a raw generated id, and removes the entry
	/// from both containers so they stay in step; an unknown key does nothing.
	/// </summary>
	public void RemoveToPassObstacle(string key)
	{
		if (this.toPassObstacleInfoDict.ContainsKey(key))
		{
			this.toPassObstacleInfoList.Remove(this.toPassObstacleInfoDict[key]);
			this.toPassObstacleInfoDict.Remove(key);
		}
	}

	/// <summary>
	/// Counts per type and id under the key "type_id", e.g. type 3 and id 7 use "3_7"; returns the
	/// count after this call, 1 on first sight.
	/// </summary>
	public int AddEatObstacleDict(int obstacleType, int obstacleId)
	{
		string key = obstacleType + "_" + obstacleId;
		BpInt bpInt;
		if (this.eatObstacleDict.ContainsKey(key))
		{
			bpInt = this.eatObstacleDict[key];
			bpInt.AddValue(1);
		}
		else
		{
			bpInt = new BpInt(1);
			this.eatObstacleDict.Add(key, bpInt);
		}
		return bpInt.GetValue();
	}

	/// <summary>
	/// Same counting keyed on the type alone, kept in a separate dictionary.
	/// </summary>
	public int AddEatObstacleDictOnlyTypeKey(int obstacleType)
	{
		int num = obstacleType;
		int num2 = 1;
		if (this.eatObstacleTypeKeyDict.ContainsKey(num))
		{
			num2 = this.eatObstacleTypeKeyDict[num] + 1;
			this.eatObstacleTypeKeyDict[num] = num2;
		}
		else
		{
			this.eatObstacleTypeKeyDict.Add(num, 1);
		}
		return num2;
	}

	/// <summary>
	/// Shares eatObstacleDict under the checkpoint key and returns the new checkpoint count; in
	/// endless mode it also resets distance4Endless to 0.
	/// </summary>
	public int AddEatCheckPoint(bool isEndless)
	{
		string key = DalsarexConstant.CHECKPOINT_KEY;
		BpInt bpInt;
		if (this.eatObstacleDict.ContainsKey(key))
		{
			bpInt = this.eatObstacleDict[key];
			bpInt.AddValue(1);
		}
		else
		{
			bpInt = new BpInt(1);
			this.eatObstacleDict.Add(key, bpInt);
		}
		if (isEndless)
		{
			this.distance4Endless = 0f;
		}
		return bpInt.GetValue();
	}

	/// <summary>
	/// Parses an underscore-separated list of numeric obstacle types, e.g. "2_5" adds types 2 and
	/// 5. int.Parse throws on a non-numeric part, and Dictionary.Add throws on a type already
	/// present, including one repeated within the string.
	/// </summary>
	public void AddIgnoreObsDict(string obsTypes)
	{
		string[] array = obsTypes.Split(new char[]
		{
			'_'
		});
		for (int i = 0; i < array.Length; i++)
		{
			ObstacleType key = (ObstacleType)int.Parse(array[i]);
			this.ignoreObsDict.Add(key, true);
		}
	}

	public void ClearIgnoreObsDict()
	{
		this.ignoreObsDict.Clear();
	}

	public bool CheckIgnoreObstacle(ObstacleType obstacleType)
	{
		return this.ignoreObsDict.ContainsKey(obstacleType);
	}

	/// <summary>
	/// Scales by GetTotalScoreFactor and truncates toward zero, e.g. 100 with factors 1, 1.5 and
	/// 1.2 adds 180. Copies the new total to the linked simple info when one is set, and returns
	/// the amount actually added.
	/// </summary>
	public int AddScore(int value)
	{
		int num = (int)((float)value * this.GetTotalScoreFactor());
		this.curScore.AddValue(num);
		if (this.racePlayerSimpleInfo != null)
		{
			this.racePlayerSimpleInfo.score.SetValue(this.curScore.GetValue());
		}
		return num;
	}

	/// <summary>
	/// Product of the base score factor, the combo bonus and the 1 + bonus score percent.
	/// </summary>
	public float GetTotalScoreFactor()
	{
		return this.scoreFactor.GetValue() * this.curScoreComboBonusTimes.GetValue() * this.extraPercentScore.GetValue();
	}

	/// <summary>
	/// Like AddScore but scaled by goldFactor and extraPercentGold, with no copy to the simple
	/// info.
	/// </summary>
	public int AddGold(int value)
	{
		int num = (int)((float)value * this.goldFactor.GetValue() * this.extraPercentGold.GetValue());
		this.curGold.AddValue(num);
		return num;
	}

	public int AddEnergy(int value)
	{
		int num = (int)((float)value * this.energyFactor.GetValue());
		this.curEnergy.AddValue(num);
		return num;
	}

	public void ResetHp()
	{
		this.curHp.SetValue(this.totalHp.GetValue());
	}

	/// <summary>
	/// Negative values are damage. Clamps hp between 0 and totalHp and returns true only when hp
	/// has reached 0, e.g. 30 hp plus -50 leaves 0 and returns true.
	/// </summary>
	public bool AddHp(float value)
	{
		this.curHp.AddValue(value);
		if (this.curHp.GetValue() > this.totalHp.GetValue())
		{
			this.curHp.SetValue(this.totalHp.GetValue());
		}
		if (this.curHp.GetValue() <= 0f)
		{
			this.curHp.SetValue(0f);
			return true;
		}
		return false;
	}

	public string getStrRunTime()
	{
		return BpUtil.TimeToString(this.runTime.GetValue());
	}

	/// <summary>
	/// Counts reward boxes in box3ItemList not yet handed out by GetBoxItemList.
	/// </summary>
	public int GetRemainBoxItemCount(int boxType)
	{
		return this.box3ItemList.Count - this.box3Index;
	}

	/// <summary>
	/// Hands out boxes in order through box3Index and returns null once all are taken; the index
	/// still advances on those calls.
	/// </summary>
	public List<RewardItem> GetBoxItemList(int boxType)
	{
		List<RewardItem> result = null;
		int num = this.box3Index++;
		if (num < this.box3ItemList.Count)
		{
			result = this.box3ItemList[num];
		}
		return result;
	}

	/// <summary>
	/// Non-player racers can always lose nitro; the player can only when loseNitro is positive and
	/// some nitro is stored.
	/// </summary>
	public bool CanLoseNitro()
	{
		return !this.isPlayer || (this.nitroMgr.loseNitro > 0 && this.nitroMgr.storageAmount > 0f);
	}

	/// <summary>
	/// Advances three rolling thresholds against totalCombo, checking the highest first so one call
	/// moves at most one tier. With combos 20, 50, 100: reaching 20 returns 1, moves nextCombo1 to
	/// 120, target 30; 50 returns 2, nextCombo2 to 150, target 50; 100 returns 3, nextCombo3 to
	/// 200, target 20. Tiers 1 and 2 are placed past the current nextCombo3, so the cycle repeats
	/// every combo3.
	/// </summary>
	public int IsReachTotalCombo()
	{
		int value = this.totalCombo.GetValue();
		if (value >= this.nextCombo3)
		{
			this.prevCombo = this.nextCombo3;
			this.nextCombo3 += this.combo3;
			this.nextComboTarget = this.combo1;
			this.nextComboBuffId = DalsarexConstant.BUFF_ID_COMBO1;
			return 3;
		}
		if (value >= this.nextCombo2)
		{
			this.prevCombo = this.nextCombo2;
			this.nextCombo2 = this.nextCombo3 + this.combo2;
			this.nextComboTarget = this.combo3 - this.combo2;
			this.nextComboBuffId = DalsarexConstant.BUFF_ID_COMBO3;
			return 2;
		}
		if (value >= this.nextCombo1)
		{
			this.prevCombo = this.nextCombo1;
			this.nextCombo1 = this.nextCombo3 + this.combo1;
			this.nextComboTarget = this.combo2 - this.combo1;
			this.nextComboBuffId = DalsarexConstant.BUFF_ID_COMBO2;
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Tracks curCombo with the same nextCombo1 and nextCombo2 fields that IsReachTotalCombo moves,
	/// so calls to either shift the thresholds the other sees. With 20 and 50: reaching 20 returns
	/// 1 and sets nextCombo1 to 70; 50 returns 2, leaving nextCombo1 at 70 and nextCombo2 at 100.
	/// </summary>
	public int IsReachCombo()
	{
		int value = this.curCombo.GetValue();
		if (value >= this.nextCombo2)
		{
			this.nextCombo1 = this.nextCombo2 + this.combo1;
			this.nextCombo2 += this.combo2;
			return 2;
		}
		if (value >= this.nextCombo1)
		{
			this.nextCombo1 = this.nextCombo2 + this.combo1;
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Restores tiers 1 and 2 only; nextCombo3 and the other rolling combo fields are kept.
	/// </summary>
	public void ResetReachCombo()
	{
		this.nextCombo1 = this.combo1;
		this.nextCombo2 = this.combo2;
	}

	/// <summary>
	/// Picks a tier suffix from the nitro core level: 50 and up gives 3, 25 to 49 gives 2, below 25
	/// gives 1; big appends "_B", e.g. level 30 and big gives effect2 + "2_B". Requires
	/// nitroEquipment to be set.
	/// </summary>
	public string GetNitroTailEffectName(bool isBig)
	{
		string str;
		if (this.nitroEquipmentLevel >= 50)
		{
			str = "3";
		}
		else if (50 > this.nitroEquipmentLevel && this.nitroEquipmentLevel >= 25)
		{
			str = "2";
		}
		else
		{
			str = "1";
		}
		string result;
		if (isBig)
		{
			result = this.nitroEquipment.effect2 + str + "_B";
		}
		else
		{
			result = this.nitroEquipment.effect2 + str;
		}
		return result;
	}
	/// <summary>
	/// Each remaining second is worth 1000 points scaled by the score percent, e.g. 2.5 s at 1.2
	/// gives 3000, truncated to an int.
	/// </summary>
	public int GetTimeExtraScore(float remainTime)
	{
		return (int)(remainTime * 1000f * this.extraPercentScore.GetValue());
	}

	public int AddFruitCount(PassObstacleInfo item)
	{
		return this.AddFruitCount(item.result, (FruitType)item.fruitType);
	}

	/// <summary>
	/// Perfect counts 2 fruits and Good 1; any other result counts 0. The score returned is the
	/// fruit's per-item score times that count, e.g. apple score 10 and Perfect adds 2 apples and
	/// returns 20; other fruit types change nothing and return 0.
	/// </summary>
	public int AddFruitCount(QTEResult result, FruitType fruitType)
	{
		int num = 0;
		if (result == QTEResult.Perfect)
		{
			num = 2;
		}
		else if (result == QTEResult.Good)
		{
			num = 1;
		}
		int value = 0;
		if (fruitType == FruitType.Apple)
		{
			this.appleCount.AddValue(num);
			value = this.appleScore.GetValue() * num;
		}
		else if (fruitType == FruitType.Pineapple)
		{
			this.pineappleCount.AddValue(num);
			value = this.pineappleScore.GetValue() * num;
		}
		else if (fruitType == FruitType.Watermelon)
		{
			this.watermelonCount.AddValue(num);
			value = this.watermelonScore.GetValue() * num;
		}
		return value;
	}

	/// <summary>
	/// Checks in order: hp at or below 0, then time running out in races that are not speed races,
	/// otherwise the target was not reached.
	/// </summary>
	public RaceLoseType GetLoseType()
	{
		if (this.curHp.GetValue() <= 0f)
		{
			return RaceLoseType.HpLimit;
		}
		if (RaceManager.getInstance().raceInfo.remainTime <= 0f && !RaceManager.getInstance().raceInfo.isSpeedRace())
		{
			return RaceLoseType.TimeLimit;
		}
		return RaceLoseType.TargetNotReach;
	}

	public bool HaveFirstPerfectRwd()
	{
		return this.firstRewardItemList != null && this.firstRewardItemList.Count > 0;
	}

	public string playerId;

	public string playerName;

	public string playerIcon;

	public int playerVip;

	public string playerPrefabName;

	public string playerReplay;

	/// <summary>
	/// Linked summary whose score AddScore keeps in step; may be null.
	/// </summary>
	[NonSerialized]
	public RacePlayerSimpleInfo racePlayerSimpleInfo;

	[NonSerialized]
	public DataRabbitBase rabbitBase;

	[NonSerialized]
	public DataRabbitAvatar rabbitAvatar;

	[NonSerialized]
	public DataCoreBase nitroEquipment;

	public int nitroEquipmentLevel;

	public int trackId;

	public string waypointsName;

	public bool isPlayer;

	public bool hasAI;

	[NonSerialized]
	public Vector3 initPos;

	[NonSerialized]
	public Vector3 initScale;

	public PlayerState playerState;

	public bool isStart;

	public bool isFinish;

	public bool isFinishWaiting;

	public bool isWin;

	public BpInt raceRank;

	public bool isCompleteLoop;

	public BpFloat runTime;

	public bool isJustStart;

	public float distance2ndKeyWp;

	public bool isCanControl;

	public int soundCoinIndex = 1;

	public int soundPerfectCount;

	public int packageId;

	/// <summary>
	/// Loop counter prefixed into obstacle keys by GetObstacleKey.
	/// </summary>
	public int curLoop;

	public float curSpeed;

	public string scoreUIReward;

	public int curExp;

	public int extraScore;

	public string extraScoreType;

	public int extraGold;

	public string extraGoldType;

	public int extraExp;

	public string extraExpType;

	public float startReactionTime;

	[NonSerialized]
	public RaceRankInfo raceRankInfo;

	/// <summary>
	/// Resolved obstacles keyed by GetObstacleKey; Init4Serialize does not recreate it.
	/// </summary>
	private Dictionary<string, PassObstacleInfo> passedObstacleInfoDict;

	/// <summary>
	/// Pending obstacle results; this dictionary and toPassObstacleInfoList hold the same entries,
	/// kept in step by AddToPassObstacle and RemoveToPassObstacle.
	/// </summary>
	[NonSerialized]
	public Dictionary<string, PassObstacleInfo> toPassObstacleInfoDict;

	[NonSerialized]
	public List<PassObstacleInfo> toPassObstacleInfoList;

	/// <summary>
	/// Counts keyed "type_id" by AddEatObstacleDict, plus the checkpoint key used by
	/// AddEatCheckPoint.
	/// </summary>
	public Dictionary<string, BpInt> eatObstacleDict;

	public Dictionary<int, int> eatObstacleTypeKeyDict;

	public BpFloat marioDuration = new BpFloat(0f);

	public BpFloat magnetDuration = new BpFloat(0f);

	public BpFloat superDashDuration = new BpFloat(0f);

	public BpFloat superDashStartDist = new BpFloat(0f);

	public BpFloat superDashEndDist = new BpFloat(0f);

	public BpInt cakeSmallFactor = new BpInt(1);

	public BpInt cakeMediumFactor = new BpInt(1);

	public BpInt cakeLargeFactor = new BpInt(1);

	public RaceNitroManager nitroMgr = new RaceNitroManager();

	public BpFloat curHp = new BpFloat(400f);

	public BpInt curGold = new BpInt(0);

	public BpInt curEnergy = new BpInt(0);

	public BpInt curScore = new BpInt(0);

	public BpInt curBox = new BpInt(0);

	public BpInt jumpCount = new BpInt(0);

	public BpInt slideCount = new BpInt(0);

	public BpInt nitroCount = new BpInt(0);

	public BpFloat nitroTotalDuration = new BpFloat(0f);

	public float airNitroTotalDuration;

	public BpInt coolCount = new BpInt(0);

	public BpInt jumpWithShoeCount = new BpInt(0);

	public BpInt bigMarioCount = new BpInt(0);

	public float topSpeedDuration;

	public float totalTopSpeedDuration;

	public BpFloat lastTopSpeedDuration = new BpFloat(0f);

	public bool isTopSpeed;

	public int shieldCount;

	public BpInt fireCircle = new BpInt(0);

	public bool isNitroFinish;

	public int nitroExceed;

	public int failObsCount;

	public int nitroFailObsCount;

	public int marioHitObsCount;

	public BpFloat distance = new BpFloat(0f);

	public float distance4Endless;

	public int rankInFriend;

	public int rankInWorld;

	public bool rankIsUp;

	public int distRecordType;

	public int scoreRecordType;

	public BpInt curCombo = new BpInt(0);

	public BpInt maxCombo = new BpInt(0);

	public BpInt totalCombo = new BpInt(0);

	public BpInt perfectCount = new BpInt(0);

	public BpInt goodCount = new BpInt(0);

	public BpInt badCount = new BpInt(0);

	public BpInt missCount = new BpInt(0);

	public bool isBestCombo;

	public bool isBestPerfect;

	public BpFloat scoreFactor = new BpFloat(1f);

	public BpFloat goldFactor = new BpFloat(1f);

	public BpFloat energyFactor = new BpFloat(1f);

	public BpInt appleCount = new BpInt(0);

	public BpInt pineappleCount = new BpInt(0);

	public BpInt watermelonCount = new BpInt(0);

	public BpInt appleScore = new BpInt(0);

	public BpInt pineappleScore = new BpInt(0);

	public BpInt watermelonScore = new BpInt(0);

	public BpInt curvePerfectCount = new BpInt(0);

	public BpInt curveGoodCount = new BpInt(0);

	public BpInt curveBadCount = new BpInt(0);

	public BpInt curveMissCount = new BpInt(0);

	public int eatCheckPointCount;

	public int totalCakeCount;

	public BpFloat curScoreComboBonusTimes = new BpFloat(1f);

	/// <summary>
	/// -1 keeps current hp on respawn and 0 restores full hp; see Respawn.
	/// </summary>
	public BpInt pveRespawnHp = new BpInt(-1);

	public float startSpeedPerSec = 3f;

	public float maxSpeedPerSec = 5f;

	public float accelerate = 0.1f;

	public float jumpHeight = 0.8f;

	public float gravity = 10f;

	public float slideGravity = 1f;

	public BpFloat totalHp = new BpFloat(400f);

	/// <summary>
	/// Starts at 0 and becomes a 1 + bonus multiplier in InitDataWithBm or 1 in InitDummyData;
	/// while it is 0, AddGold adds nothing.
	/// </summary>
	public BpFloat extraPercentGold = new BpFloat(0f);

	/// <summary>
	/// Same form as extraPercentGold, used for score and time-bonus scaling.
	/// </summary>
	public BpFloat extraPercentScore = new BpFloat(0f);

	public float maxLimitSpeed = 10f;

	public float maxLimitNitroSpeed = 15f;

	public float airSlideDashDiffTime = 0.12f;

	public float airSlideDashDuration = 1f;

	public float airSlideDashValue = 0.1f;

	public float hitDuration = 0.6f;

	public float bananaPeelDuration = 0.6f;

	public float buffSpeedDuration = 1f;

	public int fallDamage = -50;

	/// <summary>
	/// Base combo step sizes; IsReachTotalCombo and IsReachCombo derive their thresholds and
	/// targets from them.
	/// </summary>
	public int combo1 = 20;

	public int combo2 = 50;

	public int combo3 = 100;

	public float durationStartRun = 2f;

	public float timeQteStartPerfect = 0.2f;

	public bool isActivity;

	public int selfBestScore;

	public int selfBestCombo;

	public int selfBestPerfect;

	[NonSerialized]
	public FriendEndlessInfo winEndlessFriend;

	public int evaluation;

	public int maxWatermelonCount;

	public int maxPineappleCount;

	public int maxAppleCount;

	public int maxLevelCombo;

	public int maxCakeCount;

	public int exceedPercent;

	public List<int> startBuffIdList = new List<int>();

	public List<int> startItemIdList = new List<int>();

	public List<RacePlayerSkillInfo> skillInfoList = new List<RacePlayerSkillInfo>();

	public List<List<RewardItem>> box3ItemList = new List<List<RewardItem>>();

	public List<RewardItem> rewardItemList = new List<RewardItem>();

	public List<RewardItem> firstRewardItemList = new List<RewardItem>();

	public int respawnCount;

	public bool haveRespawn;

	public float extraPercentNitro;

	public float extraPercentSpeed;

	public float extraPercentExp;

	public float extraPercentStartSprint;

	/// <summary>
	/// Rolling state written by the combo methods; nextComboTarget is the gap to the next tier and
	/// nextComboBuffId the buff tied to it.
	/// </summary>
	public int nextComboTarget;

	public int prevCombo;

	public int nextCombo1;

	public int nextCombo2;

	public int nextCombo3;

	public int nextComboBuffId;

	public float extraPercentMotorSpeed;

	/// <summary>
	/// Obstacle types to ignore, filled by AddIgnoreObsDict; only key presence is checked.
	/// </summary>
	[NonSerialized]
	private Dictionary<ObstacleType, bool> ignoreObsDict = new Dictionary<ObstacleType, bool>();

	/// <summary>
	/// Next index into box3ItemList for GetBoxItemList.
	/// </summary>
	private int box3Index;

	[NonSerialized]
	public JumpHeightBuff jumpHeightBuff;

	[NonSerialized]
	public bool isBigMario;

	public string actReplay;

	[NonSerialized]
	public AudioClip audioClipPerfect;

	[NonSerialized]
	public AudioClip audioClipNitro;

	[NonSerialized]
	public AudioClip audioClipHit;

	[NonSerialized]
	public UIRaceProgressMark progressMark;
}
