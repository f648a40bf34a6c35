/*
 * Shows one row of the invite list: either an invited friend, with icon, name, progress slider and
 * four reward boxes, or an empty placeholder. Init fills a friend row from an InviteFriendInfo.
 * NoPlayer together with SetBtnDefultEvent builds the placeholder, whose boxes only preview config
 * rewards. Box condition texts are set once in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InviteFriendItem : MonoBehaviour, IItems<InviteFriendInfo> {
    public Text Name;//合约师名
    public Text NoInvite;//无合约师
    public GameObject PlayerPanel; //有合约师
    public UIPlayerIconItem PlayerIcon; //合约师头像
    public Slider TargetSlider;//滑动条
    public List<InviteBox> Boxes; //宝箱

    public Sprite NoPlayerIcon;
    public BlueVipIcon blueVipIcon;
    /// <summary>
    /// Slider positions indexed by the friend's Rate, from 0 to 4.
    /// </summary>
    private List<float> sliderPer;
    public InviteFriendItem()
    {
        Boxes = new List<InviteBox>();
        var list = new List<float>();
        list.Add(0);
        list.Add(.28f);
        list.Add(0.5f);
        list.Add(.71f);
        list.Add(1);
        sliderPer = list;
    }
    void Start()
    {
        InitAllBoxString();
    }
   

    public void Init(InviteFriendInfo info,int index,object[] obj)
   {
        PlayerPanel.Visible();
        NoInvite.Visible(false);
       PlayerIcon.SetContent(info.Icon, info.Id, info.VipId);

        Name.text = info.Name;        
	   // Rate selects a slider stop, so Rate 2 gives 0.5. A Rate outside 0 to 4 leaves the slider
	   // at 0.
	   TargetSlider.value = sliderPer.ContianIndex(info.Rate) ? sliderPer[info.Rate] : 0;
        blueVipIcon.SetContent(info.blueVipInfo);
        InitBox(info.Boxes,info);
    }

   /// <summary>
   /// Each box info refreshes the InviteBox in slot Id - 1, so Boxes needs at least as many entries
   /// as the highest Id (four). Any slot that received no info stays closed, and clicking it shows
   /// a fixed tip.
   /// </summary>
   private void InitBox(InviteBoxInfo[] list,InviteFriendInfo info)
   {
       for (int i = 0; i < list.Length; i++)
       {
           var index = list[i].Id - 1;
           Boxes[index].Refresh(list[i],info.Id);
       }

       for (int i = 0; i < Boxes.Count; i++)
       {
           if (Boxes[i]._boxInfo == null)
           {
               Boxes[i].AniOpen(false);
               Boxes[i].BoxBtn.AddEvent(delegate
               {
                   GameManager.DynamicWin.ShowTips("还未获得宝箱！");
               },EventTriggerType.PointerClick);
           }
       }      
   }

    /// <summary>
    /// 初使化成没有邀请者的状态
    /// </summary>
    public void NoPlayer()
    {
        PlayerPanel.Visible(false);
        NoInvite.Visible();
        if (NoPlayerIcon)
        {
            PlayerIcon.icon.overrideSprite = NoPlayerIcon;
        }
        
        TargetSlider.value = 0;
    }

    /// <summary>
    /// 设置宝箱btn默认事件
    /// </summary>
    public void SetBtnDefultEvent()
    {
        var datas = SingletonBase<ConfigDataModel>.getInstance().GetInviteDatas();
        // Pairs boxes with config invite entries by index, stopping at the shorter list. The boxes
        // then preview rewards on long press without any friend data.
        for (int i = 0; i < Boxes.Count && i < datas.Count; i++)
        {
            Boxes[i].SetBtnEvent(datas[i].Rewards);
        }
    }

    private void InitAllBoxString()
    {
        for (int i = 0; i < Boxes.Count; i++)
        {
            // Box i gets its condition text from key "tip_invite_level_" + (i+1), so the first box
            // reads "tip_invite_level_1".
            Boxes[i].Condition.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_invite_level_" + (i+1));
        }
    }
}
