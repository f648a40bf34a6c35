/*
 * Treats a fixed array of toggles as one choice, and reads or sets which toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBPToggleGroup : MonoBehaviour
{
    public Toggle[] toggleArr;

    void Awake()
    {

    }

    /// <summary>
    /// Returns the 1-based position of the first toggle that is on, or -1 if none is on.
    /// </summary>
    public int GetActiveToggle()
    {
        for (int i = 0, count = toggleArr.Length; i < count; i++)
        {
            if (toggleArr[i].isOn)
            {
                return i + 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Takes a 0-based index, unlike the getter, so callers pass stored value minus 1. A negative
    /// index turns every toggle off; an index ≥ length changes nothing.
    /// </summary>
    public void SetActiveToggle(int index)
    {
        if (index < toggleArr.Length)
        {
            for (int i = 0, count = toggleArr.Length; i < count; i++)
            {
                if (i == index)
                {
                    toggleArr[i].isOn = true;
                }
                else
                {
                    toggleArr[i].isOn = false;
                }
            }
        }
    }

}
