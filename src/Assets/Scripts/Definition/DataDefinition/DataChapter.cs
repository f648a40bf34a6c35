/*
 * Holds one chapter definition read from an XML element, plus values that initWithXml derives from
 * it. Besides copying attributes, initWithXml turns the UI reward string into a
 * RewardLocalCollection through ResourceManager. It also splits the boss waypoint string into
 * three integer lists that share indexes. DeepClone copies the scalar properties, rebuilds the
 * collection from chapterUiReward instead of sharing it, and gives the clone its own copies of the
 * three boss lists.
 */
using UnityEngine;
using System;
using System.Security;
using System.Collections.Generic;
using System.Globalization;

public class DataChapter
{
	public RewardLocalCollection collection;
	public List<DataLevel> levelList = new List<DataLevel>();

	/// <summary>
	/// bossWpList, bossFixDirectionList and bossRotateList are filled in step, so index i of each
	/// comes from the i-th comma-separated entry of bossWaypoint.
	/// </summary>
	public List<int> bossWpList = new List<int>();
	public List<int> bossFixDirectionList = new List<int>();
	public List<int> bossRotateList = new List<int>();

	public DataChapter()
    {
        
    }

    public int chapterId { get; set; }

    public string chapterShortName { get; set; }

    public string chapterName { get; set; }

    public int rewardRankSCount { get; set; }

    public int chapterReward { get; set; }

    public string chapterUiReward { get; set; }

    public string chapterScene { get; set; }

    public string fogColor { get; set; }

    public int fogType { get; set; }

    public float fogDensity { get; set; }

    public string ambientLight { get; set; }

    public int lightmapCount { get; set; }

    public string lightmapName { get; set; }

    public int bossAvatarId { get; set; }

    public string bossWaypoint { get; set; }

    public int activeChapterReward { get; set; }

    public string activeChapterUiReward { get; set; }

    public void initWithXml(SecurityElement child)
    {
        chapterId = int.Parse(child.Attribute("chapter_id"));
        chapterShortName = child.Attribute("chapter_short_name");
        chapterName = child.Attribute("chapter_name");
        rewardRankSCount = int.Parse(child.Attribute("reward_rank_s_count"));
        chapterReward = int.Parse(child.Attribute("chapter_reward"));
        chapterUiReward = child.Attribute("chapter_ui_reward");
        chapterScene = child.Attribute("chapter_scene");
        fogColor = child.Attribute("fog_color");
        fogType = int.Parse(child.Attribute("fog_type"));
        // Fog density uses the invariant culture, so a decimal point reads the same on every
        // locale.
        fogDensity = float.Parse(child.Attribute("fog_density"), CultureInfo.InvariantCulture);
        ambientLight = child.Attribute("ambient_light");
        lightmapCount = int.Parse(child.Attribute("lightmap_count"));
        lightmapName = child.Attribute("lightmap_name");
        bossAvatarId = int.Parse(child.Attribute("boss_avatar_id"));
        bossWaypoint = child.Attribute("boss_waypoint");

		// The collection is built from the UI reward string, not from the chapterReward id.
		RewardItem[] items = ResourceManager.GetRewardFormatItems(chapterUiReward);
		collection = new RewardLocalCollection(items);

		// Each comma-separated entry needs at least three underscore-separated integers. For
		// example, "4_1_90,7_0_0" adds 4 and 7 to bossWpList, 1 and 0 to bossFixDirectionList, and
		// 90 and 0 to bossRotateList. An empty or null bossWaypoint, or an entry with fewer parts,
		// throws, and the active chapter reward fields read below then stay unset.
		string[] bossArr = bossWaypoint.Split(',');
		for (int i = 0; i < bossArr.Length; i++) {
			string[] paramArr = bossArr[i].Split('_');
			bossWpList.Add(int.Parse(paramArr[0]));
			bossFixDirectionList.Add(int.Parse(paramArr[1]));
			bossRotateList.Add(int.Parse(paramArr[2]));
		}

		activeChapterReward = int.Parse(child.Attribute("active_chapter_reward"));
		activeChapterUiReward = child.Attribute("active_chapter_ui_reward");
    }

    public static DataChapter DeepClone(DataChapter srcData)
    {
        return new DataChapter
        {
            chapterId = srcData.chapterId,
            chapterShortName = srcData.chapterShortName,
            chapterName = srcData.chapterName,
            rewardRankSCount = srcData.rewardRankSCount,
            chapterReward = srcData.chapterReward,
            chapterUiReward = srcData.chapterUiReward,
            chapterScene = srcData.chapterScene,
            fogColor = srcData.fogColor,
            fogType = srcData.fogType,
            fogDensity = srcData.fogDensity,
            ambientLight = srcData.ambientLight,
            lightmapCount = srcData.lightmapCount,
            lightmapName = srcData.lightmapName,
            bossAvatarId = srcData.bossAvatarId,
            bossWaypoint = srcData.bossWaypoint,
            activeChapterReward = srcData.activeChapterReward,
            activeChapterUiReward = srcData.activeChapterUiReward,
            collection = srcData.collection == null ? null : new RewardLocalCollection(ResourceManager.GetRewardFormatItems(srcData.chapterUiReward)),
            bossWpList = new List<int>(srcData.bossWpList),
            bossFixDirectionList = new List<int>(srcData.bossFixDirectionList),
            bossRotateList = new List<int>(srcData.bossRotateList),
        };
    }
}
