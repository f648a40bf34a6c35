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
                _rectTrans = (RectTransform) transform;
            }
            return _rectTrans;
        }
    }

    public virtual void Init(int index)
    {
    }

    // The loop scroll list tells a cell its index by this message.
    void ScrollCellIndex(int index)
    {
        Init(index);
    }
}
