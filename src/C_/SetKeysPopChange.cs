/*
 * A popup that waits for a key press to rebind one action. On render it reads the key order from
 * its parameter, arms key capture and starts a dots animation. OnGUI checks each key event against
 * SetKeyManager's allowed list and swaps bindings when the key already belongs to another action.
 * It then writes the new key to the temporary array and closes, while an invalid key only shows a
 * tip and keeps the popup waiting.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SetKeysPopChange : UIScriptBase
{
    public SingleUIResponse closeBtn;

    public Text text;

    bool isEvent;


    protected override void Awake()
    {
        closeBtn.AddEvent(() => LuaCavManager.PopCavNode(UIRootType.QQChangeKey), UIEventType.Click);


        base.Awake();
    }

    private int tmpTextIndex = 1;
    private Coroutine textCor;

    private KeyOrder setKeyOrder;
    protected override void ImplentOnRender()
    {
        tmpTextIndex = 1;
        object obj = GetPara();
        setKeyOrder = (KeyOrder)(int)obj;

        // isEvent gates OnGUI, so keys are captured only while the popup is open and only until
        // one is accepted.
        isEvent = true;

        textCor.StopCor(this);
        textCor = StartCoroutine(IETextAni());

        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        textCor.StopCor(this);
        base.CloseOnRender();
    }

    void OnDisable()
    {
        setKeyOrder = KeyOrder.None;
    }

    /// <summary>
    /// 设置按键
    /// </summary>
    /// <param name="key"></param>
    private void CloseAndSetKey(KeyCode key)
    {
        SingletonBase<SetKeyManager>.getInstance().SetBtnKey(setKeyOrder, key);
        LuaCavManager.PopCavNode(UIRootType.QQChangeKey);
        isEvent = false;
    }

    void OnGUI()
    {
        if (isEvent)
        {
            //at leaset for now .  key down only for keyboard codes
            if (Input.anyKeyDown)
            {
                Event tmpE = Event.current;
                // OnGUI also runs for mouse, layout and repaint events; only keyboard events carry
                // a keyCode worth checking.
                if (!tmpE.isKey)
                {
                    return;
                }

                Debug.Log("KeyDown!");

                if (SingletonBase<SetKeyManager>.getInstance().CheckValid(tmpE.keyCode))
                {
                    Debug.Log("Valid:" + tmpE.keyCode);
                

                    KeyOrder findKeyOrder = SingletonBase<SetKeyManager>.getInstance().CheckKeyCanSet(tmpE.keyCode);
                    // A key already held by this same order needs no swap.
                    if (findKeyOrder != KeyOrder.None && findKeyOrder != setKeyOrder)
                    {
                        SingletonBase<GameManager>.getInstance().ShowUITip("keyboard_6".GetLanguage());

                        SingletonBase<SetKeyManager>.getInstance().ReplaceKey(tmpE.keyCode, setKeyOrder, findKeyOrder);
                    }

                    CloseAndSetKey(tmpE.keyCode);
                }
                else
                {
                    SingletonBase<GameManager>.getInstance().ShowUITip("keyboard_7".GetLanguage());
                }
            }
        }
    }

    IEnumerator IETextAni()
    {
        while (true)
        {
            text.text = "keyboard_5".GetLanguage();
            // Appends tmpTextIndex-1 dots: indices 1 to 5 give 0 to 4 dots, then the index wraps
            // to 0, which also shows none.
            for (int i = 1; i < tmpTextIndex; i++)
            {
                text.text += '.';
            }
            tmpTextIndex++;

            if (tmpTextIndex > 5)
            {
                tmpTextIndex = 0;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
