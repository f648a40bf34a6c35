/*
 * Runs the energy popup: Awake localizes the labels and wires close and buy. Each render shows the
 * daily energy text and, when IsEnergyMaximaCollection reports true, the count from its out value.
 * Buying sends the purchase message only when the player has enough diamonds for the current cost.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIPopEnergyExcute : UIScriptBase
{
    public Text daylyRcvTxt;
    public Text diamondBuyTxt;
    public Text buyAllTxt;
    public Text daylyEnergyInfo;
    public Text remainderEnergy;
    public Text ruleTxt;

    public SingleUIResponse close;
    public SingleUIResponse button;

    protected override void Awake()
    {
        this.daylyRcvTxt.text = this.GetLangConstant(LanguageConstantType.tip_core_get_today);
        this.diamondBuyTxt.text = this.GetLangConstant(LanguageConstantType.tip_core_energy_buy);
        this.buyAllTxt.text = this.GetLangConstant(LanguageConstantType.tip_buy_all);
        this.ruleTxt.text = this.GetLangConstant(LanguageConstantType.tip_core_energy_rule);

        this.close.AddEvent(delegate() { LuaCavManager.PopCavNode(UIRootType.PopEnergy); }, EventTriggerType.PointerClick);
        this.button.AddEvent(OnCoreEnergyPurchase, EventTriggerType.PointerClick);
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        CoreEnergyInfo info = GameManager._Player.GetEnergyInfo();
        this.daylyEnergyInfo.text = info.GetDaylyEnergyStr();
        int panel05count;
        // The count is written only when the check returns true, e.g. 3 gives 'X3'; otherwise
        // remainderEnergy keeps its previous text.
        if (info.IsEnergyMaximaCollection(out panel05count))
        {
            this.remainderEnergy.text = "X" + panel05count.ToString();
        }
        else
        {

        }
    }

    void OnCoreEnergyPurchase()
    {
        // When diamonds fall short, nothing is sent.
        if (ResourceManager.HaveEnoughRes(ResType.Diamond, GameManager._Player.GetEnergyInfo().GetLerpEnergyCost()))
        {
            Message_Core.SendNitroEnergyPurchaseMessage();
        }
    }
}
