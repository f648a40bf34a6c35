/*
 * One row of the key settings list. Its button opens the key-change popup with this row's key
 * order as the parameter, and Init shows the row, refreshes its key label and sets the localized
 * action name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SetKeysItem : MonoBehaviour
{
    public Text keyOrderName;

    public SingleUIResponse btn;
    public SetKeysBtnItem btnItem;

    private Coroutine tmpCor;

    void Awake()
    {
        btn.AddEvent(() => { LuaCavManager.PushCavNode(UIRootType.QQChangeKey, btnItem.keyOrder); }, UIEventType.Click);
    }

    public void Init()
    {
        this.Visible(true);
        btnItem.SetKey();
        keyOrderName.text = ("KeyOrderName" + (int)btnItem.keyOrder).GetLanguage();
    }
}
