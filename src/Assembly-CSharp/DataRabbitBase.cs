/*
 * Loads one rabbit's full configuration from XML, then Init derives its skill groups, unlock type,
 * condition text and two prices. Init reads rabbitSkillId, unlockDesc and both price strings, so
 * it can only run after initWithXml has stored them. unlockDesc decides which prices are parsed: a
 * non-None type parses both, a None type read from the string parses neither, and an empty string
 * parses only the after-unlock price. DeepClone copies stored and derived fields and gives the
 * clone its own skill lists.
 */
using System;
using com.dalsarex.c2c;
using System.Collections.Generic;
using System.Security;
using System.Globalization;

public class DataRabbitBase
{
	public Int32						rabbitId { get; set; }
	public String						rabbitBgIcon { get; set; }
	public String						rabbitHeadIcon { get; set; }
	public String						rabbitRewardIcon { get; set; }
	public String						rabbitUnlockIcon { get; set; }
	public String						rabbitName { get; set; }
	public Int32						rabbitType { get; set; }
	public String						rabbitDesc { get; set; }
	public Single						scaleFactor { get; set; }
	public Int32						defaultAvId { get; set; }
	public String						unlockCondition { get; set; }
	public String						unlockDesc { get; set; }
	public String						beforeunlockPrice { get; set; }
	public String						afterunlockPrice { get; set; }
	public Int32						onePeriodNitro { get; set; }
	public Int32						twoPeriodNitro { get; set; }
	public Int32						threePeriodNitro { get; set; }
	public Int32						nitroCostSpeed { get; set; }
	public Int32						nitroPerfectAdditionPer { get; set; }
	public Int32						nitroSpiritAdditionPer { get; set; }
	public Int32						startQteAdditionPer { get; set; }
	public Int32						resultCoinAdditionPer { get; set; }
	public Int32						resultPointAdditionPer { get; set; }
	public Int32						resultExpAdditionPer { get; set; }
	public Single						jumpHeight { get; set; }
	public Int32						gravity { get; set; }
	public Int32						airSlideGravity { get; set; }
	public Int32						startSpeed { get; set; }
	public Int32						initLvl { get; set; }
	public Int32						maxLvl { get; set; }
	public Single						nitroSpeedAddition { get; set; }
	public Int32						startNitro { get; set; }
	public Int32						tough { get; set; }
	public String						soundNitro { get; set; }
	public String						soundHit { get; set; }
	public String						soundPerfect { get; set; }
	public String						soundIdle1 { get; set; }
	public String						soundIdle2 { get; set; }
	public String						rabbitSkillId { get; set; }
	public Single						readySpeed { get; set; }
	public Single						climbZAdjust { get; set; }
	public Single						headYAdjust { get; set; }
	public Single						flyCamUp { get; set; }
	public Single						flyCamForward { get; set; }
	public String						capsuleAdjust1 { get; set; }
	public String						capsuleAdjust2 { get; set; }
	public String						capsuleAdjust3 { get; set; }
	/// <summary>
	/// initWithXml reads no attribute for rabbitChipId, so after loading it keeps 0 or whatever a
	/// caller set.
	/// </summary>
	public Int32						rabbitChipId { get; set;}

	/// <summary>
	/// Filled from the rabbit_sort attribute.
	/// </summary>
	public Int32							rabbitOrder = 0;
	public String							rabbitTypeStr;
	/// <summary>
	/// Stays None until Init reads a non-empty unlockDesc.
	/// </summary>
	public RabbitLockType					lockType = RabbitLockType.None;
	public String							conditionStr;
	/// <summary>
	/// beforePrice and afterPrice keep their default SpawnBase values when the matching price
	/// string is empty or is not parsed.
	/// </summary>
	public SpawnBase						beforePrice = new SpawnBase();
	public SpawnBase						afterPrice = new SpawnBase();
	public Boolean CanBoughtInUnlock
	{
		get {
			// True only for BoughtAnyTime; every other lock type, None included, returns false.
			return this.lockType == RabbitLockType.BoughtAnyTime;
		}
	}
	/// <summary>
	/// Two slots, indexed by the last digit of a skill id minus one; Init replaces this array.
	/// </summary>
	public LinkedList<Int32>[]				skillClassify = new LinkedList<int>[2];

	private void Init()
	{
		ConfigDataModel configData = ConfigDataModel.getInstance();

		// rabbit_skill_id must be present, because a null string throws here, and every part must
		// parse as an integer.
		var rabbitSkillIdData = this.rabbitSkillId.Split(new[] { '_' });
		// Replacing the array drops lists from an earlier call, so reloading an object does not
		// keep its old skills.
		this.skillClassify = new LinkedList<Int32>[2];
		for(var i = 0; i < rabbitSkillIdData.Length; i++)
		{
			var skillId = Int32.Parse(rabbitSkillIdData[i]);
			// The final digit picks the slot: "1012_2021" puts 1012 in slot 1 (2 - 1) and 2021 in
			// slot 0. A final digit of 0 or above 2 indexes outside the array and throws.
			var skillClassifyId = skillId % 10;
			// A fresh list is made for each id, so when two ids share a final digit the slot keeps
			// only the later one.
			this.skillClassify[skillClassifyId-1] = new LinkedList<Int32>();
			this.skillClassify[skillClassifyId-1].AddLast(skillId);
		}

		// 解锁类型和解锁条件 1~3
		if (!String.IsNullOrEmpty(this.unlockDesc))
		{
			// 有字符串 但是 由于服务器表格没有修改 还是为 None 的状态
			var unlockData = this.unlockDesc.Split(new[] { '_' });

			// unlock_desc has the form "type_wordId": "2_1001" sets lockType to member 2 and looks
			// up word "1001".
			this.lockType = (RabbitLockType)(Int32.Parse(unlockData[0]));

			// A string whose type is None returns early: conditionStr stays unset and neither
			// price is parsed, not even the after-unlock one.
			if (this.lockType == RabbitLockType.None)
			{
				// 服务器数据 有问题的地方
				return;
			}

			// 语言表中的文本
			this.conditionStr = ConfigDataModel.getInstance().GetBpWordById(unlockData[1]);

			if (!String.IsNullOrEmpty(this.afterunlockPrice))
			{
				// 解锁后的 道具
				var priceData = this.afterunlockPrice.Split(new[] { '_' });
				// Ids are stored as read, with no GetResTypeId mapping: "1_500" gives id 1 and
				// para 500.
				this.afterPrice.id = int.Parse(priceData[0]);
				this.afterPrice.para = int.Parse(priceData[1]);
			}

			// beforeunlock_price is parsed only on this branch; the empty-unlockDesc branch below
			// ignores it.
			if (!String.IsNullOrEmpty(this.beforeunlockPrice))
			{
				// 解锁前的优惠道具
				var priceData = this.beforeunlockPrice.Split(new[] { '_' });
				// Uses the same "id_amount" layout as the after-unlock price.
				this.beforePrice.id = int.Parse(priceData[0]);
				this.beforePrice.para = int.Parse(priceData[1]);
			}
		}
		else
		{
			// 服务器 数据是 没有解锁显示的兔子
			// 配置文件为 字符串和其他参数都为空
			this.lockType = RabbitLockType.None;

			if (!String.IsNullOrEmpty(this.afterunlockPrice))
			{
				// 解锁后的 道具
				var priceData = this.afterunlockPrice.Split(new[] {'_'});
				this.afterPrice.id = int.Parse(priceData[0]);
				this.afterPrice.para = int.Parse(priceData[1]);
			}
		}
	}

	public void initWithXml( SecurityElement child )
	{
		// Every attribute read with Int32.Parse or Single.Parse here is required. The float
		// attributes use the invariant culture, so "0.5" parses the same under any device locale.
		rabbitId = Int32.Parse( child.Attribute( "rabbit_id" ));
		rabbitBgIcon = child.Attribute( "rabbit_bg_icon" );
		rabbitHeadIcon = child.Attribute( "rabbit_head_icon" );
		rabbitRewardIcon = child.Attribute( "rabbit_reward_icon" );
		rabbitUnlockIcon = child.Attribute( "rabbit_unlock_icon" );
		rabbitName = child.Attribute( "rabbit_name" );
		rabbitType = Int32.Parse( child.Attribute( "rabbit_type" ));
		rabbitDesc = child.Attribute( "rabbit_desc" );
		scaleFactor = Single.Parse( child.Attribute( "scale_factor" ), CultureInfo.InvariantCulture);
		defaultAvId = Int32.Parse( child.Attribute( "default_av_id" ));
		unlockCondition = child.Attribute( "unlock_condition" );
		unlockDesc = child.Attribute( "unlock_desc" );
		beforeunlockPrice = child.Attribute( "beforeunlock_price" );
		afterunlockPrice = child.Attribute( "afterunlock_price" );
		onePeriodNitro = Int32.Parse( child.Attribute( "one_period_nitro" ));
		twoPeriodNitro = Int32.Parse( child.Attribute( "two_period_nitro" ));
		threePeriodNitro = Int32.Parse( child.Attribute( "three_period_nitro" ));
		nitroCostSpeed = Int32.Parse( child.Attribute( "nitro_cost_speed" ));
		nitroPerfectAdditionPer = Int32.Parse( child.Attribute( "nitro_perfect_addition_per" ));
		nitroSpiritAdditionPer = Int32.Parse( child.Attribute( "nitro_spirit_addition_per" ));
		startQteAdditionPer = Int32.Parse( child.Attribute( "start_qte_addition_per" ));
		resultCoinAdditionPer = Int32.Parse( child.Attribute( "result_coin_addition_per" ));
		resultPointAdditionPer = Int32.Parse( child.Attribute( "result_point_addition_per" ));
		resultExpAdditionPer = Int32.Parse( child.Attribute( "result_exp_addition_per" ));
		jumpHeight = Single.Parse( child.Attribute( "jump_height" ), CultureInfo.InvariantCulture);
		gravity = Int32.Parse( child.Attribute( "gravity" ));
		airSlideGravity = Int32.Parse( child.Attribute( "air_slide_gravity" ));
		startSpeed = Int32.Parse( child.Attribute( "start_speed" ));
		initLvl = Int32.Parse( child.Attribute( "init_lvl" ));
		maxLvl = Int32.Parse( child.Attribute( "max_lvl" ));
		nitroSpeedAddition = Single.Parse( child.Attribute( "nitro_speed_addition" ), CultureInfo.InvariantCulture);
		startNitro = Int32.Parse( child.Attribute( "start_nitro" ));
		tough = Int32.Parse( child.Attribute( "tough" ));
		soundNitro = child.Attribute( "sound_nitro" );
		soundHit = child.Attribute( "sound_hit" );
		soundPerfect = child.Attribute( "sound_perfect" );
		soundIdle1 = child.Attribute( "sound_idle1" );
		soundIdle2 = child.Attribute( "sound_idle2" );
		rabbitSkillId = child.Attribute( "rabbit_skill_id" );
		readySpeed = Single.Parse( child.Attribute( "ready_speed" ), CultureInfo.InvariantCulture);
		climbZAdjust = Single.Parse( child.Attribute( "climb_z_adjust" ), CultureInfo.InvariantCulture);
		headYAdjust = Single.Parse( child.Attribute( "head_y_adjust" ), CultureInfo.InvariantCulture);
		flyCamUp = Single.Parse( child.Attribute( "fly_cam_up" ), CultureInfo.InvariantCulture);
		flyCamForward = Single.Parse( child.Attribute( "fly_cam_forward" ), CultureInfo.InvariantCulture);
		capsuleAdjust1 = child.Attribute( "capsule_adjust1" );
		capsuleAdjust2 = child.Attribute( "capsule_adjust2" );
		capsuleAdjust3 = child.Attribute( "capsule_adjust3" );
		rabbitOrder = Int32.Parse(child.Attribute("rabbit_sort"));

		// Init runs last, so every attribute it depends on is already assigned.
		Init();
	}

	public static DataRabbitBase DeepClone( DataRabbitBase srcData )
	{
		DataRabbitBase rb = new DataRabbitBase {
			rabbitId = srcData.rabbitId,
			rabbitBgIcon = srcData.rabbitBgIcon,
			rabbitHeadIcon = srcData.rabbitHeadIcon,
			rabbitRewardIcon = srcData.rabbitRewardIcon,
			rabbitUnlockIcon = srcData.rabbitUnlockIcon,
			rabbitName = srcData.rabbitName,
			rabbitType = srcData.rabbitType,
			rabbitDesc = srcData.rabbitDesc,
			scaleFactor = srcData.scaleFactor,
			defaultAvId = srcData.defaultAvId,
			unlockCondition = srcData.unlockCondition,
			unlockDesc = srcData.unlockDesc,
			beforeunlockPrice = srcData.beforeunlockPrice,
			afterunlockPrice = srcData.afterunlockPrice,
			onePeriodNitro = srcData.onePeriodNitro,
			twoPeriodNitro = srcData.twoPeriodNitro,
			threePeriodNitro = srcData.threePeriodNitro,
			nitroCostSpeed = srcData.nitroCostSpeed,
			nitroPerfectAdditionPer = srcData.nitroPerfectAdditionPer,
			nitroSpiritAdditionPer = srcData.nitroSpiritAdditionPer,
			startQteAdditionPer = srcData.startQteAdditionPer,
			resultCoinAdditionPer = srcData.resultCoinAdditionPer,
			resultPointAdditionPer = srcData.resultPointAdditionPer,
			resultExpAdditionPer = srcData.resultExpAdditionPer,
			jumpHeight = srcData.jumpHeight,
			gravity = srcData.gravity,
			airSlideGravity = srcData.airSlideGravity,
			startSpeed = srcData.startSpeed,
			initLvl = srcData.initLvl,
			maxLvl = srcData.maxLvl,
			nitroSpeedAddition = srcData.nitroSpeedAddition,
			startNitro = srcData.startNitro,
			tough = srcData.tough,
			soundNitro = srcData.soundNitro,
			soundHit = srcData.soundHit,
			soundPerfect = srcData.soundPerfect,
			soundIdle1 = srcData.soundIdle1,
			soundIdle2 = srcData.soundIdle2,
			rabbitSkillId = srcData.rabbitSkillId,
			readySpeed = srcData.readySpeed,
			climbZAdjust = srcData.climbZAdjust,
			headYAdjust = srcData.headYAdjust,
			flyCamUp = srcData.flyCamUp,
			flyCamForward = srcData.flyCamForward,
			capsuleAdjust1 = srcData.capsuleAdjust1,
			capsuleAdjust2 = srcData.capsuleAdjust2,
			capsuleAdjust3 = srcData.capsuleAdjust3,
			rabbitChipId = srcData.rabbitChipId,
			rabbitOrder = srcData.rabbitOrder,
			rabbitTypeStr = srcData.rabbitTypeStr,
			lockType = srcData.lockType,
			conditionStr = srcData.conditionStr,
			beforePrice = srcData.beforePrice,
			afterPrice = srcData.afterPrice,
		};
		// The clone's array has the same length as the source array, and null slots stay null in
		// the clone.
		rb.skillClassify = new LinkedList<Int32>[srcData.skillClassify.Length];
		for (var i = 0; i < srcData.skillClassify.Length; i++)
		{
			if (srcData.skillClassify[i] != null)
			{
				// Each list is copied into a new LinkedList, so editing the clone's skills leaves
				// the source intact.
				rb.skillClassify[i] = new LinkedList<Int32>(srcData.skillClassify[i]);
			}
		}
		return rb;
	}
}
