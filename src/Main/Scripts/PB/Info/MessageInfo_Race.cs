/*
 * Holds the data behind a race: friend records for endless runs, obstacle-pass records, the
 * per-player action and update packets used for PVP sync, and the race state itself.
 * PlayerActionInfo writes packets into a ByteMessage and reads them back in the same field order,
 * so each Make/Init pair must change together. RaceInfo is filled from a server ByteMessage by
 * InitEndlessRace or from a DataLevel by ProcessLevelData. During the run it steps through
 * index-based progressions (difficulty, damage factor, random-item distance, reward boxes, friend
 * list). Each of those progressions clamps at its last entry instead of running past the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DalsarexPro;
using Thrift.Protocol;
using Thrift.Transport;
using Thrift;
using com.dalsarex.fruitrun.thrift;

/// <summary>
/// A friend's record as read from the server, used as a distance target to chase in endless mode or
/// as a row in rank lists.
/// </summary>
public class FriendEndlessInfo
{
	public string playerId;
	public string playerName;
	public string playerIcon;
	public int playerVip;
	public DataRabbitBase rabbitBase;
	public DataRabbitAvatar rabbitAvatar;
	public string playerPrefabName;
	public float distance;
	public float curDistance;
	public int score;
	public int ranking;
	
	// 使用QQ的蓝钻信息
	public QQBlueVipInfo blueVipInfo;

	/// <summary>
	/// Stays null until a friend object is created; InitWithBm resets it to null.
	/// </summary>
	public GameObject friendGo = null;//保留friend的go，避免使用占位符浪费内存

	public FriendEndlessInfo()
	{
	}

	/// <summary>
	/// Reads the full friend layout: three strings, VIP int, the blue VIP block, two config ids and
	/// the distance. The order must match the sender exactly. Both ids are resolved through
	/// ConfigDataModel, and the prefab name is the avatar's model path with "_friend" appended.
	/// </summary>
	public void InitWithBm(ByteMessage bm)
	{
		playerId = bm.readString();
		playerName = bm.readString();
		playerIcon = bm.readString();
		playerVip = bm.readInt();
		
		blueVipInfo = new QQBlueVipInfo(bm);
		int avatId = bm.readInt();
		rabbitBase = ConfigDataModel.getInstance().GetRabbitBase(avatId);
		int avaterId = bm.readInt();
		rabbitAvatar = ConfigDataModel.getInstance().GetRabbitAvAtId(avaterId);
		playerPrefabName = rabbitAvatar.modelPath + "_friend";

		distance = bm.readFloat();
		// curDistance starts equal to distance and is later reduced by RaceInfo.NextFriendInfo as
		// friends ahead are passed.
		curDistance = distance;
		friendGo = null;
	}

	/// <summary>
	/// Reads a shorter layout (name, icon, VIP) and leaves every other field untouched.
	/// </summary>
	public void InitWithBmSimple1(ByteMessage bm)
	{
		playerName = bm.readString();
		playerIcon = bm.readString();
		playerVip = bm.readInt();
	}
	
	/// <summary>
	/// Reads a rank-list layout: ranking, name, icon, score.
	/// </summary>
	public void InitWithBmSimple2(ByteMessage bm)
	{
		ranking = bm.readInt();
		playerName = bm.readString();
		playerIcon = bm.readString();
		score = bm.readInt();
	}
}

[Serializable]
public class PassObstacleInfo
{
	public string obsGenId;
	public int obstalceType;
	public int obstalceId;
	public int fruitType; // 前后端均暂无使用
	public QTEResult result;
	public float checkTime;

	/// <summary>
	/// Without a prefab, the type and id are parsed from the first two '_' parts of genId, so
	/// "3_17_5" gives type 3 and id 17. In that case fruitType stays 0. With a prefab, all three
	/// values are copied from it.
	/// </summary>
	public PassObstacleInfo(string genId, DataObstaclePrefab obsInfo)
	{
		this.obsGenId = genId;
		if (obsInfo == null) {
			string[] tempArr = genId.Split('_');
			this.obstalceType = int.Parse(tempArr[0]);
			this.obstalceId = int.Parse(tempArr[1]);
		} else {
			this.obstalceType = obsInfo.obstacleType;
			this.obstalceId = obsInfo.obstacleId;
			this.fruitType = obsInfo.fruitType;
		}
		// Starts as Bad and stays that way until the caller records a better QTE outcome.
		result = QTEResult.Bad;
	}
}

/// <summary>
/// One player's synced state per packet: movement, QTE result and up to three buffered animator
/// frames.
/// </summary>
public class PlayerActionInfo
{
	public int packIndex; // 数据包序号，索引从0开始
	public float distance; // 玩家跑动距离
	public float actTime; // 玩家动作时间
	public int actType; // 动作类型a
	public Vector3 pos; // pos
	public int curLoop; // 玩家当前循环圈
	public float speed; // 玩家当前速度（整体速度）
	public float motorSpeed; // 计算好的马达速度值
	public string extInfo; // 其他（暂时用做跳跃时候的状态ID）
	public Vector3 drPos; // 惰性角色的位置（暂时不用）
	public Quaternion rot; // 玩家朝向

	// QTE相关
	public int qteResult; // qte运算结果
	/// <summary>
	/// -1 means no waypoint; InitWithStr also sets it back to -1 for the short string form.
	/// </summary>
	public int wpIndex = -1; // QTE发生时候的路点信息
	public int currentWaypointIndex;//当前waypoint
	public int currentKeyWaypointIndex;//自己的拐弯点索引

	// 用来还原服务器端motor.move中的值
	public Vector3 curVelocity; // 当前指向（方向xyz）
	public Vector3 linearDelta = Vector3.zero; // 当前位置差
	public float DTG; // motor的DTG

	// 动画器状态列表
	public int frameCount; // 状态个数
	public int frameIndex; // 状态读取index
	/// <summary>
	/// This list, animatorSpeedList and animatorParamArr are parallel per frame: entry i of each
	/// describes the same frame.
	/// </summary>
	public List<PlayerState> playerStateList = new List<PlayerState>(); // 动画状态
	public List<float> animatorSpeedList = new List<float>(); // 之前的速度值（保存动画器的速度属性）
	public AnimatorParamInfo[] animatorParamArr; // 保存动画器状态的表
	public double serverTime;
	public double timestamp;

	public int stepCount;
	public int usedCount;

	public float gravity; // 重力加速度
	
	public string playerId; // 用于判断数据包
	
	public float curHp;//当前血量

	/// <summary>
	/// The array is fixed at three slots. That caps the frames per packet, and InitWithUpdateBm
	/// rejects any larger count.
	/// </summary>
	public PlayerActionInfo ()
	{
		frameIndex = 0;
		animatorParamArr = new AnimatorParamInfo[3];
		for (int i = 0; i < animatorParamArr.Length; ++i) {
			animatorParamArr [i] = new AnimatorParamInfo ();
		}
	}

	/// <summary>
	/// Parses the comma form produced by ToString. Seven fields give distance, time, type, xyz
	/// position and QTE result. Eleven fields add waypoint, extInfo, speed and motor speed. Any
	/// count from 8 to 10 fails on a missing index.
	/// </summary>
	public void InitWithStr (string s)
	{
		string[] sArr = s.Split (',');
		distance = float.Parse (sArr [0]);
		actTime = float.Parse (sArr [1]);
		actType = int.Parse (sArr [2]);
		pos = new Vector3 (float.Parse (sArr [3]), float.Parse (sArr [4]), float.Parse (sArr [5]));
		qteResult = int.Parse (sArr [6]);
		if (sArr.Length > 7) {
			wpIndex = int.Parse (sArr [7]);
			extInfo = sArr [8];
			speed = float.Parse (sArr [9]);
			motorSpeed = float.Parse (sArr [10]);
		} else {
			wpIndex = -1;
			extInfo = string.Empty;
		}
	}
	
	/// <summary>
	/// The first long is a millisecond server time, stored as seconds (1500 gives 1.5). It returns
	/// false with no more reads if nothing follows. The rest follows MakeActBm's order after its
	/// room id.
	/// </summary>
	public bool InitWithActBm(ByteMessage bm)
	{
		serverTime = bm.readLong () / 1000.0;
		if (!bm.hasData) {
			return false;
		}
		distance = bm.readFloat ();
		wpIndex = bm.readInt ();
		curLoop = bm.readShort ();
		actType = bm.readInt ();
		playerId = bm.readString ();
		qteResult = bm.readInt ();
		string extInfo = bm.readString ();
		return true;
	}

	/// <summary>
	/// Action packet layout: room id, distance, current waypoint, loop as short, action type,
	/// player id, QTE result, obstacle gen id.
	/// </summary>
	public static ByteMessage MakeActBm (short cmd, PlayerController playerController, PlayerActType syncAction, QTEResult qteResult, string genId)
	{
		RacePlayerInfo playerInfo = playerController.racePlayerInfo;
		ByteMessage bm = new ByteMessage (cmd);
		bm.writeString (SingletonBase<RaceManager>.getInstance ().raceInfo.pvpRoomId);
		bm.writeFloat (playerInfo.distance.GetValue ()); // 玩家跑动距离
		bm.writeInt (playerController.GetCurrentWaypointIndex ()); // 当前路点
		bm.writeShort ((short)playerInfo.curLoop); // 玩家当前循环圈
		bm.writeInt ((int)syncAction); // 动作类型
		bm.writeString (playerInfo.playerId);
		bm.writeInt ((int)qteResult); // qte结果值
		bm.writeString (genId);
		return bm;
	}
	
	/// <summary>
	/// Mirrors MakeUpdateBm after its room id, with a leading server time. The frame data is
	/// appended to the lists, so ClearPlayerState must run before an instance is reused.
	/// </summary>
	public bool InitWithUpdateBm(ByteMessage bm)
	{
		serverTime = bm.readLong () / 1000.0;
		if (!bm.hasData) {
			return false;
		}
		playerId = bm.readString (); // 判断是否是本人（暂时不需要）
		packIndex = bm.readInt (); // 数据包序号，索引从0开始
		distance = bm.readFloat (); // 玩家当前路程
		wpIndex = bm.readInt ();
		curLoop = bm.readShort (); // 当前圈数
		pos = new Vector3 (bm.readFloat (), bm.readFloat (), bm.readFloat ()); // 玩家当前位置
		// The sender writes Euler angles, so the rotation is rebuilt from them here.
		rot = Quaternion.Euler (new Vector3 (bm.readFloat (), bm.readFloat (), bm.readFloat ()));
		// 人物朝向
		frameCount = bm.readArrLength();
		// A negative count or more than three frames marks the packet invalid. frameCount drops to
		// 0 and the rest is left unread.
		if (frameCount < 0 || frameCount > animatorParamArr.Length) {
			frameCount = 0;
			return false;
		}
		for (int i = 0; i < frameCount; ++i) {
			playerStateList.Add ((PlayerState)bm.readInt ());
			animatorSpeedList.Add (bm.readFloat ());
			animatorParamArr[i].InitWithBm(bm);
		}

		curVelocity = new Vector3 (bm.readFloat (), bm.readFloat (), bm.readFloat ());
		DTG = bm.readFloat ();
		timestamp = bm.readLong () / 1000.0;
		return true;
	}
	
	/// <summary>
	/// Update packet layout: room id, player id, sequence number, distance, waypoint, loop,
	/// position, Euler angles, buffered frames, motor velocity, DTG and local time in milliseconds.
	/// </summary>
	public ByteMessage MakeUpdateBm(short cmd, PlayerController playerController, PlayerActType syncAction, QTEResult result = QTEResult.None, string genId = null)
	{
		RacePlayerInfo playerInfo = playerController.racePlayerInfo;
		Animator anim = playerController.playerAnimator;

		ByteMessage bm = new ByteMessage (cmd);
		bm.writeString(SingletonBase<RaceManager>.getInstance().raceInfo.pvpRoomId);
		bm.writeString(playerInfo.playerId);

		Transform trans = playerController.transform;
		Vector3 angle = trans.eulerAngles;
		// The post-increment on the shared PVPNetwork counter gives each outgoing update its own
		// sequence number, starting from the counter's current value.
		bm.writeInt (PVPNetwork.getInstance().packIndex++);
		bm.writeFloat (playerInfo.distance.GetValue()); // curDistance
		bm.writeInt (playerController.GetCurrentWaypointIndex ());
		bm.writeShort ((short)playerInfo.curLoop);
		bm.writeFloat (trans.position.x);
		bm.writeFloat (trans.position.y);
		bm.writeFloat (trans.position.z);
		bm.writeFloat (angle.x);
		bm.writeFloat (angle.y);
		bm.writeFloat (angle.z);
		// Each frame writes state, speed and the animator param slot with the same index.
		// InitWithUpdateBm reads frames back in that order.
		bm.writeArrLength (playerStateList.Count);
		for (int i = 0; i < playerStateList.Count; ++i) {
			AnimatorParamInfo animatorParamInfo = animatorParamArr[i];
			bm.writeInt((int)playerStateList[i]);
			bm.writeFloat(animatorSpeedList[i]);
			animatorParamInfo.GenBm(bm);
		}
		Vector3 motorVelocity = playerController.GetMotorVelocity ();
		bm.writeFloat (motorVelocity.x);
		bm.writeFloat (motorVelocity.y);
		bm.writeFloat (motorVelocity.z);
		bm.writeFloat (playerController.GetDTG ());
		bm.writeLong (BpUtil.CurrentTimeMilli ());
		return bm;
	}

	/// <summary>
	/// Comma order matches the long form that InitWithStr parses.
	/// </summary>
	public override string ToString ()
	{
		return distance + "," + actTime + "," + actType + "," + pos.x + "," + pos.y + "," + pos.z + "," + qteResult + "," + wpIndex + "," + extInfo + "," + speed + "," + motorSpeed;
	}

	public PlayerState GetLastPlayerState ()
	{
		return playerStateList [playerStateList.Count - 1];
	}

	/// <summary>
	/// Uses the frame just before frameIndex, capped at the last frame received. For example,
	/// frameIndex 2 and frameCount 3 give index 1, and frameIndex 5 gives index 2.
	/// </summary>
	public PlayerState GetCurrentPlayerState ()
	{
		int realFrameIndex = Math.Min (frameIndex - 1, frameCount - 1);
		return playerStateList [realFrameIndex];
	}
	
	public float GetCurrentAnimatorSpeed()
	{
		int realFrameIndex = Math.Min (frameIndex - 1, frameCount - 1);
		return animatorSpeedList[realFrameIndex];
	}

	public AnimatorParamInfo GetCurrentAnimatorParam ()
	{
		int realFrameIndex = Math.Min (frameIndex - 1, frameCount - 1);
		return animatorParamArr [realFrameIndex];
	}
	
	/// <summary>
	/// Snapshots the controller's state and animator speed and params into the next slot. stepCount
	/// chooses the param slot and wraps from 2 back to 0.
	/// </summary>
	public void AddPlayerState(PlayerController playerController)
	{
		Animator anim = playerController.playerAnimator;
		playerStateList.Add(playerController.playerState);
		animatorSpeedList.Add (anim.speed);
		AnimatorParamInfo animatorParamInfo = animatorParamArr [stepCount];
		animatorParamInfo.InitWithAnimator (anim);
		++stepCount;
		if (stepCount >= animatorParamArr.Length) {
			stepCount = 0;
		}
	}

	/// <summary>
	/// Empties both lists, rewinds the slot counter and resets every param slot, so the next packet
	/// starts with no frames.
	/// </summary>
	public void ClearPlayerState ()
	{
		playerStateList.Clear ();
		animatorSpeedList.Clear ();
		stepCount = 0;
		for (int i = 0; i < animatorParamArr.Length; ++i) {
			animatorParamArr[i].ResetData();
		}
	}
}

/// <summary>
/// Race configuration and live race state. The endless-mode progressions and friend-chasing data
/// sit here next to the result flags that pick the result window.
/// </summary>
[Serializable]
public class RaceInfo
{
	public int raceId;
	public int sceneResId;
	public string waypointName;
	public string nextWaypointName1; // 随机waypoint需要的闯关名
	public string nextWaypointName2; // 随机waypoint需要的闯关名
	public string levelObstacle; // .ob文件
	public List<int> waypointIds; // 要下载的waypoint列表
	public float startTime;
	public int countDown; // 倒计时时间（开始时间，视game mode为准）
	public int totalPlayerCount; // 当前屏幕上一共的player数量
	public RaceType raceType; // 竞速类型
	public TreasureSpaceType treasureType; // 藏宝阁子类型
	public RaceState raceState = RaceState.None;
	public bool isFacebookRace; // 是否facebook比赛
	public int loopCount; // 当前圈数（单人模式和pvp模式为同一圈数）
	public float totalPauseTime; // 当前总共暂停时长（同步结算时间用）
	public bool isResume; // 活动是退出后保留时间继续进入比赛
	public string pvpRoomId; // pvp的房间ID
	[NonSerialized]
	public DataLevel dataLevel; // PVE当前闯关信息
	public int pveRespawnDiamond1; // PVE死后第一次扣的钻石数
	public int pveRespawnDiamond2; // PVE死后第二次扣的钻石数
	public bool haveAdRespawn; // 是否有广告次数的复活
	public float freeRespawnDist; // 免费复活的最大距离
	public int levelTargetValue1st; // 关卡1星目标值
	#region Endless 无尽模式用
	// 以下为无尽模式相关参数
	private List<int> _endlessDifficultyList;
	private List<float> _endlessDamageFactorList;
	private List<int> _randomItemDistList;
	private int _endlessIndex;
	private int _endlessIndexStart;
	public bool isEndlessGuide;
	private float _curRandomItemDist;
	private int _randomItemDistIndex = 0;
	public float nextCheckPointDist;
	public float checkPointDelta;
	public float checkPointTime;
	public float endlessInitTime;
	public float curTargetDist;
	public float endlessTime;
	private float _curEndlessDamageFactor = 1f; // 当前无尽难度持续时间
	public int respawnDiamond;//复活的时候所需要扣除的钻石数
	public int respawnAd;//可以直接进行无尽复活的广告次数
	#endregion
	// 无尽waypoint的随机用Mark参数
	private Dictionary<string, Dictionary<int, bool>> wpMarkDict; // 无尽waypoint的随机用Mark表
	private List<int> endlessRewardBoxList = new List<int>(); // 无尽奖励宝箱表
	private int curRewardBoxIndex; // 当前获得的宝箱序号
	public float speedAddBase; // 加速基础值
	public float speedAdd; // 加速increase值
	/// <summary>
	/// Set by InitFriendEndlessList when the server sends zero friends. NextFriendInfo then stops
	/// asking for more.
	/// </summary>
	private bool _noFriendInfo;// 服务器端返回，标识本次无尽确认所有好友的信息代表本次好友无有效信息，不需要再请求好友信息了
	public int bestWeekScore; // 玩家自己的无尽本周最佳成绩
	public LoseType loseType; // 闯关失败原因
	public bool isWin;
	public int star; // 胜利后拿到的星级
	public bool isNewRecord; // 胜利后测试有无更新最佳纪录
	public bool isGotRaceResult;//是否已经获取到比赛结果
	public float remainTime;//现在还能顶多久,单位为秒

	public bool isRaceTargetDone = false; // 当前活动比赛目标完成
	public bool isTalkDone = true;
	// 结算界面好友相关
	#region friend info
	[NonSerialized] // 禁止serial
	private List<FriendEndlessInfo> _friendEndlessList = new List<FriendEndlessInfo>(); // 最佳好友记录
	#endregion
	
	//公会闯关
	public bool isGVGFinish = false;	// 公会闯关时玩家是否到重点

	/// <summary>
	/// These defaults apply until InitEndlessRace overwrites the checkpoint and time values from
	/// the server.
	/// </summary>
	public RaceInfo ()
	{
		countDown = DalsarexConstant.RACE_COUNT_DOWN;
		totalPlayerCount = 0;
		raceType = RaceType.PVE;
		nextCheckPointDist = 50f;
		checkPointDelta = 10f;
		checkPointTime = 30f;
		endlessInitTime = 30f;
		curTargetDist = nextCheckPointDist;
		endlessTime = endlessInitTime;
		isWin = false;
		isGotRaceResult = false;
		treasureType = TreasureSpaceType.None;
		isResume = false;
	}

	/// <summary>
	/// Recreates the friend list. It is marked NonSerialized, so it is not restored with the other
	/// fields.
	/// </summary>
	public void Init4Serialize ()
	{
		_friendEndlessList = new List<FriendEndlessInfo> ();
	}

	/// <summary>
	/// levelId picks the waypoint set and scene through two separate rolls. Random.Range(1, 100)
	/// yields 1 to 99, so "&lt; 50" takes 49 of 99 values. Level -5 is fixed and sets
	/// isEndlessGuide. After that, everything is read from bm in the order the server writes it.
	/// </summary>
	public void InitEndlessRace (ByteMessage bm)
	{
		int levelId = bm.readShort ();
		int tempInt1 = UnityEngine.Random.Range (1, 100);
		int tempInt2 = UnityEngine.Random.Range (1, 100);
		isEndlessGuide = false;
		if (levelId == -1) {
			if (tempInt2 < 50) {
				this.waypointName = "Waypoints_D0-1_98";
			} else {
				this.waypointName = "Waypoints_D0-11_98";
			}
			if (tempInt1 < 50) {
				this.sceneResId = 100;
			} else {
				this.sceneResId = 101;
			}
		} else if (levelId == -3) {
			this.waypointName = "Waypoints_F1";
			if (tempInt1 < 50) {
				this.sceneResId = 120;
			} else {
				this.sceneResId = 121;
			}
		} else if (levelId == -2) {
			if (tempInt2 < 50) {
				this.waypointName = "Waypoints_I1-1_98";
			} else {
				this.waypointName = "Waypoints_I1-2_98";
			}
			if (tempInt1 < 50) {
				this.sceneResId = 110;
			} else {
				this.sceneResId = 111;
			}
		} else if (levelId == -4) {
			this.waypointName = "Waypoints_D1";
			if (tempInt1 < 50) {
				this.sceneResId = 100;
			} else {
				this.sceneResId = 101;
			}
		} else if (levelId == -5) {
			this.waypointName = "Waypoints_D1-1_99";
			this.sceneResId = 100;
			isEndlessGuide = true;
		} else {
			this.waypointName = "Waypoints_D1";
			if (tempInt1 < 50) {
				this.sceneResId = 100;
			} else {
				this.sceneResId = 101;
			}
		}

		// Mark表用
		InitEndlessWpMark ();
		// Must be read before the friend list: the reads follow the message layout.
		bestWeekScore = bm.readInt ();

		// friends
		InitFriendEndlessList (bm);

		//endless
		SetEndlessDifficulty (bm.readString ());
		// Runs after SetEndlessDifficulty. NextDifficultyIndex uses one index for both lists, so
		// this list needs an entry for every difficulty index reached.
		SetEndlessDamageFactor (bm.readString ());
		SetRandomItemDist (bm.readString ());
		respawnDiamond = bm.readInt ();
		nextCheckPointDist = bm.readFloat ();
		checkPointDelta = bm.readFloat ();
		checkPointTime = bm.readFloat ();
		endlessInitTime = bm.readFloat ();
		// Restarts the checkpoint target and timer from the server values just read.
		curTargetDist = nextCheckPointDist;
		endlessTime = endlessInitTime;
		
		// 免费奖励距离
		freeRespawnDist = bm.readFloat ();
		
		// 加速距离
		speedAddBase = bm.readFloat ();
		speedAdd = bm.readFloat ();
		
		// 无尽奖励宝箱表
		string rewardBox = bm.readString ();
		// -1 makes the first GetCurEndlessRewardBox call return entry 0.
		curRewardBoxIndex = -1;
		string[] boxArr = rewardBox.Split (',');
		for (int i = 0, len = boxArr.Length; i < len; ++i) {
			// Empty parts are skipped, so "5,,7," gives [5, 7]. The list is appended to and never
			// cleared here.
			if (!string.IsNullOrEmpty (boxArr [i])) {
				endlessRewardBoxList.Add (int.Parse (boxArr [i]));
			}
		}
	}

	/// <summary>
	/// Appends to the existing list and does not replace it. The zero-count flag only decides
	/// whether NextFriendInfo requests more friends later.
	/// </summary>
	public void InitFriendEndlessList(ByteMessage bm)
	{
		int friendCount = bm.readArrLength ();
		if (friendCount == 0) {
			// 该标志用于判断是继续请求服务器端的好友信息或是直接返回本地数据
			_noFriendInfo = true;
		} else {
			_noFriendInfo = false;
		}
		for (int i = 0; i < friendCount; ++i) {
			FriendEndlessInfo feInfo = new FriendEndlessInfo ();
			feInfo.InitWithBm (bm);
			_friendEndlessList.Add (feInfo);
		}
	}

	/// <summary>
	/// Moves to the next box and clamps at the last one. [10, 20] returns 10, then 20, then 20
	/// again. With an empty list it returns 0.
	/// </summary>
	public int GetCurEndlessRewardBox ()
	{
		++curRewardBoxIndex;
		if (curRewardBoxIndex >= endlessRewardBoxList.Count) {
			curRewardBoxIndex = endlessRewardBoxList.Count - 1;
		}
		if (curRewardBoxIndex >= 0) {
			return endlessRewardBoxList [curRewardBoxIndex];
		}
		return 0;
	}

	/// <summary>
	/// Every comma part must parse as an int. The first value becomes the distance left until the
	/// first random item.
	/// </summary>
	public void SetRandomItemDist (string s)
	{
		_randomItemDistList = new List<int> ();
		string[] sArr = s.Split (',');
		for (int i = 0; i < sArr.Length; ++i) {
			_randomItemDistList.Add (int.Parse (sArr [i]));
		}
		_randomItemDistIndex = 0;
		_curRandomItemDist = _randomItemDistList [_randomItemDistIndex];
	}

	/// <summary>
	/// _endlessIndexStart is the first position whose part is neither "98" nor "99". "98_99_3_5"
	/// gives 2, and it stays 0 if every part is one of those. All parts, including those, go into
	/// the list.
	/// </summary>
	public void SetEndlessDifficulty (string s)
	{
		string[] sArr = s.Split ('_');
		this._endlessIndexStart = 0;
		for (int i = 0; i < sArr.Length; ++i) {
			if (sArr [i] != "98" && sArr [i] != "99") {
				this._endlessIndexStart = i;
				break;
			}
		}
		_endlessDifficultyList = new List<int> ();
		this._endlessIndex = 0;
		for (int i = 0; i < sArr.Length; ++i) {
			_endlessDifficultyList.Add (int.Parse (sArr [i]));
		}
	}

	/// <summary>
	/// This also resets _endlessIndex to 0, so calling it after progress has begun rewinds the
	/// difficulty progression too.
	/// </summary>
	public void SetEndlessDamageFactor (string s)
	{
		string[] sArr = s.Split ('_');
		_endlessDamageFactorList = new List<float> ();
		this._endlessIndex = 0;
		for (int i = 0; i < sArr.Length; ++i) {
			_endlessDamageFactorList.Add (float.Parse (sArr [i]));
		}
	}

	/// <summary>
	/// In endless mode the target moves forward by checkPointDelta and the time grows by
	/// checkPointTime. With the defaults 50, 10 and 30, the first call sets the target to 60, adds
	/// 30 to endlessTime and returns 30. Other modes set the target to checkPointDelta itself and
	/// return 0.
	/// </summary>
	public float RefreshCheckPoint (bool isEndless)
	{
		if (isEndless) {
			nextCheckPointDist += checkPointDelta;
			curTargetDist = nextCheckPointDist;
			endlessTime += checkPointTime;
			return checkPointTime;
		} else {
			nextCheckPointDist = checkPointDelta;
			curTargetDist = nextCheckPointDist;
			return 0;
		}
	}
	
	/// <summary>
	/// Must run before GetRaceResultWndType for race types without their own case, since that path
	/// reads dataLevel.levelMode.
	/// </summary>
	public void ProcessLevelData(DataLevel dataLevel)
	{
		this.dataLevel = dataLevel;
		if (this.raceType == RaceType.PVE) {
			if (this.dataLevel.levelMode == 3) {
				this.levelTargetValue1st = 1;
			} else if (this.dataLevel.levelMode == 1) {
				// Modes 1 and 2 take the integer after the first '_' of the one-star target, so
				// "a_5" gives 5.
				string[] arr = dataLevel.levelOneTarget.Split('_');
				this.levelTargetValue1st = int.Parse(arr[1]);
				this.remainTime = dataLevel.levelTime;
			} else if (this.dataLevel.levelMode == 2) {
				string[] arr = dataLevel.levelOneTarget.Split('_');
				this.levelTargetValue1st = int.Parse (arr[1]);
				this.remainTime = dataLevel.levelTime;
			} else if (this.dataLevel.levelMode == 4) {
				this.remainTime = dataLevel.levelTime;
			}
			// All three star targets are registered for PVE only.
			SingletonBase<RaceTargetManager>.getInstance().AddLevelTarget(dataLevel.levelOneTarget);
			SingletonBase<RaceTargetManager>.getInstance().AddLevelTarget(dataLevel.levelTwoTarget);
			SingletonBase<RaceTargetManager>.getInstance().AddLevelTarget(dataLevel.levelThreeTarget);
		} else if (raceType == RaceType.Treasure) {
			this.remainTime = dataLevel.levelTime;
		} else if (raceType == RaceType.GVG)
		{
			this.remainTime = dataLevel.levelTime;
		}
	}

	/// <summary>
	/// Must run before the other mark methods, since wpMarkDict starts null. Clearing keeps the
	/// same dictionary object.
	/// </summary>
	public void InitEndlessWpMark()
	{
		if (wpMarkDict != null) {
			wpMarkDict.Clear();
		} else {
			wpMarkDict = new Dictionary<string, Dictionary<int,bool>>();
		}
	}

	/// <summary>
	/// Creates the waypoint's set on first use. Adding an index that is already there does nothing.
	/// </summary>
	public void AddWpMark(string wpName, int index)
	{
		Dictionary<int, bool> markDict;
		if (wpMarkDict.ContainsKey (wpName)) {
			markDict = wpMarkDict[wpName];
		} else {
			markDict = new Dictionary<int, bool>();
			wpMarkDict.Add(wpName, markDict);
		}
		if (!markDict.ContainsKey(index)) {
			markDict.Add(index, true);
		}
	}

	/// <summary>
	/// Empties the marks but keeps the waypoint's entry. Unknown names are ignored.
	/// </summary>
	public void ResetWpMark(string wpName)
	{
		if (wpMarkDict.ContainsKey (wpName)) {
			Dictionary<int, bool> markDict = wpMarkDict[wpName];
			markDict.Clear();
		}
	}

	public bool CheckWpMarkExists(string wpName, int index)
	{
		if (wpMarkDict.ContainsKey (wpName)) {
			Dictionary<int, bool> markDict = wpMarkDict[wpName];
			if (markDict.ContainsKey(index)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts down by each waypoint's length. IsNeedRandomItem reports true once this reaches zero
	/// or below.
	/// </summary>
	public void ProcessRandomItemDist (float wpTotalDist)
	{
		_curRandomItemDist -= wpTotalDist;
	}

	public bool IsNeedRandomItem ()
	{
		if (raceType != RaceType.Endless) {
			return false;
		}
		if (_curRandomItemDist <= 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Loads the next spacing and clamps at the last one. Any overshoot is dropped, not carried
	/// over. With [100, 200] and 120 run, the remaining -20 triggers an item, and this call sets
	/// 200.
	/// </summary>
	public void UpdateRandomItem ()
	{
		++_randomItemDistIndex;
		_randomItemDistIndex = Mathf.Min (_randomItemDistIndex, _randomItemDistList.Count - 1);	
		_curRandomItemDist = _randomItemDistList [_randomItemDistIndex];
	}

	/// <summary>
	/// Steps forward before reading, so entry 0 is only seen through GetNextDifficultyIndex. [1, 2,
	/// 3] returns 2, 3, 3. The damage factor moves to the same index.
	/// </summary>
	public int NextDifficultyIndex ()
	{
		++_endlessIndex;
		if (_endlessIndex >= _endlessDifficultyList.Count) {
			_endlessIndex = _endlessDifficultyList.Count - 1;
		}
		int ret = _endlessDifficultyList [_endlessIndex];
		_curEndlessDamageFactor = _endlessDamageFactorList [_endlessIndex];
		return ret;
	}

	/// <summary>
	/// Reads the current entry without advancing.
	/// </summary>
	public int GetNextDifficultyIndex ()
	{
		int ret = _endlessDifficultyList [_endlessIndex];
		return ret;
	}

	public float GetEndlessDamageFactor ()
	{
		return _curEndlessDamageFactor;
	}

	#region 无尽模式的比赛距离相关
	// 无尽模式中玩家和好友的距离
	public FriendEndlessInfo GetCurFriendInfo ()
	{
		if (_friendEndlessList.Count > 0) {
			return _friendEndlessList [0];
		}
		return null;
	}
	
	// 返回好友列表
	public List<FriendEndlessInfo> GetCurFriendInfos()
	{
		return _friendEndlessList;
	}

	/// <summary>
	/// Once the player passes the nearest friend's full distance, that friend is removed. The
	/// player's distance is subtracted from the next friend's curDistance: friends at 100 and 250
	/// with the player at 120 leave 130. When one friend remains and the server had friends, more
	/// are requested.
	/// </summary>
	public bool NextFriendInfo (float playerDistance)
	{
		FriendEndlessInfo tempFeInfo = GetCurFriendInfo ();
		if (tempFeInfo != null && playerDistance > tempFeInfo.distance) {
			_friendEndlessList.RemoveAt (0);
			// 距离重置
			tempFeInfo = GetCurFriendInfo ();
			if (tempFeInfo != null) {
				tempFeInfo.curDistance -= playerDistance;
			}
			if (_friendEndlessList.Count == 1 && !_noFriendInfo) {
				Message_Level.SendLevelEndlessFriendMessage ();
			}
			return true;
		}
		return false;
	}
	#endregion

	#region 竞赛信息相关

	/// <summary>
	/// PVP, Endless, Ladder and GVG map directly. Every other type goes by dataLevel.levelMode: 3
	/// gives the time window, 1 the speed window, and any other mode the generic one.
	/// </summary>
	public RaceResultWndType GetRaceResultWndType ()
	{
		RaceResultWndType ret;
		switch (raceType) {
		case RaceType.PVP:
			ret = isWin ? RaceResultWndType.PvpRaceWin : RaceResultWndType.PvpRaceLose;
			break;
		case RaceType.Endless: // 无尽
			ret = RaceResultWndType.EndLessRaceWin;
			break;
		case RaceType.Ladder:// 天梯
			ret = isWin ? RaceResultWndType.LadderRaceWin : RaceResultWndType.LadderRaceLose;
			break;
		case RaceType.GVG:
			ret = RaceResultWndType.GVG;
			break;
		default:// 活动关卡
			switch (dataLevel.levelMode) {
			case 3:
				ret = isWin ? RaceResultWndType.TimeRaceWin : RaceResultWndType.TimeRaceLose;
				break;
			case 1:
				ret = isWin ? RaceResultWndType.SpeedRaceWin : RaceResultWndType.SpeedRaceLose;
				break;
			default:
				ret = isWin ? RaceResultWndType.RaceWin : RaceResultWndType.RaceLose;
				break;
			}
			break;
		}
		return ret;
	}

	/// <summary>
	/// True for both the time and speed result windows.
	/// </summary>
	public bool isTimeRace {
		get {
			return (GetRaceResultWndType () == RaceResultWndType.TimeRaceWin || GetRaceResultWndType () == RaceResultWndType.TimeRaceLose || GetRaceResultWndType () == RaceResultWndType.SpeedRaceWin || GetRaceResultWndType () == RaceResultWndType.SpeedRaceLose);
		}
	}

	public bool isSpeedRace ()
	{
		return GetRaceResultWndType () == RaceResultWndType.SpeedRaceWin || GetRaceResultWndType () == RaceResultWndType.SpeedRaceLose;
	}
	
	public bool isRankRace {
		get {
			RaceResultWndType type = GetRaceResultWndType();
			return (type == RaceResultWndType.SpeedRaceWin || type == RaceResultWndType.SpeedRaceLose);
		}
	}

	/// <summary>
	/// The star count is cast straight to the enum, so star values must match its members.
	/// </summary>
	public RaceResultFinishType GetRaceResultFinishType ()
	{
		return (RaceResultFinishType)star;
	}
	#endregion
}

/// <summary>
/// Pairs an obstacle type and id with the Lua function name stored for that item.
/// </summary>
public class RaceItemInfo
{
	public int obstalceType;
	public int obstalceId;
	public string funcLuaName;

	public RaceItemInfo (int obstalceType, int obstalceId, string funcLuaName)
	{
		this.obstalceType = obstalceType;
		this.obstalceId = obstalceId;
		this.funcLuaName = funcLuaName;
	}
}
