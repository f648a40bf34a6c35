/*
 * Shows the key bound to one action in the temporary key array, using the localized name "KeyCode"
 * plus the numeric code when one exists and the enum name otherwise. At the end of the frame it
 * resizes the background to the text width. It is hidden outright unless the publisher is
 * Publisher.QQClient.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SetKeysBtnItem : MonoBehaviour
{
    [SerializeField]
    public KeyOrder keyOrder;

    public bool awake;

    public Text keyName;

    public Image keyBg;

    private Coroutine tmpCor;

    private bool init;

    private void Awake()
    {
        if (GameManager.publisher != Publisher.QQClient)
        {
            gameObject.Visible(false);
        }
    }

    void OnEnable()
    {
        tmpCor.StopCor(this);
        // With awake set, the item refreshes itself once on its first enable; init turns true only
        // after the resize coroutine finishes.
        if (awake && !init)
        {
            SetKey();
        }
    }

    /// <summary>
    /// 刷新当下BTN的按键设置方法，完毕后进行背景版自适应
    /// </summary>
    public void SetKey()
    {
        KeyCode key = SingletonBase<SetKeyManager>.getInstance().GetKeyboardKey(keyOrder);

        string key_localStr = "KeyCode" + (int)key;
        string key_realStr = SingletonBase<ConfigDataModel>.getInstance().CheckExsistLanguageById(key_localStr) ? key_localStr.GetLanguage() : key.ToString();

        keyName.text = key_realStr;


        tmpCor.StopCor(this);
        this.StartCoroutine(bgAdaptText());
    }

    public void SetKey(KeyOrder keyO)
    {
        keyOrder = keyO;
        SetKey();
    }

    public void StopCor()
    {
        tmpCor.StopCor(this);
    }

    IEnumerator bgAdaptText()
    {
        // Waiting for the end of the frame lets the new text be laid out before its width is read.
        yield return new WaitForEndOfFrame();
        KeyCode key = SingletonBase<SetKeyManager>.getInstance().GetKeyboardKey(keyOrder);
        BgFitter(key == KeyCode.Space ? 105 : 40, keyBg, keyName);
        init = true;
    }

    /// <summary>
    /// 背景自适应方法（后续如要复用，挪进uigloble，注意数值的“魔性”）
    /// </summary>
    /// <param name="difference"></param>
    /// <param name="bg"></param>
    /// <param name="text"></param>
    private void BgFitter(float difference, Image bg, Text text)
    {
        // Width plus padding is snapped: 130 or more becomes 180, 70 or less becomes 65, and
        // anything between stays. With padding 40, a 50-wide text gives 90; Space uses padding
        // 105, so a 30-wide text gives 135 and snaps to 180.
        float tmpValue = text.rectTransform.sizeDelta.x + difference;

        if (tmpValue >= 130)
        {
            tmpValue = 180;
        }
        else if (tmpValue <= 70)
        {
            tmpValue = 65;
        }

        bg.rectTransform.sizeDelta = new Vector2(tmpValue < 60 ? 60 : tmpValue, bg.rectTransform.sizeDelta.y);
    }
}
