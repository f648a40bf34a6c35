/*
 * Fills one cell of a chapter list from the chapter info at a list index and turns clicks into a
 * map move to that chapter. Init handles three cases: a placeholder with chapterId -1 (grayed "to
 * be continued" text, button hidden), a locked chapter (gray icon, no star info) and an open one
 * (colored name and star count). For real chapters it also shows the box until the treasure is
 * taken and highlights the current chapter. The click handler is attached once in Awake and reads
 * the info stored by the latest Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChapterItem : UIItemsBase
{

    public Image imgChapterIcon;
    public Image imgChooseBg;
    public Text lbChapterName;
    public SingleUIResponse btnChapter;
    public Text lbStar;
    public GameObject chapterInfo;
    public Image imgBox;

    ChapterInfo _info;

    Color _chapterNameOldColor;
    Image _imgCellBg;

    void Awake()
    {
        this.btnChapter.AddEvent(OnBtnChapterClick);
        this._chapterNameOldColor = this.lbChapterName.color;
        this._imgCellBg = this.GetComponent<Image>();
    }

    public override void Init(int index)
    {
        _info = LevelInfoController.Instance.GetChapterInfoByIndex(index);
        // When no chapter exists for the index, the visuals keep whatever state they had before.
        if(_info == null){
            return ;
        }
        if (_info.chapterId == -1)
        {//待续
            var grayMat = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iShader/UIGrayScale", true) as Material;
            // Each call creates a new Material instance from the loaded gray material.
            var mat = new Material(grayMat);
            _imgCellBg.material = mat;
            uGUIPlayTool.LoadTextruePrefab("chapter_working", this.imgChapterIcon, true);
            this.chapterInfo.SetActive(false);
            this.lbChapterName.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("to_be_continue");
            this.lbChapterName.color = new Color(78.0f / 255.0f, 75.0f / 255.0f, 75.0f / 255.0f);
            this.lbChapterName.GetComponent<ShadowBP>().enabled = false;
            this.imgChooseBg.gameObject.SetActive(false);
            this.btnChapter.gameObject.SetActive(false);
        }
        else
        {
            this.lbChapterName.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(_info.chapterData.chapterName);
            // The icon name pads chapterId to two digits, so chapter 5 loads "chapter_05".
            var chapterIconName = string.Format("chapter_{0:00}", _info.chapterId);
            uGUIPlayTool.LoadTextruePrefab(chapterIconName, this.imgChapterIcon, true);
            // Clears a gray material the placeholder branch may have set on an earlier Init.
            _imgCellBg.material = null;
            if (_info.isOpen)
            {
                this.imgChapterIcon.color = Color.white;
                this.imgChapterIcon.material = null;
                this.chapterInfo.SetActive(true);
                this.lbStar.text = _info.starCount + "/" + _info.maxStarCount;

                this.lbChapterName.color = new Color(145.0f / 255.0f, 72.0f / 255.0f, 0.0f);
                this.lbChapterName.GetComponent<ShadowBP>().enabled = true;
            }
            else
            {
                var grayMat = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iShader/UIGrayScale", true) as Material;
                var mat = new Material(grayMat);
                this.imgChapterIcon.material = mat;
                this.imgChapterIcon.color = new Color(172.0f / 255.0f, 172.0f / 255.0f, 172.0f / 255.0f);

                this.chapterInfo.SetActive(false);

                this.lbChapterName.color = new Color(0, 0, 0);
                this.lbChapterName.GetComponent<ShadowBP>().enabled = false;
            }
            // Shows the button again in case the placeholder branch hid it earlier.
            this.btnChapter.gameObject.SetActive(true);
            if (_info.isGotTreasure)
            {
                this.imgBox.gameObject.SetActive(false);
            }
            else
            {
                this.imgBox.gameObject.SetActive(true);
            }

            if (_info.chapterId == LevelInfoController.Instance.curChapter.chapterId)
            {
                this.imgChooseBg.gameObject.SetActive(true);
            }
            else
            {
                this.imgChooseBg.gameObject.SetActive(false);
            }
        }
        
    }

    void FinishUnlockChapter()
    {
        this.lbChapterName.GetComponent<ShadowBP>().enabled = true;
    }

    void OnBtnChapterClick()
    {
        // Locked chapters ignore clicks, and so does any click while a map change is in progress.
        if(_info.isOpen == false){
            return ;
        }

        if (UILevelMapExcute.getInstance().isChanging)
        {
            return;
        }
        // Passes 0 as the second argument, whereas the compact chapter item passes 0.5f.
        UILevelMapExcute.getInstance().MoveMaskDown2Center(_info.chapterId, 0f);
        UILevelMapExcute.getInstance().HideAllTalkBubble();
    }
}
