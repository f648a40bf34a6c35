/*
 * Panel for entering an inviter's numeric id. After the entry passes a digits-only check, it sends
 * message 6302. It also shows two reward icons and closes itself when asked.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InviteRepay : MonoBehaviour
{
    public InputField InputCode; //合约师ID
    public Text Content; //描述内容
    public SingleUIResponse CloseBtn; //关闭
    public SingleUIResponse OkBtn; //确认按钮
    public uGUICommonIcon[] Rewards; //奖品

    /// <summary>
    /// The pattern allows any run of digits. Because of *, an empty string also matches.
    /// </summary>
    private string IdRegex = "^[0-9]*$";//数字格式

    void Start()
    {
        OkBtn.AddEvent(delegate
        {
            // Spaces are stripped before the digits check, so "12 34" is sent as "1234".
            string num = InputCode.text.Replace(" ", string.Empty); ;
            if (CheckInput(num))
            {
                Message_InvitationFriend.SendMessageInvite(6302, new object[] {num});
            }
            else //错误格式
            {
                GameManager.DynamicWin.ShowTips(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_ApplyInputEro"));
            }
        } , EventTriggerType.PointerClick);


        CloseBtn.AddEvent(delegate { gameObject.SetActive(false); }, EventTriggerType.PointerClick);
        Content.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_invite_rule_6");
    }


    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Shows exactly the first two rewards, so the list and Rewards must each hold at least two
    /// entries.
    /// </summary>
    public void Init(List<RewardLocalBase> list)
    {
        for (int i = 0; i < 2; i++)
        {
            Rewards[i].ShowIcon(list[i]);
        }
    }

    public void RepayOk()
    {
        gameObject.SetActive(false);
    }

    public bool CheckInput(string str)
    {
        return Regex.IsMatch(str, IdRegex);
    }
}
