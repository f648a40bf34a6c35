// A bar of an activity list, with its text and one panel per BarItemState
// (in progress, can gain, already gained).
using UnityEngine;
using UnityEngine.UI;

public class BarItemBase : MonoBehaviour
{
    public Text itemText;
    public GameObject[] statePanels;

    public virtual void Init(int index)
    {
    }

    public void SetItemText(string text)
    {
        itemText.text = text;
    }

    /// <summary>
    /// Shows only the panel at the state's enum value, so statePanels must follow BarItemState
    /// order. A state past the end shows none.
    /// </summary>
    public void SelectItemPanel(BarItemState state)
    {
        for (int i = 0; i < statePanels.Length; i++)
            statePanels[i].Visible(i == (int)state);
    }
}
