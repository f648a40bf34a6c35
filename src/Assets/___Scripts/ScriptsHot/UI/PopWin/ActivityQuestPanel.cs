/*
 * Quest activity page. Each refresh opens the panel, sets the description and rebuilds one
 * ActivityQuestItem per quest. A due reset scrolls the quest grid back to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityQuestPanel : ActivityPanelBase {
    public Text questDesc;
    public ItemsGrid questItems;
    public RectTransform questGridTrans;

    public void RefreshPanel(string desc, List<QuestInfo> infos) {
        Open();
        questDesc.text = ExtensionFunction.ReplaceSymbol(desc);
        questItems.Create<ActivityQuestItem, QuestInfo>(infos);
    }

    public override void Rest() {
        questGridTrans.anchoredPosition = Vector2.zero;
    }
}
