// The treasure spaces' hall (UIRootType.TreasureMain, "Cav_TreasureMain"),
// opened by Message_Level.OnTreasureMainRcv: the gold, energy and box spaces of TreasureSpaceManager, each with its runs
// left and best score, or its lock; an open one leads to its prepare screen (TreasureView).
using UnityEngine;
using UnityEngine.UI;

public class TreasureMainView : UIScriptBase
{
    /// <summary>
    /// 金币、能量、宝箱空间 (TreasureSpaceType 1..3)
    /// </summary>
    public SingleUIResponse[] btnSpaces;
    public Text[] lbRemainCounts;
    public Text[] lbBestScores;
    public GameObject[] spaceLocks;

    protected override void Awake()
    {
        for (int i = 0; i < btnSpaces.Length; i++)
        {
            // A copy per pass gives each closure its own value. Button i opens type i + 1.
            int type = i + 1;
            btnSpaces[i].AddEvent(() => OnBtnSpaceClick(type));
        }
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        MainScene.getInstance().ChangeToCenter();
        TreasureSpaceManager manager = SingletonBase<TreasureSpaceManager>.getInstance();
        // This order must match the arrays, and each array needs at least three entries.
        TreasureSpaceInfo[] infos = { manager.treasureGoldInfo, manager.treasureEnergyInfo, manager.treasureBoxInfo };
        for (int i = 0; i < infos.Length; i++)
        {
            // A locked space hides its button and shows its lock instead.
            spaceLocks[i].SetActive(!infos[i].isUnlock);
            btnSpaces[i].gameObject.SetActive(infos[i].isUnlock);
            lbRemainCounts[i].text = ExtensionFunction.GetLanguage("resource_title_5") + infos[i].remainCount;
            lbBestScores[i].text = infos[i].bestScore.ToString();
        }
        base.ImplentOnRender();
    }

    private void OnBtnSpaceClick(int type)
    {
        SingletonBase<TreasureSpaceManager>.getInstance().SetCurType(type);
        LuaCavManager.PushCavNode(UIRootType.TreasureReady);
    }
}
