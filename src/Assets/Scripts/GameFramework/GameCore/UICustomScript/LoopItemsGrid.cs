/*
 * Wraps a LoopScrollRect. Create clears the cells, sets the total count and refills from an index.
 * RefreshCell refills without clearing, and ResetNoClear changes the count and refreshes the
 * visible cells in place.
 */
using UnityEngine.UI;
using UnityEngine;

public class LoopItemsGrid : MonoBehaviour
{
    public LoopScrollRect loopScroll;

    public bool isCreated = false;

    public void Create(int totalNum)
    {
        Create(totalNum, 0);
    }

    public void Create(int totalNum, int index)
    {
        loopScroll.ClearCells();
        loopScroll.totalCount = totalNum;
        loopScroll.RefillCells(index);
        isCreated = true;
    }

    public void RefreshCell(int index = 0)
    {
        loopScroll.RefillCells(index);
    }

    public void RefreshCurrent()
    {
        loopScroll.RefreshCurrent();
    }

    public void ResetNoClear(int total)
    {
        loopScroll.totalCount = total;
        RefreshCurrent();
    }
}
