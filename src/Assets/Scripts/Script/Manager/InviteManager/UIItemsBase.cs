/*
 * Base for scroll-list cells. It caches the cell's RectTransform and routes the scroll's
 * cell-index message to a virtual Init.
 */
using UnityEngine;

public class UIItemsBase : MonoBehaviour,IItems
{
    private RectTransform _rectTrans;

    public RectTransform rectTrans
    {
        get
        {
            if (_rectTrans == null)
            {
                // The cast assumes the cell sits on a RectTransform. The result is cached after
                // the first access.
                _rectTrans = (RectTransform) transform;
            }
            return _rectTrans;
        }
    }

    /// <summary>
    /// Empty by default. Subclasses override it to fill the cell for the given index.
    /// </summary>
    public virtual void Init(int index)
    {
    }

    // LoopScrollRect tells each cell its index by SendMessage("ScrollCellIndex").
    void ScrollCellIndex(int index)
    {
        Init(index);
    }
}
