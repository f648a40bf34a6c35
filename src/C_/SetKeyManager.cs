/*
 * Keeps the key bindings for five actions. At startup, FirstInitKeyCodeByPlayerPrefs builds the
 * list of allowed key codes and loads saved bindings into GlobalConstant. When the settings panel
 * opens, InitTmpKeyCodeArr copies the live bindings into tmpKeyCodeArr, and edits change only that
 * array until SetBtnKeyActual writes it back to GlobalConstant and PlayerPrefs. Slot n-1 of
 * tmpKeyCodeArr holds KeyOrder n, with slot 0 being the start key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public sealed class SetKeyManager : SingletonBase<SetKeyManager>
{
    /// <summary>
    /// 临时Key缓存，进入面板后，初始化临时值，操作面板过程中临时key将会随之改变，
    /// 在关闭交互面板时，会将临时状态的值，设置到GlobalConstant当中
    /// </summary>
    public KeyCode[] tmpKeyCodeArr = new KeyCode[5];

    /// <summary>
    /// 所有可用Key code列表
    /// </summary>
    private List<int> validKeyCodeList = new List<int>();


    public void FirstInitKeyCodeByPlayerPrefs()
    {
        InitValidKey();

        for (int i = 1; i < 6; i++)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so unsaved orders keep their
            // built-in GlobalConstant value.
            int setKeyCode = PlayerPrefs.GetInt(GlobalConstant.Play_KeyOrder + i);
            if (setKeyCode != 0)
            {
                FirstInitGlobalKeyCode((KeyOrder)i, (KeyCode)setKeyCode);
            }
        }
    }

    /// <summary>
    /// 全键盘键值可用性内置，包含过滤（暂时输入法相关的所有功能键都被剔除了）
    /// </summary>
    private void InitValidKey()
    {
        //a-->LeftAlt
        for (int i = 97; i <= 308; i++)
        {
            //输入法功能键
            if ((i >= 300 && i <= 304) || (i >= 277 && i <= 281) || i == 127)
            {
                // Skipped codes never enter the list, so CheckValid rejects them.
                continue;
            }
            validKeyCodeList.Add(i);
        }

        //0-->9
        for (int i = 48; i <= 57; i++)
        {
            validKeyCodeList.Add(i);
        }

        //鼠标、手柄按键
        for (int i = 324; i <= 429; i++)
        {
            validKeyCodeList.Add(i);
        }

        // Space lies outside the ranges above, so it is added on its own.
        AddTo(KeyCode.Space);
    }

    /// <summary>
    /// 单个添加
    /// </summary>
    /// <param name="key"></param>
    private void AddTo(KeyCode key)
    {
        validKeyCodeList.Add((int)key);
    }

    public bool CheckValid(KeyCode key)
    {
        // This is a linear search of the list built by InitValidKey; until that list is built,
        // every key is rejected.
        return validKeyCodeList.Contains((int)key);
    }

    /// <summary>
    /// 每进入一次面板去初始化临时key值数据
    /// </summary>
    public void InitTmpKeyCodeArr()
    {
        // Overwrites all five slots, discarding unconfirmed edits from a previous session.
        tmpKeyCodeArr[0] = GlobalConstant.StartKey;
        tmpKeyCodeArr[1] = GlobalConstant.JumpKey;
        tmpKeyCodeArr[2] = GlobalConstant.NitroKey;
        tmpKeyCodeArr[3] = GlobalConstant.LeftKey;
        tmpKeyCodeArr[4] = GlobalConstant.RightKey;
    }

    /// <summary>
    /// 初始化全局量，该方法只调用一次，根据key值，设置到全局变量中 
    /// </summary>
    private void FirstInitGlobalKeyCode(KeyOrder keyOrder,KeyCode key)
    {
        switch (keyOrder)
        {
            case KeyOrder.StartKey:
                //do nothing
                break;
            case KeyOrder.JumpKey:
                GlobalConstant.JumpKey = key;
                break;
            case KeyOrder.NitroKey:
                GlobalConstant.NitroKey = key;
                break;
            case KeyOrder.LeftKey:
                GlobalConstant.LeftKey = key;
                break;
            case KeyOrder.RightKey:
                GlobalConstant.RightKey = key;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 将临时缓存的Key code关联的操作 设置到本体当中
    /// </summary>
    public void SetBtnKeyActual()
    {
        GlobalConstant.StartKey = tmpKeyCodeArr[0];
        GlobalConstant.JumpKey = tmpKeyCodeArr[1];
        GlobalConstant.NitroKey = tmpKeyCodeArr[2];
        GlobalConstant.LeftKey = tmpKeyCodeArr[3];
        GlobalConstant.RightKey = tmpKeyCodeArr[4];

        for (int i = 1; i < 6; i++)
        {
            // Slot i-1 is saved under the key suffix i, matching what
            // FirstInitKeyCodeByPlayerPrefs reads back.
            PlayerPrefs.SetInt(GlobalConstant.Play_KeyOrder + i, (int)tmpKeyCodeArr[i-1]);
        }
    }



    /// <summary>
    /// 设置临时按键码的方法
    /// </summary>
    /// <param name="keyOrder"></param>
    /// <param name="key"></param>
    public void SetBtnKey(KeyOrder keyOrder, KeyCode key)
    {
        // Only the temporary array changes; nothing takes effect until SetBtnKeyActual.
        tmpKeyCodeArr[(int)keyOrder-1] = key;
    }


    /// <summary>
    /// 获取临时按键码 
    /// </summary>
    /// <param name="keyOrder"></param>
    /// <returns></returns>
    public KeyCode GetKeyboardKey(KeyOrder keyOrder)
    {
        return tmpKeyCodeArr[(int)keyOrder-1];
    }

    /// <summary>
    /// 获取实际按键
    /// </summary>
    /// <param name="keyOrder"></param>
    /// <returns></returns>
    public KeyCode GetKeyboardKeyGlobal(KeyOrder keyOrder)
    {
        switch (keyOrder)
        {
            case KeyOrder.StartKey:
                return GlobalConstant.JumpKey;
            case KeyOrder.JumpKey:
                return GlobalConstant.JumpKey;
            case KeyOrder.NitroKey:
                return GlobalConstant.NitroKey;
            case KeyOrder.LeftKey:
                return GlobalConstant.LeftKey;
            case KeyOrder.RightKey:
                return GlobalConstant.RightKey;
            default:
                return KeyCode.None;
        }
    }

    /// <summary>
    /// 检查交互码
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public KeyOrder CheckKeyCanSet(KeyCode key)
    {
        // Only orders 2 to 5 are searched, that is slots 1 to 4, so a key held by slot 0 is never
        // reported as taken. The loop returns the first order whose temporary key equals key, or
        // None.
        for (int i = 2; i < 6; i++)
        {
            if (GetKeyboardKey((KeyOrder)i)==key)
            {
                return (KeyOrder)i;
            }
        }
        return KeyOrder.None;
    }

    /// <summary>
    /// 检查到可替换按键，则，尝试替换，替换后，将原按键（key参数所指代的按键）设置为替换按键的交互码
    /// </summary>
    /// <param name="keyCode"></param>
    /// <param name="cur"></param>
    /// <param name="replace"></param>
    public void ReplaceKey(KeyCode keyCode,KeyOrder cur,KeyOrder replace)
    {
        // Gives replace the key that cur currently holds, so once the caller sets cur to the
        // pressed key the two bindings are swapped. For example, with jump on Space and nitro on
        // X, pressing X for jump moves Space to nitro.
        KeyCode tmpKeyCode = GetKeyboardKey(cur);
        SetBtnKey(replace, tmpKeyCode);
    }
}
