/*
 * Builds and drives the two-team score strip: one head per racer, a score counter per side, and
 * two bars that split a fixed width between the sides. Start hides the template head and records
 * the left and right anchor positions. So it must run before InitGVGHead, which clones one head
 * per entry of the race manager's GvG list and colours the bars and counters by the player's team.
 * UpdateGvGBar is then called with new totals: it refreshes every head, animates the counters from
 * the last shown totals and tweens the bars. Those last shown totals are the state that links one
 * update to the next.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

/// <summary>
/// 对战用的公会名次条
/// </summary>
public class UIGVGRankBar : MonoBehaviour 
{
    //Init 
    public UIGVGRankHead baseHead;
    public UITextNumber leftScore;      //左边的得分框
    public UITextNumber rightScore;     //右边的得分框
    public Image leftBar;             //分数起条
    public Image rightBar;             //分数条

    RectTransform baseHeadTrans;
    private List<UIGVGRankHead> headList;
    private Vector2 _leftInitPos;   
    private Vector2 _rightInitPos;  
    /// <summary>
    /// The two bars always add up to this width, and each is kept between 10 and 200 of it.
    /// </summary>
    private int _barWidth = 210;        //左右ProgressBar总长度
    private int _barHeight = 15;        //左右ProgressBar高度
    /// <summary>
    /// Horizontal step between neighbouring heads on the same side.
    /// </summary>
    private int _headDiff = 50;         //最左边和最右边头像之间的距离


    /// <summary>
    /// The counters animate from these values to the new totals, so they must match what the
    /// counters last reached.
    /// </summary>
    private int _lastPlayerSideScore;       //记录上次已显示的玩家方分数
    private int _lastOppSideScore;          //记录上次已显示的对方分数

    // Use this for initialization
    void Start()
    {        
        headList = new List<UIGVGRankHead>();
        baseHead.gameObject.SetActive(false);
        baseHeadTrans = baseHead.gameObject.GetComponent<RectTransform>();

        _leftInitPos = baseHeadTrans.anchoredPosition;
        // The opposing side's heads start 360 units to the right of the template's position.
        _rightInitPos = _leftInitPos + new Vector2(360f, 0);

        _lastPlayerSideScore = 0;
        _lastOppSideScore = 0;

        leftScore.SetNumber(0);
        rightScore.SetNumber(0);
    }

    //初始化对战公会冲榜头像
    public void InitGVGHead()
    {
        int leftNum = 0; 
        int rightNum = 0;

        TeamType selfTeamType = SingletonBase<RaceManager>.getInstance().yourRacePlayerSimpleInfo.teamType;
        List<RacePlayerSimpleInfo>  scoreList = SingletonBase<RaceManager>.getInstance().racePlayerGvGList;
        // Heads are added to headList in scoreList order, so headList[i] belongs to scoreList[i];
        // the second loop relies on this.
        for(int i=0; i<scoreList.Count; i++) 
        {
            var item = scoreList[i];
            var go = Instantiate(baseHead.gameObject) as GameObject;
            go.SetActive(true);

            var head = go.GetComponent<UIGVGRankHead>();
            head.InitWithData(item);
            headList.Add(head);

            go.name = "gvg_head_" + (i+1);

            var itemTrans = go.GetComponent<RectTransform>();
            uGUIPlayTool.SetRectParentFrame(go.transform, this.transform);

            //自己一定在最左边
            if(item.isPlayer) {
                // The player takes the first left slot, and because leftNum counts the player,
                // teammates start one step further right.
                itemTrans.anchoredPosition = _leftInitPos + new Vector2(0, 0);
                leftNum ++;
            }
        }

        // Second pass places everyone else: teammates continue rightwards from the player's slot,
        // and opponents fill slots from the right anchor in list order.
        for(int i=0; i<scoreList.Count; i++) 
        {
            var item = scoreList[i];
            if (item.isPlayer){
                continue;
            }
            var head = headList[i];
            var itemTrans = head.GetComponent<RectTransform>();
            if(item.teamType == selfTeamType) {
                itemTrans.anchoredPosition = _leftInitPos + new Vector2(_headDiff * leftNum, 0);
                leftNum ++ ;
            }else{
                itemTrans.anchoredPosition = _rightInitPos + new Vector2(_headDiff * rightNum, 0);
                rightNum ++ ;
            }
        }

        if(selfTeamType == TeamType.Blue) {
            //自己是蓝色队，在左边
            leftBar.color = DalsarexConstant.COLOR_GVG_BLUE;
            rightBar.color = DalsarexConstant.COLOR_GVG_RED;
            leftScore.SetColor(DalsarexConstant.COLOR_GVG_BLUE);
            rightScore.SetColor(DalsarexConstant.COLOR_GVG_RED);
        }else{
            leftBar.color = DalsarexConstant.COLOR_GVG_RED;
            rightBar.color = DalsarexConstant.COLOR_GVG_BLUE;
            leftScore.SetColor(DalsarexConstant.COLOR_GVG_RED);
            rightScore.SetColor(DalsarexConstant.COLOR_GVG_BLUE);
        }
    }


    //更新分数条
    public void UpdateGvGBar(int playerSideScore, int oppSideScore)
    {
        for(int i=0, sum=headList.Count; i<sum; i++) {
            var head = headList[i];
            head.UpdateHead();
        }
        // The counters snap to the previous call's targets before adding the difference, so an
        // unfinished count restarts from there.
        leftScore.SetNumber(_lastPlayerSideScore);
        rightScore.SetNumber(_lastOppSideScore);
        int gap1 = playerSideScore - _lastPlayerSideScore;

        int gap2 = oppSideScore - _lastOppSideScore;

        // The step is the gap divided by twice the frame rate: a gap of 600 at 30 FPS gives
        // (int)(600 / 60) = 10, and a gap smaller than twice the frame rate gives 0.
        int speedL = (int)(gap1 / (2f * GameManager.graphicSetting.FPS));
        int speedR = (int)(gap2 / (2f * GameManager.graphicSetting.FPS));

        leftScore.AddNumber(gap1, speedL);
        rightScore.AddNumber(gap2, speedR);

        _lastPlayerSideScore = playerSideScore;
        _lastOppSideScore = oppSideScore;

        // A float total makes the share a float division. With 300 to 100, the left bar gets
        // (int)(0.75 × 210) = 157 and the right gets 53. A result below 10 or above 200 is clamped
        // so that neither bar disappears.
        float allScore = _lastPlayerSideScore + _lastOppSideScore;
        int bar1Width = (int)((_lastPlayerSideScore / allScore) * _barWidth);
        bar1Width = Mathf.Clamp(bar1Width, 10, _barWidth-10);
        leftBar.rectTransform.DOSizeDelta(new Vector2(bar1Width, _barHeight), 1.8f);
        rightBar.rectTransform.DOSizeDelta(new Vector2(_barWidth-bar1Width, _barHeight), 1.8f);
    }


}
