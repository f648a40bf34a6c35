/*
 * Shows or hides the bar background through Open and Close.
 */
using UnityEngine;

public class MainBgBtnsBar : MonoBehaviour {

    #region Unity UI Components

    public Transform barBg;

    #endregion

    public void Open() {
        barBg.Visible(true);
    }

    public void Close() {
        barBg.Visible(false);
    }

}
