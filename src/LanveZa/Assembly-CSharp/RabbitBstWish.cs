/*
 * Shows a level-up comparison page for either rabbit blessing or core black tech, with the current
 * and next level and, for each shown attribute, a current row and a next row. ImplentOnRender
 * reads the page parameter as a bool and hands it to InitItem. InitItem binds both close buttons
 * and fills the rows from PlayerManager. Score rows are filled in both modes, gold rows only for
 * the rabbit and energy rows only for the core.
 */
using UnityEngine;
using UnityEngine.UI;

public class RabbitBstWish : UIScriptBase {
    /// 兔子升级信息
    public Text TitleText;


    public Text LevelText;

    public Text NextLevelText;

    //兔子最大属性值
    public UIAttributeItem NowScoreItem;

    public UIAttributeItem NowGoldItem;

    public UIAttributeItem NowEngeryItem;

    public UIAttributeItem NowSuperTime;

    public UIAttributeItem NowSpritTime;

    public UIAttributeItem NowMagentTime;

    public UIAttributeItem NextScoreItem;

    public UIAttributeItem NextGoldItem;

    public UIAttributeItem NextEngeryItem;

    public UIAttributeItem NextSupertime;

    public UIAttributeItem NextSpritTime;

    public UIAttributeItem NextMagentTime;

    public SingleUIResponse Close;

    public SingleUIResponse Back;

    /// <summary>
    /// Shorthand for the current player, read again on each access.
    /// </summary>
    private PlayerManager player { get { return GameManager._Player; } }

    protected override void ImplentOnRender()
    {
        GameManager.PopWin.CloseBackBtn();

        TitleText.text=string.Empty;

        // The parameter must be a boxed bool, true for rabbit blessing and false for black tech;
        // null or any other type makes the cast throw.
        object paramer = GetPara();

        InitItem((bool)paramer);
                
        base.ImplentOnRender();

    }

    protected override void CloseOnRender()
    {

        base.CloseOnRender();
    }

    protected override void OnUpdata(int param = 0)
    {
        base.OnUpdata(param);

    }

    private void InitItem(bool isRabbit)
    {
        // Close and Back do the same thing: pop one node off the navigation stack and show the top
        // bar's back button again.
        Close.ResetEvent(delegate()
            {
            LuaCavManager.PopCavNode(1);
            LuaCavManager.TopBar.ShowBtnBack();
            }, UnityEngine.EventSystems.EventTriggerType.PointerClick);


        Back.ResetEvent(delegate()
            {
            LuaCavManager.PopCavNode(1);
            LuaCavManager.TopBar.ShowBtnBack();
            }, UnityEngine.EventSystems.EventTriggerType.PointerClick);



        if(isRabbit)
        {
            //兔子祝福
            TitleText.text=ExtensionFunction.GetLanguage("tip_rabbit_bestwish");

            LevelText.text=GameManager._Player.NowTotalLvl.ToString();
            NextLevelText.text=GameManager._Player.NextTotalLvl.ToString();

            // Gold rows are shown and energy rows hidden, since this branch fills only gold and
            // score.
            NowGoldItem.Visible(true);
            NextGoldItem.Visible(true);

            NowEngeryItem.Visible(false);
            NextEngeryItem.Visible(false);


            // Each current row gets a label, the maximum, the current percentage and a text value.
            // The stored value is divided by 100 and formatted with "0.#", so 1250 shows as
            // "12.5%" and 1200 as "12%".
            float NowPercent= player.GetRabbitNowMaxPropertypercent(BpAttributeType.RaceResultGoldAddtion);
            float Maxdddition=player.GetRabbitMaxFinalProPercent(BpAttributeType.RaceResultGoldAddtion);
            NowGoldItem.SetItems(ExtensionFunction.GetLanguage("attr_1024"),Maxdddition,NowPercent,
                (player.BestwishNowDic[BpAttributeType.RaceResultGoldAddtion]/100f).ToString("0.#")+"%");

             NowPercent= player.GetRabbitNowMaxPropertypercent(BpAttributeType.ScoreAddition);
             Maxdddition=player.GetRabbitMaxFinalProPercent(BpAttributeType.ScoreAddition);
            NowScoreItem.SetItems(ExtensionFunction.GetLanguage("tip_attr_1018"),Maxdddition,NowPercent,
                (player.BestwishNowDic[BpAttributeType.ScoreAddition]/100f).ToString("0.#")+"%");


            // ss is the increase the next level brings; when it is 0 the extra text is empty,
            // otherwise it reads like "+3.5%". It goes to the five-argument SetItems of the next
            // rows.
            float ss=player.GetRbtPropertyAdd(BpAttributeType.RaceResultGoldAddtion);
            string ssText= (ss==0?string.Empty:"+"+ss.ToString("0.#")+"%");
            NowPercent=player.GetRabbitNextMaxPropertyPercent(BpAttributeType.RaceResultGoldAddtion);
            Maxdddition=player.GetRabbitMaxFinalProPercent(BpAttributeType.RaceResultGoldAddtion);
            NextGoldItem.SetItems(ExtensionFunction.GetLanguage("attr_1024"),ssText,Maxdddition,NowPercent,
                (player.BestwishNextDic[BpAttributeType.RaceResultGoldAddtion]/100f).ToString("0.#")+"%");

            ss=player.GetRbtPropertyAdd(BpAttributeType.ScoreAddition);
            ssText= (ss==0?string.Empty:"+"+ss.ToString("0.#")+"%");
            NowPercent=player.GetRabbitNextMaxPropertyPercent(BpAttributeType.ScoreAddition);
            Maxdddition=player.GetRabbitMaxFinalProPercent(BpAttributeType.ScoreAddition);
            NextScoreItem.SetItems(ExtensionFunction.GetLanguage("tip_attr_1018"),ssText,Maxdddition,NowPercent,
                (player.BestwishNextDic[BpAttributeType.ScoreAddition]/100f).ToString("0.#")+"%");
            
        }
        else
        {
            //黑科技
            TitleText.text=ExtensionFunction.GetLanguage("tip_coreblackTittle");

            // Mirrors the rabbit branch with energy in place of gold, using the Core* player
            // methods and the black-tech property tables.
            LevelText.text=GameManager._Player.CoreTotalLvl.ToString();
            NextLevelText.text=GameManager._Player.CoreNextLvl.ToString();

            NowGoldItem.Visible(false);
            NextGoldItem.Visible(false);

            NowEngeryItem.Visible(true);
            NextEngeryItem.Visible(true);


            float NowPercent=player.GetCoreNowMaxPropertypercent(BpAttributeType.ScoreAddition);
            float Maxdddition=player.GetCoreMaxFinalProPercent(BpAttributeType.ScoreAddition);
            NowScoreItem.SetItems(ExtensionFunction.GetLanguage("tip_attr_1018"),Maxdddition,NowPercent,
                (player.BlackNowTecProperty[BpAttributeType.ScoreAddition]/100f).ToString("0.#")+"%");

            NowPercent=player.GetCoreNowMaxPropertypercent(BpAttributeType.FinalEnergy);
            Maxdddition=player.GetCoreMaxFinalProPercent(BpAttributeType.FinalEnergy);
            NowEngeryItem.SetItems(ExtensionFunction.GetLanguage("attr_1025"),Maxdddition,NowPercent,
                (player.BlackNowTecProperty[BpAttributeType.FinalEnergy]/100f).ToString("0.#")+"%");

            // Next rows again show the increase only when it is non-zero.
            float ss=player.GetCorePropertyAdd(BpAttributeType.ScoreAddition);
            string ssText= (ss==0?string.Empty:"+"+ss.ToString("0.#")+"%");
            NowPercent=player.GetCoreNextMaxPropertypercent(BpAttributeType.ScoreAddition);
            Maxdddition=player.GetCoreMaxFinalProPercent(BpAttributeType.ScoreAddition);
            NextScoreItem.SetItems(ExtensionFunction.GetLanguage("tip_attr_1018"),ssText,Maxdddition,NowPercent,
                (player.BlackTecNextProperty[BpAttributeType.ScoreAddition]/100f).ToString("0.#")+"%");

            ss=player.GetCorePropertyAdd(BpAttributeType.FinalEnergy);
            ssText= (ss==0?string.Empty:"+"+ss.ToString("0.#")+"%");
            NowPercent=player.GetCoreNextMaxPropertypercent(BpAttributeType.FinalEnergy);
            Maxdddition=player.GetCoreMaxFinalProPercent(BpAttributeType.FinalEnergy);
            NextEngeryItem.SetItems(ExtensionFunction.GetLanguage("attr_1025"),ssText,Maxdddition,NowPercent,
                (player.BlackTecNextProperty[BpAttributeType.FinalEnergy]/100f).ToString("0.#")+"%");
        }
    }

}
