/*
 * Argument types for note and confirm windows. Each subclass sets wndType to choose the window and
 * carries the language id plus the values or callbacks that window needs. MeesageResLinkArg
 * builds, per resource type, a link action that pops one node from the Lua canvas stack and opens
 * a store or mall page. MessageCostConfirm carries a price id, an amount and a callback.
 * MessageNormalConfirm carries yes and cancel callbacks and the two button labels.
 */
using UnityEngine;
using UnityEngine.Events;

public class MessageTipNorArg : MessageNoteArgBase
{
    /// <summary>
    /// Set only by the two-argument constructor; otherwise null.
    /// </summary>
    public string param;

    public MessageTipNorArg(string langId)
        : base(langId)
    {
        wndType = MessageWndType.TipNormal;
    }

    public MessageTipNorArg(string langId, string param)
        : base(langId)
    {
        wndType = MessageWndType.TipNormal;
        this.param = param;
    }
}

/// <summary>
/// 道具链接界面提示参数
/// </summary>
public class MeesageResLinkArg : MessageNoteArgBase
{
    /// <summary>
    /// Stays null for Carrot and for any resource type not listed in the switch below.
    /// </summary>
    public UnityAction onErrorLink;
    public ResType resType;

    public MeesageResLinkArg(string langId, ResType resType)
        : base(langId)
    {
        wndType = MessageWndType.ResTipLink;
        this.resType = resType;

        switch (resType)
        {
            case ResType.Carrot:
                break;
            case ResType.Diamond:
                // Each store link pops one canvas node, records the store page on GameManager,
                // then enters the store with the fixed number paired with that page in this
                // switch.
                onErrorLink = delegate
                {
                    LuaCavManager.PopCavNode(1);
                    SingletonBase<GameManager>.getInstance().currentStorePageType = StorePageType.Diamond;
                    GameHomeland.Ghl.OnStoreEnter(3);
                };
                break;
            case ResType.CoreEnergy:
                onErrorLink = delegate
                {
                    LuaCavManager.PopCavNode(1);
                    SingletonBase<GameManager>.getInstance().currentStorePageType = StorePageType.Energy;
                    GameHomeland.Ghl.OnStoreEnter(4);
                };
                break;
            case ResType.Gold:
                onErrorLink = delegate
                {
                    LuaCavManager.PopCavNode(1);
                    SingletonBase<GameManager>.getInstance().currentStorePageType = StorePageType.Gold;
                    GameHomeland.Ghl.OnStoreEnter(2);
                };
                break;
            case ResType.Stamina:
                onErrorLink = delegate
                {
                    LuaCavManager.PopCavNode(1);
                    SingletonBase<GameManager>.getInstance().currentStorePageType = StorePageType.Stamina;
                    GameHomeland.Ghl.OnStoreEnter(1);
                };
                break;
            case ResType.DalsarexBadge:
                onErrorLink = delegate
                {
                    LuaCavManager.PopCavNode(1);
                    SingletonBase<GameManager>.getInstance().currentStorePageType = StorePageType.Badge;
                    GameHomeland.Ghl.OnStoreEnter(5);
                };
                break;
            case ResType.EndlessKey:
                onErrorLink = delegate
                {
                    LuaCavManager.PopCavNode(1);
                    // Reads item 1016's origin info. Only when it has exactly one entry do that
                    // entry's two args become the mall parameters; otherwise, or when the item is
                    // missing, {0, 0} is used.
                    var itemInfo = ConfigDataModel.getInstance().GetItemInfo(1016);
                    object[] param;
                    if (itemInfo != null)
                    {
                        var ItemArgs = itemInfo.OriginInfo;
                        if (ItemArgs.Length == 1)
                        {
                            param = new object[] { ItemArgs[0].arg1, ItemArgs[0].arg2 };
                        }
                        else
                        {
                            param = new object[] { 0, 0 };
                        }
                    }
                    else
                    {
                        param = new object[] { 0, 0 };
                    }
                    // UIMallExcute reads param[0] as the tab type and param[1] as the item
                    // position to scroll to.
                    LuaCavManager.PushCavNode(UIRootType.Mall, param);
                };
                break;
        }
    }
}

/// <summary>
/// 确认提示界面，确认消费
/// </summary>
public class MessageCostConfirm : MessageNoteArgBase
{
    public int priceId;
    public int priceNum;
    /// <summary>
    /// Stored for the cost-confirm window to invoke.
    /// </summary>
    public UnityAction luaCallBack;

    public MessageCostConfirm(string langId, int priceId, int priceNum, UnityAction action)
        : base(langId)
    {
        wndType = MessageWndType.CostConfirm;
        this.priceId = priceId;
        this.priceNum = priceNum;
        this.luaCallBack = action;
    }
}

/// <summary>
/// 基础确认框。
/// </summary>
public class MessageNormalConfirm : MessageNoteArgBase
{
    public UnityAction yesCallback;
    public UnityAction cancelCallback;
    public string langWord;

    public string confirmWord;
    public string cancelWord;

    /// <summary>
    /// The default button labels are looked up in the current language when the object is built.
    /// </summary>
    public MessageNormalConfirm(string langWord, UnityAction yesAction, UnityAction cancelAction)
    {
        this.langWord = langWord;
        wndType = MessageWndType.NormalConfirm;
        yesCallback = yesAction;
        cancelCallback = cancelAction;
        confirmWord = ExtensionFunction.GetLanguage("btn_confirm");
        cancelWord = ExtensionFunction.GetLanguage("btn_cancel");
    }

    public MessageNormalConfirm(string langWord, string confirmWord, string cancelWord, UnityAction yesAction,
        UnityAction cancelAction)
    {
        this.langWord = langWord;
        wndType = MessageWndType.NormalConfirm;
        yesCallback = yesAction;
        cancelCallback = cancelAction;
        // Only null selects the default label; an empty string is kept as it is.
        this.confirmWord = confirmWord == null ? ExtensionFunction.GetLanguage("btn_confirm") : confirmWord;
        this.cancelWord = cancelWord == null ? ExtensionFunction.GetLanguage("btn_cancel") : cancelWord;
    }
}
