/*
 * Fills one blue VIP reward row from config data, either a leveled daily entry chosen by the row's
 * grid index or a one-time entry passed in directly. It then shows the row's rewards and makes
 * visible the layer that matches the claim state. A click on the button sends a claim with the
 * stored id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BlueVipDailyItem:UIItemsBase
{
    public Image vipIcon;
    public SingleUIResponse rwdBtn;
    public ItemsGrid rwdGrid;
    public Text title;
    public List<GameObject> layers = new List<GameObject>();

    private int id;

    void Awake()
    {
        rwdBtn.AddEvent(OnRwdBtn, UIEventType.Click);
    }

    public override void Init(int index)
    {
        // Grid indices start at 0, but the level used for the icon path and the data lookup starts
        // at 1, so index 0 loads BlueVip1.
        index += 1;

        string path = "QQGame/BlueVipIcon/BlueVip" + index;
        DataVipTencentReward data = SingletonBase<ConfigDataModel>.getInstance().GetTencentDailyData(index);

        id = data.tencentId;
        
        uGUIPlayTool.LoadTextruePrefab(path,this.vipIcon);
        SetReward(data.rewardList);
        ChangeLayer(data.state);
    }

    public void SetOneceContent(DataVipTencentReward data)
    {
        id = data.tencentId;
        title.text = ("qq_vip_title" + data.tencentType).GetLanguage();
        SetReward(data.rewardList);
        ChangeLayer(data.state);
    }

    void SetReward(List<RewardLocalBase> rwd)
    {
        rwdGrid.CreateRwds(rwd);
    }

    void ChangeLayer(DataVipTencentReward.State type)
    {
        for (int i = 0; i < layers.Count; i++)
        {
            layers[i].Visible(i == (int)type);
        }
    }
    
    public void OnRwdBtn()
    {
        Message_QQCheckIn.PullRwd(id);
    }
}
