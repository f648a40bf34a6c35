using System.Collections.Generic;
using Xunit;

// The config tables under Resources/ConfigXml, loaded by ConfigDataModel.initData as LoginScene.FinishPatch does.
public class ConfigDataModelTests
{
    /// <summary>
    /// Load takes whatever instance the singleton holds and always runs initData on it. A second
    /// call to initData on the same model is exactly what
    /// LoadingAgainRebuildsTheTablesWithoutDuplicates checks.
    /// </summary>
    static ConfigDataModel Load()
    {
        ConfigDataModel model = SingletonBase<ConfigDataModel>.getInstance();
        model.initData();
        return model;
    }

    [Fact]
    public void EveryTableLoadsAndTheWordsAreSimplifiedChinese()
    {
        UnityEngine.Engine.Reset();
        ConfigDataModel model = Load();

        Assert.Equal("chs", GameManager.languageShortName);
        Assert.Equal("确定", model.GetBpWord(LanguageConstantType.btn_confirm));
        Assert.Equal("金币", model.GetBpWordById(model.GetItemInfo(1001).itemName));
        // GetFormatLang takes the key as the enum name in text and inserts 100 into that word,
        // which gives "获得金币100".
        Assert.Equal("获得金币100", model.GetFormatLang(LanguageConstantType.tip_get_reward1.ToString(), 100));
    }

    [Fact]
    public void ARabbitHasItsAvatarsAndItsTwoSkills()
    {
        UnityEngine.Engine.Reset();
        ConfigDataModel model = Load();

        DataRabbitBase rabbit = model.GetRabbitBase(1);
        Assert.Equal(1, model.GetRabbitAv(rabbit.defaultAvId).rabbitId);
        Assert.Contains(rabbit.defaultAvId, model.GetRabbitAvList(1));
        // skillClassify holds two linked lists, and the loop below checks only the first skill in
        // each list.
        Assert.Equal(2, rabbit.skillClassify.Length);
        foreach (LinkedList<int> skills in rabbit.skillClassify)
        {
            DataSkill skill = model.GetSkill(skills.First.Value);
            Assert.True(model.CheckExsistLanguageById(skill.skillName));
            Assert.Equal(skill.skillIcon, model.GetSkillIconFromRbtSkill(skills.First.Value));
        }
        Assert.Equal("小白兔", model.GetBpWordById(rabbit.rabbitName));
    }

    [Fact]
    public void ALevelSitsInItsChapterWithTargetsAndRewards()
    {
        UnityEngine.Engine.Reset();
        ConfigDataModel model = Load();

        DataLevel level = model.GetLevelInfo(1002);
        DataChapter chapter = model.GetChapter(level.chapterId);
        Assert.Contains(level, chapter.levelList);
        // Chapter 1's level list keeps table order, 1001, 1002, 1003, and level 1002's first
        // condition names the level before it, 1001.
        Assert.Equal(new[] { 1001, 1002, 1003 }, chapter.levelList.ConvertAll(l => l.levelId).ToArray());
        Assert.Equal(1001, level.condition[0].para);
        Assert.True(model.ContianLevelInfo(level.condition[0].para));
        // levelOneTarget is a string split on '_'. Its first part is the id of a target word,
        // whose "{0}" is left unformatted here.
        Assert.Equal("在{0}内到达终点", model.GetTargetWord(int.Parse(level.levelOneTarget.Split('_')[0])));
        Assert.Equal(BpRewardType.Gold, level.rewardList[0].type);
        Assert.NotNull(model.GetSceneRes(level.levelSceneResId));
    }

    [Fact]
    public void AStorePageSellsItemsThatExistForAResource()
    {
        UnityEngine.Engine.Reset();
        ConfigDataModel model = Load();

        List<DataStore> page = model.GetSotreList((int)StorePageType.Gold);
        Assert.NotEmpty(page);
        foreach (DataStore good in page)
        {
            Assert.Equal((int)StorePageType.Gold, good.storeType);
            Assert.Equal(1001, model.GetItemInfo(good.goodInfo.id).itemId);
            Assert.Equal((int)ResType.Diamond, good.price.id);
            // Looking a good up by its store id gives back the same object that the page list
            // holds.
            Assert.Same(good, model.GetSotreInfo(good.storeId));
        }
        Assert.Null(model.GetSotreInfo(9999));
    }

    [Fact]
    public void AMissingKeyFollowsTheCodesOwnPath()
    {
        UnityEngine.Engine.Reset();
        ConfigDataModel model = Load();

        // A missing key is handled differently by each lookup: a word id comes back as itself, a
        // chapter or package gives null, and a rabbit base throws. A caller has to follow the path
        // of the lookup it uses.
        Assert.False(model.CheckExsistLanguageById("no_such_word"));
        Assert.Equal("no_such_word", model.GetBpWordById("no_such_word"));
        Assert.Null(model.GetChapter(99));
        Assert.Null(model.GetPackage(9999));
        Assert.Throws<KeyNotFoundException>(() => model.GetRabbitBase(99));
    }

    [Fact]
    public void LoadingAgainRebuildsTheTablesWithoutDuplicates()
    {
        UnityEngine.Engine.Reset();
        ConfigDataModel model = Load();
        int levels = model.GetLevelInfolist().Count;
        int chapterLevels = model.GetChapter(1).levelList.Count;

        // Calling initData a second time leaves the level count and the chapter's level list
        // unchanged, so a reload replaces the entries instead of appending them.
        model.initData();

        Assert.Equal(levels, model.GetLevelInfolist().Count);
        Assert.Equal(chapterLevels, model.GetChapter(1).levelList.Count);
        // The check-in table holds seven items.
        Assert.Equal(7, model.GetCheckInItemLength());
    }

    [Fact]
    public void TheGrowUpGiftsAreOrderedByTheLevelTheyAskFor()
    {
        UnityEngine.Engine.Reset();
        ConfigDataModel model = Load();

        List<DataTencentPrivilege> gifts = model.GetTencentPrivilegeGrowUpList();
        // The grow-up gifts come sorted by the level they ask for, 10 and then 20, and none of
        // them can be taken after loading.
        Assert.Equal(new[] { 10, 20 }, gifts.ConvertAll(g => g.tencentPrivilegeTarget).ToArray());
        Assert.All(gifts, g => Assert.False(g.canGet));
        // Setting the state on the list's object changes what the lookup by id reports. The list
        // and the lookup therefore share their objects, and canGet follows the state.
        gifts[0].state = DataTencentPrivilege.State.CanRcv;
        Assert.True(model.GetTencentPrivilegeById(gifts[0].tencentPrivilegeId).canGet);
    }
}
