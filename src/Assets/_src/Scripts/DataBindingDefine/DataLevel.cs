/*
 * Holds one level row from an XML config element and derives ready-to-use data from it while
 * loading. initWithXml parses every attribute; InitCondition then splits the scene resource id,
 * chooses the UI target type, and parses the condition and reward strings. After that the level
 * adds itself to its chapter from ConfigDataModel and splits the bubble talk text. Because of this
 * order, the level is only attached if its chapter is already loaded, and the derived fields need
 * every attribute to have been read first. SpendLevelStamina is the only runtime action.
 */
using System.Collections.Generic;
using System.Security;
using System;
using System.Globalization;

public class DataLevel
{
	public int levelId { get; set; }
	public int chapterId { get; set; }
	public string levelWp { get; set; }
	public string levelObstacle { get; set; }
	public int levelShortName { get; set; }
	public string levelName { get; set; }
	public int levelType { get; set; }
	public int levelMode { get; set; }
	public int levelNumber { get; set; }
	public int levelSpacing { get; set; }
	public int levelOffest { get; set; }
	public string levelCondition { get; set; }
	public int levelVitCost { get; set; }
	public string levelOneTarget { get; set; }
	public string levelTwoTarget { get; set; }
	public string levelThreeTarget { get; set; }
	public string levelUiReward { get; set; }
	public int levelOneReward { get; set; }
	public int levelTwoReward { get; set; }
	public int levelThreeReward { get; set; }
	public int levelMaxCoin { get; set; }
	public int levelUnlockEquip { get; set; }
	public string levelClean { get; set; }
	public int levelSceneResId { get; set; }
	public int levelIsRookie { get; set; }
	public float levelTime { get; set; }
	public float levelDamageFactor { get; set; }
	public int levelPointX { get; set; }
	public int levelPointY { get; set; }
	public string levelStory { get; set; }
	public string camFixPos { get; set; }
	public string bubbleTalk { get; set; }

    /// <summary>
    /// resType, targetType and isNight are not XML attributes; InitCondition derives them.
    /// </summary>
    public Level2DModelType resType;
    public LevelUITargetType targetType;

    public bool isNight;

    /// <summary>
    /// Filled by splitting bubbleTalk on commas; stays empty when bubbleTalk is empty.
    /// </summary>
    public List<string> talkList = new List<string>();

    /// <summary>
    /// Appended to and never cleared here, so a second initWithXml on the same instance adds the
    /// rewards again.
    /// </summary>
    public List<RewardLocalBase> rewardList = new List<RewardLocalBase>();

    /// <summary>
    /// Spends levelVitCost stamina through ResourceManager.SpendNoCheck; this method tests nothing
    /// itself before spending.
    /// </summary>
    public void SpendLevelStamina()
    {
        ResourceManager.SpendNoCheck(ResType.Stamina, this.levelVitCost);
    }

    /// <summary>
    /// Parsed from levelCondition as id and para pairs; stays null when levelCondition is empty.
    /// </summary>
    public SpawnBase[] condition;

    private void InitCondition()
    {
        // The tens and higher digits pick the scene model type and the last digit flags night, so
        // 31 gives resType 3 with isNight true, while 30 gives resType 3 with isNight false.
        this.resType = (Level2DModelType)(this.levelSceneResId / 10);
        // Equivalent to levelSceneResId % 10 for non-negative ids.
        int nightType = this.levelSceneResId - this.levelSceneResId/10*10;
        this.isNight = nightType == 1;
        LevelType tempLevelType = (LevelType)this.levelType;
        // Normal levels take their target type straight from levelMode; New, Reward and Adorn map
        // to fixed types; any other levelType leaves targetType at its current value.
        switch (tempLevelType)
        {
            case LevelType.Normal:
                this.targetType = (LevelUITargetType)this.levelMode;
                break;
            case LevelType.New:
                this.targetType = LevelUITargetType.level_ui_new;
                break;
            case LevelType.Reward:
                this.targetType = LevelUITargetType.level_ui_reward;
                break;
            case LevelType.Adorn:
                this.targetType = LevelUITargetType.level_ui_adorn;
                break;
        }
        if (!string.IsNullOrEmpty(levelCondition))
        {
            // The format is id_para pairs joined by commas, so "2_15,4_3" makes two entries: id 2
            // with para 15, and id 4 with para 3.
            string[] conditions =  this.levelCondition.Split(',');
            this.condition = new SpawnBase[conditions.Length];
            for (int i = 0; i < conditions.Length; ++i)
            {
                string[] conditionitems = conditions[i].Split('_');
                this.condition[i].id = int.Parse(conditionitems[0]);
                this.condition[i].para = int.Parse(conditionitems[1]);
            }
        }
        if (!string.IsNullOrEmpty(levelUiReward))
        {
            // ResourceManager parses levelUiReward into RewardItems, and each one is packed into a
            // RewardLocalBase.
            RewardItem[] partOneRewards =
                ResourceManager.GetRewardFormatItems(this.levelUiReward);
            for (int i = 0; i < partOneRewards.Length; ++i)
            {
                rewardList.Add(ResourceManager.PackRewardBasePara(partOneRewards[i]));
            }
        }
        
    }


    public void initWithXml(SecurityElement child) 
    {
		levelId = int.Parse(child.Attribute("level_id"));
		chapterId = int.Parse(child.Attribute("chapter_id"));
		levelWp = child.Attribute("level_wp");
		levelObstacle = child.Attribute("level_obstacle");
		levelShortName = int.Parse(child.Attribute("level_short_name"));
		levelName = child.Attribute("level_name");
		levelType = int.Parse(child.Attribute("level_type"));
		levelMode = int.Parse(child.Attribute("level_mode"));
		levelNumber = int.Parse(child.Attribute("level_number"));
		levelSpacing = int.Parse(child.Attribute("level_spacing"));
		levelOffest = int.Parse(child.Attribute("level_offest"));
		levelCondition = child.Attribute("level_condition");
		levelVitCost = int.Parse(child.Attribute("level_vit_cost"));
		levelOneTarget = child.Attribute("level_one_target");
		levelTwoTarget = child.Attribute("level_two_target");
		levelThreeTarget = child.Attribute("level_three_target");
		levelUiReward = child.Attribute("level_ui_reward");
		levelOneReward = int.Parse(child.Attribute("level_one_reward"));
		levelTwoReward = int.Parse(child.Attribute("level_two_reward"));
		levelThreeReward = int.Parse(child.Attribute("level_three_reward"));
		levelMaxCoin = int.Parse(child.Attribute("level_max_coin"));
		levelUnlockEquip = int.Parse(child.Attribute("level_unlock_equip"));
		levelClean = child.Attribute("level_clean");
		levelSceneResId = int.Parse(child.Attribute("level_scene_res_id"));
		levelIsRookie = int.Parse(child.Attribute("level_is_rookie"));
		levelTime = float.Parse(child.Attribute("level_time"), CultureInfo.InvariantCulture);
		levelDamageFactor = float.Parse(child.Attribute("level_damage_factor"), CultureInfo.InvariantCulture);
		levelPointX = int.Parse(child.Attribute("level_point_X"));
		levelPointY = int.Parse(child.Attribute("level_point_Y"));
		levelStory = child.Attribute("level_story");
		camFixPos = child.Attribute("cam_fix_pos");
		bubbleTalk = child.Attribute("bubble_talk");
        // This has to run after all attributes are parsed, since it reads levelType, levelMode,
        // levelSceneResId, levelCondition and levelUiReward.
        this.InitCondition();

        // A chapter id of 0 skips attaching; if the chapter lookup returns null the level is
        // attached nowhere and no error is raised.
        if (this.chapterId != 0)
        {
            DataChapter tempDataChapter =
                ConfigDataModel.getInstance().GetChapter(this.chapterId);
            if (tempDataChapter != null)
            {
                tempDataChapter.levelList.Add(this);
            }
        }

        // Each comma-separated piece becomes one talk entry, kept in order.
        if (!string.IsNullOrEmpty(this.bubbleTalk))
        {
            string[] talks = this.bubbleTalk.Split(',');
            for (int i = 0; i < talks.Length; ++i)
            {
                talkList.Add(talks[i]);
            }
        }
    }
    



    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataLevel DeepClone(DataLevel srcData)
    {
        // The lists and the condition array are copied into new containers, so the clone can
        // change them independently; Array.Clone copies the elements shallowly.
        DataLevel copyedData = new DataLevel()
        {
        	levelId = srcData.levelId,
			chapterId = srcData.chapterId,
			levelWp = srcData.levelWp,
			levelObstacle = srcData.levelObstacle,
			levelShortName = srcData.levelShortName,
			levelName = srcData.levelName,
			levelType = srcData.levelType,
			levelMode = srcData.levelMode,
			levelNumber = srcData.levelNumber,
			levelSpacing = srcData.levelSpacing,
			levelOffest = srcData.levelOffest,
			levelCondition = srcData.levelCondition,
			levelVitCost = srcData.levelVitCost,
			levelOneTarget = srcData.levelOneTarget,
			levelTwoTarget = srcData.levelTwoTarget,
			levelThreeTarget = srcData.levelThreeTarget,
			levelUiReward = srcData.levelUiReward,
			levelOneReward = srcData.levelOneReward,
			levelTwoReward = srcData.levelTwoReward,
			levelThreeReward = srcData.levelThreeReward,
			levelMaxCoin = srcData.levelMaxCoin,
			levelUnlockEquip = srcData.levelUnlockEquip,
			levelClean = srcData.levelClean,
			levelSceneResId = srcData.levelSceneResId,
			levelIsRookie = srcData.levelIsRookie,
			levelTime = srcData.levelTime,
			levelDamageFactor = srcData.levelDamageFactor,
			levelPointX = srcData.levelPointX,
			levelPointY = srcData.levelPointY,
			levelStory = srcData.levelStory,
			camFixPos = srcData.camFixPos,
			bubbleTalk = srcData.bubbleTalk,
			resType = srcData.resType,
			targetType = srcData.targetType,
			isNight = srcData.isNight,
			talkList = new List<string>(srcData.talkList),
			rewardList = new List<RewardLocalBase>(srcData.rewardList),
			condition = srcData.condition == null ? null : (SpawnBase[])srcData.condition.Clone(),
        };
        
        return copyedData;
    }
}
