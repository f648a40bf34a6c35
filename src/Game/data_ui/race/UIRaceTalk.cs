/*
 * Runs pre-race and post-race dialogue as speech bubbles on a left or right side, and each screen
 * tap moves to the next line. InitTalk reads a saved comma-separated record of "levelId_TalkType"
 * keys from PlayerPrefs and keeps the start and end lists only for keys that are not in it.
 * ShowTalk resets the index and shows the first line. Each click calls NextTalk, which picks a
 * side by showPos and then advances the index. When a list runs out, the panel hides,
 * RaceManager's raceInfo.isTalkDone is set, and the key is appended to the saved record so that
 * dialogue does not play again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;

public class UIRaceTalk : MonoBehaviour
{
    public Image leftHead;                //图标
    public Image leftRabbit;              //图标1 小兔子
    public Image leftBg;                  //背景
    public Text leftContent;              //内容
    public Image leftArrow;               //左箭头

    public Image rightHead;
    public Image rightRabbit;
    public Image rightBg;
    public Text rightContent;
    public Image rightArrow;

    public SingleUIResponse btnScreen;

    /// <summary>
    /// Left null when the dialogue was already seen, so GetCurTalk returns null and the dialogue is
    /// skipped.
    /// </summary>
    private List<DataTalk> _talkStartList;
    private List<DataTalk> _talkEndList;
    /// <summary>
    /// Saved record of finished dialogues, each key followed by a comma, for example
    /// "3_Start,3_End,".
    /// </summary>
    private string _talkStatus;
    /// <summary>
    /// Built from the saved record. The trailing comma also adds an empty-string key.
    /// </summary>
    private Dictionary<string, bool> _talkDict = new Dictionary<string, bool>();

    private int _curLevelId = 0;
    private TalkType _curTalkType = 0;
    private int _curTalkIndex = 0;

    private DataTalk _curDataTalk;

    private Vector2 _leftArrowOldPos;
    private Vector2 _rightArrowOldPos;
    private Vector2 _leftRabbitOldPos;
    private Vector2 _rightRabbitOldPos;

    /// <summary>
    /// Set by ShowTalk so that taps can be ignored for the first second of a start dialogue.
    /// </summary>
    private float _talkStartTime;
    private float _talkNextTime;
    void Start()
    {
        btnScreen.AddEvent(OnBtnScreenClick, EventTriggerType.PointerClick);
        HideAll();
        _leftArrowOldPos = leftArrow.rectTransform.anchoredPosition;
        _rightArrowOldPos = rightArrow.rectTransform.anchoredPosition;
        // The rabbit positions come from the head transforms, because the head is what Hide and
        // Show scale and move.
        _leftRabbitOldPos = leftHead.rectTransform.anchoredPosition;
        _rightRabbitOldPos = rightHead.rectTransform.anchoredPosition;
    }


    void Update()
    {
    }

    private void OnBtnScreenClick()
    {
        // Taps within one second of ShowTalk(Start) are ignored; end dialogues have no such delay.
        if (_curTalkType == TalkType.Start && Time.time - _talkStartTime < 1)
        {
            return;
        }
        var isValid = NextTalk();
        if (isValid == false)
        {
            HideAll();
            SingletonBase<RaceManager>.getInstance().raceInfo.isTalkDone = true;

            // This is reached only when the list existed, which means the key was not yet recorded
            // when InitTalk ran.
            _talkStatus += _curLevelId + "_" + _curTalkType + ",";
            PlayerPrefs.SetString("tk_" + GameManager._Player.PlayerId, _talkStatus);
        }
    }


    public void InitTalk(int levelId, List<DataTalk> startTalkList, List<DataTalk> endTalkList)
    {
        // The key includes the player id, so each account on a device keeps its own record.
        _talkStatus = PlayerPrefs.GetString("tk_" + GameManager._Player.PlayerId);
        if (!string.IsNullOrEmpty(_talkStatus))
        {
            var tkArr = _talkStatus.Split(',');
            for (int i = 0; i < tkArr.Length; i++)
            {
                // Dictionary.Add throws on a repeated key, so this relies on each key appearing
                // once in the saved string and on InitTalk running once per instance.
                _talkDict.Add(tkArr[i], true);
            }
        }

        _curLevelId = levelId;
        // Keys use the enum name; for example, level 5's start dialogue is "5_Start".
        if (!_talkDict.ContainsKey(levelId + "_" + TalkType.Start))
        {
            _talkStartList = startTalkList;
        }

        if (!_talkDict.ContainsKey(levelId + "_" + TalkType.End))
        {
            _talkEndList = endTalkList;
        }
    }


    /// <summary>
    /// Returns true when there is nothing to show, either because the list is empty or the dialogue
    /// was already seen. Returns false when a line is now on screen waiting for taps. isTalkDone is
    /// set to match.
    /// </summary>
    public bool ShowTalk(TalkType talkType)
    {
        _talkStartTime = Time.time;
        _curTalkType = talkType;
        _curTalkIndex = 0;
        btnScreen.gameObject.SetActive(true);

        var isValid = NextTalk();

        if (isValid == false)
        {
            SingletonBase<RaceManager>.getInstance().raceInfo.isTalkDone = true;
            // An empty or skipped list is also recorded as seen, unless it is already in the
            // record.
            if (!_talkDict.ContainsKey(_curLevelId + "_" + _curTalkType))
            {
                _talkStatus += _curLevelId + "_" + _curTalkType + ",";
                PlayerPrefs.SetString("tk_" + GameManager._Player.PlayerId, _talkStatus);
            }
            btnScreen.gameObject.SetActive(false);
            return true;
        }
        SingletonBase<RaceManager>.getInstance().raceInfo.isTalkDone = false;
        return false;

    }


    /// <summary>
    /// Returns null when the list for the current type is null or the index has passed its end;
    /// NextTalk treats that as the end.
    /// </summary>
    private DataTalk GetCurTalk()
    {
        if (_curTalkType == TalkType.Start && _talkStartList != null && _curTalkIndex < _talkStartList.Count)
        {
            return _talkStartList[_curTalkIndex];
        }
        if (_curTalkType == TalkType.End && _talkEndList != null && _curTalkIndex < _talkEndList.Count)
        {
            return _talkEndList[_curTalkIndex];
        }
        return null;
    }

    private bool NextTalk()
    {
        var curDataTalk = GetCurTalk();
        if (curDataTalk == null)
        {
            return false;
        }

        // showPos 0 uses the left side; any other value uses the right.
        if (curDataTalk.showPos == 0)
        {
            ShowLeft(curDataTalk);
        }
        else
        {
            ShowRight(curDataTalk);
        }

        // Kept so the next Show call can tell whether the speaker changed sides.
        _curDataTalk = curDataTalk;

        // Advanced after the line is displayed, so the index always points to the next line.
        _curTalkIndex++;
        return true;
    }

    private void HideAll()
    {
        // Passing true hides both heads completely, unlike the dimmed state used when the speaker
        // switches sides.
        HideLeft(true);
        HideRight(true);
        btnScreen.gameObject.SetActive(false);
    }


    /// <summary>
    /// With the default false, the head stays visible but turns grey, shrinks to 0.8 and slides by
    /// (-50,-40) over 0.5s. The bubble, text and arrow are always hidden.
    /// </summary>
    private void HideLeft(bool isHideRabbit = false)
    {
        if (isHideRabbit)
        {
            leftHead.gameObject.SetActive(false);
        }
        else
        {
            leftRabbit.color = Color.gray;
            leftHead.rectTransform.DOScale(0.8f, 0.5f);
            Vector2 leftRabbitNewPos = _leftRabbitOldPos + new Vector2(-50, -40);
            leftHead.rectTransform.DOAnchorPos(leftRabbitNewPos, 0.5f);
        }
        leftBg.gameObject.SetActive(false);
        leftContent.gameObject.SetActive(false);
        // Stops the endless bobbing tween before hiding the arrow; ShowLeft starts it again from
        // the stored position.
        leftArrow.rectTransform.DOKill();
        leftArrow.gameObject.SetActive(false);
    }
    private void HideRight(bool isHideRabbit = false)
    {
        if (isHideRabbit)
        {
            rightHead.gameObject.SetActive(false);
        }
        else
        {
            rightRabbit.color = Color.gray;
            rightHead.rectTransform.DOScale(0.8f, 0.5f);
            // Mirror of the left side: the head slides down and to the right instead.
            Vector2 rightRabbitNewPos = _rightRabbitOldPos + new Vector2(50, -40);
            rightHead.rectTransform.DOAnchorPos(rightRabbitNewPos, 0.5f);
        }
        rightBg.gameObject.SetActive(false);
        rightContent.gameObject.SetActive(false);
        rightArrow.rectTransform.DOKill();
        rightArrow.gameObject.SetActive(false);
    }




    private void ShowLeft(DataTalk dataTalk)
    {
        // Dims the other speaker first, so only one bubble is ever open.
        HideRight();
        leftBg.gameObject.SetActive(true);
        leftContent.gameObject.SetActive(true);
        leftArrow.gameObject.SetActive(true);
        leftHead.gameObject.SetActive(true);

        // The rabbit picture is loaded by a name built from talkRabbitPic.
        uGUIPlayTool.LoadTextruePrefab("talk_rabbit_" + dataTalk.talkRabbitPic, leftRabbit, true);

        var talkText = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(dataTalk.talkContent);
        // If the previous line was on the same side, only the text changes and the head pose and
        // arrow bob continue. On the first line or a side switch, the colour, scale and position
        // are restored with a bounce and the arrow bob restarts.
        if (_curDataTalk != null && dataTalk.showPos == _curDataTalk.showPos)
        {
            leftContent.text = ExtensionFunction.ReplaceNewLine(BpUtil.ReplaceRichText(talkText));
        }
        else
        {
            leftRabbit.color = Color.white;
            leftHead.rectTransform.DOScale(1f, 0.5f).SetEase(Ease.OutBounce);
            leftHead.rectTransform.DOAnchorPos(_leftRabbitOldPos, 0.2f);
            leftContent.text = ExtensionFunction.ReplaceNewLine(BpUtil.ReplaceRichText(talkText));
            // Resets the arrow before starting a new loop; otherwise the bob would start from
            // wherever the killed tween stopped. Example: stored y 20 makes it bob between 20 and
            // 15.
            leftArrow.rectTransform.anchoredPosition = _leftArrowOldPos;
            Vector2 leftArrowNewPos = leftArrow.rectTransform.anchoredPosition + new Vector2(0, -5);
            leftArrow.rectTransform.DOAnchorPos(leftArrowNewPos, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    private void ShowRight(DataTalk dataTalk)
    {
        HideLeft();
        rightHead.gameObject.SetActive(true);
        rightBg.gameObject.SetActive(true);
        rightContent.gameObject.SetActive(true);
        rightArrow.gameObject.SetActive(true);
        uGUIPlayTool.LoadTextruePrefab("talk_rabbit_" + dataTalk.talkRabbitPic, rightRabbit, true);
        var talkText = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(dataTalk.talkContent);
        // Same rule as ShowLeft: a new pose is played only on the first line or a side switch.
        if (_curDataTalk != null && dataTalk.showPos == _curDataTalk.showPos)
        {
            rightContent.text = ExtensionFunction.ReplaceNewLine(BpUtil.ReplaceRichText(talkText));
        }
        else
        {
            rightRabbit.color = Color.white;
            rightHead.rectTransform.DOScale(1f, 0.5f).SetEase(Ease.OutBounce);
            rightHead.rectTransform.DOAnchorPos(_rightRabbitOldPos, 0.2f);
            rightContent.text = ExtensionFunction.ReplaceNewLine(BpUtil.ReplaceRichText(talkText));
            rightArrow.rectTransform.anchoredPosition = _rightArrowOldPos;
            Vector2 rightArrowNewPos = rightArrow.rectTransform.anchoredPosition + new Vector2(0, -5);
            rightArrow.rectTransform.DOAnchorPos(rightArrowNewPos, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
