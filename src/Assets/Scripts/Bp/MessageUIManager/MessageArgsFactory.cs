/*
 * Static helpers that build the argument objects used by message windows: resource-link tips,
 * plain tips, cost confirmations, server-error dialogs and yes/no confirmations. Each one only
 * wraps a constructor and returns the result. CreateRewardArgs works differently: it builds an
 * item preview and passes it straight to GameManager.DynamicWin.ShowPopInfoModule, so the popup
 * opens at once and nothing is returned. The type holds no instance state.
 */
using UnityEngine;
using UnityEngine.Events;

public struct MessageArgsFactory
{
    public static MeesageResLinkArg CreateResErrorArg(ResType res, LanguageConstantType constant)
    {
        // The enum constant's name, from ToString, serves as the language id of the tip.
        MeesageResLinkArg arg = new MeesageResLinkArg(constant.ToString(), res);
        return arg;
    }

    public static MessageTipNorArg CreateErrorNorArg(LanguageConstantType constant)
    {
        // Converts the constant to its name and reuses the string overload.
        return CreateErrorNorArg(constant.ToString());
    }

    public static MessageTipNorArg CreateErrorNorArg(string id)
    {
        MessageTipNorArg arg = new MessageTipNorArg(id);
        return arg;
    }

    public static MessageCostConfirm CreateCostConfirmArg(string langId, int priceId, int priceNum, UnityAction action)
    {
        MessageCostConfirm arg = new MessageCostConfirm(langId, priceId, priceNum, action);
        return arg;
    }

    public static MessageServerError CreateSrvErrorArg(string langId, UnityAction callback = null)
    {
        // The constructor takes the callback first, so the argument order differs from this
        // method's.
        MessageServerError arg = new MessageServerError(callback, langId);
        return arg;
    }

    public static MessageServerError CreateSrvErrorArg(string langId, string btnText, UnityAction callback = null)
    {
        MessageServerError arg = new MessageServerError(callback, langId, btnText);
        return arg;
    }

    public static MessageServerError CreateSrvErrorArg1(string langWord)
    {
        // Carries only the word, with no callback and no custom button text.
        MessageServerError arg = new MessageServerError(langWord);
        return arg;
    }

    /// <summary>
    /// default button word.
    /// btn_confirm
    /// btn_cancel
    /// </summary>
    public static MessageNormalConfirm CreateNormalConfirmArg(string word, UnityAction yesAction,
        UnityAction noAction)
    {
        MessageNormalConfirm arg = new MessageNormalConfirm(word, yesAction, noAction);
        return arg;
    }

    /// <summary>
    /// custom button
    /// btn_confirm
    /// btn_cancel
    /// </summary>
    public static MessageNormalConfirm CreateNormalConfirmArg(string word,
        string confirmWord,
        string cancelWord,
        UnityAction yesAction,
        UnityAction noAction)
    {
        // A null confirmWord or cancelWord falls back to the btn_confirm or btn_cancel text inside
        // the constructor.
        MessageNormalConfirm arg = new MessageNormalConfirm(word, confirmWord, cancelWord, yesAction, noAction);
        return arg;
    }

    public static void CreateRewardArgs(RewardLocalBase localbase, Transform target)
    {
        // Wraps the reward as a normal item preview anchored at target.
        GameManager.DynamicWin.ShowPopInfoModule(new NomalItemInfoPreview(localbase, target.transform));
    }
}
