/*
 * Rebuilds the recycled match-record list from the multiplayer manager's record count, and shows
 * the empty-state object when there are no records.
 */
using UnityEngine;

public class MultiplayerRecordPanel : MonoBehaviour
{
    public LoopItemsGrid items;
    public GameObject noRecord;

    private bool init = false;
    public void Show()
    {
        int count = SingletonBase<UIMultiplayerManager>.getInstance().recordInfos.Count;
        this.Visible(true);
        items.Create(count);
        this.Visible(noRecord, count <= 0);
    }
    public void RefreshCurrent()
    {
        items.RefreshCurrent();
    }
}
