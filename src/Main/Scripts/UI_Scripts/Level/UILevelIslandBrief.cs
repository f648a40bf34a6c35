/*
 * Fills a compact level entry with its short name and star row, and makes a click swap the top
 * navigation node for the level detail view of levelId.
 */
using UnityEngine.Events;
using GameBalance;
using UnityEngine;
using UnityEngine.UI;

public class UILevelIslandBrief : UIScriptItem {
    public GameObject[] starGrp;

    public Text unlockTxt;
    public SingleUIResponse response;

    GameObject parent;

    public void SetContent(int levelId, int shortName, int stage) {
        unlockTxt.text = shortName.ToString();
        int num = starGrp.Length;
        // The star row's parent is cached from the first star on first use, so starGrp must not be
        // empty; it is hidden when stage is zero or less.
        if (parent == null) parent = starGrp[0].transform.parent.gameObject;
        parent.SetActive(stage > 0);
        starGrp.ToggleUnityComponent(0, stage);

        response.ResetEvent(() => {
            LuaCavManager.PopCavNode(1);
            LuaCavManager.PushCavNode(UIRootType.LevelDetail, levelId);
        });
    }

}
