/*
 * Shows one chapter's short name and star tally, and wires its button to move the level map to
 * that chapter unless it is already the current chapter or the map is mid-change.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIChapterItemSimple : MonoBehaviour
{
    public Text lbChapterName;
    public Text lbStar;
    public SingleUIResponse btnChapter;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitWithChapterInfo(ChapterInfo chapterInfo)
    {
        var chapterName = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(chapterInfo.chapterData.chapterShortName);
        this.lbChapterName.text = chapterName;
        // Star label reads earned over maximum, e.g. starCount 7 and maxStarCount 15 give "7/15".
        this.lbStar.text = chapterInfo.starCount + "/" + chapterInfo.maxStarCount;
        this.btnChapter.ResetEvent(() =>
        {
            // PopCavNode runs before both guards, so it happens even on clicks that are then
            // ignored.
            LuaCavManager.PopCavNode(1);
            if (chapterInfo.chapterId == LevelInfoController.Instance.curChapter.chapterId)
            {
                return;
            }

            if (UILevelMapExcute.getInstance().isChanging)
            {
                return;
            }
            UILevelMapExcute.getInstance().MoveMaskDown2Center(chapterInfo.chapterId, 0.5f);
            UILevelMapExcute.getInstance().HideAllTalkBubble();
        });
    }
}
