/*
 * Settings popup for music, sound effects, three graphics toggle groups and language. On render,
 * the UI is loaded from PlayerPrefs and then the audio manager's current flags are re-applied.
 * Audio toggles take effect and are saved at once. Submit saves graphics and language,
 * reinitialises graphics, quits the app when the language changed, and then closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISettleExcute : UIScriptBase {

    public UIBPToggleGroup[] groupList;
    public UIBPToggleGroup groupLanguage;
    public SingleUIResponse confirm1;
    public SingleUIResponse confrim2;
    public Toggle bgm;
    public Toggle sfx;
    public Text Text1;
    public Text Text2;
    public Text Text3;
    public Text Text4;
    public Text Text5;

    protected override void Awake()
    {
        base.Awake();

        confrim2.AddEvent(OnSubmit, EventTriggerType.PointerClick);
        confirm1.AddEvent(OnSubmit, EventTriggerType.PointerClick);

        bgm.onValueChanged.AddListener(OnBGMChange);
        sfx.onValueChanged.AddListener(OnSFXChange);

        Text1.text=ExtensionFunction.GetLanguage("set_title_2");
        Text2.text=ExtensionFunction.GetLanguage("set_title_1");
        Text3.text=ExtensionFunction.GetLanguage("set_title_3");
        Text4.text=ExtensionFunction.GetLanguage("set_title_4");
        Text5.text=ExtensionFunction.GetLanguage("set_title_5");
    }

    protected override void ImplentOnRender()
    {
        GameManager.PopWin.CloseBackBtn();


        base.ImplentOnRender();

        //音效
        int v = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_IS_BGM_ON);
        
        // Audio prefs store 1 for on and -1 for off. An unset key reads as 0 and counts as on.
        // Setting isOn fires the Awake listeners only when the value actually changes.
        if(v == 1 || v == 0)
        {
            bgm.isOn = true;
        }
        else
        {
            bgm.isOn = false;
        }
        
        v = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_IS_SFX_ON);

        if (v == 1 || v == 0)
        {
            sfx.isOn = true;
        }
        else
        {
            sfx.isOn = false;
        }

        //画质
        for (int i = 0; i < groupList.Length; i++)
        {
            string settingName = string.Empty;
           
            if(i == 0)
            {
                settingName = GlobalConstant.PLAY_PREF_GRAPHIC_1;
            }
            else if(i == 1)
            {
                settingName = GlobalConstant.PLAY_PREF_GRAPHIC_2;
            }
            else if( i == 2)
            {
                settingName = GlobalConstant.PLAY_PREF_GRAPHIC_3;
            }

            int curToogleType = PlayerPrefs.GetInt(settingName);

            // Stored values are 1-based positions from GetActiveToggle; 0 for unset and -1 for
            // none selected are skipped, so the group keeps its current toggles.
            if (curToogleType > 0)
            {
                groupList[i].SetActiveToggle(curToogleType - 1);
            }
        }

        v = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_LANGUAGE);

        // An unset language reads 0, so the index is -1 and every language toggle is turned off.
        groupLanguage.SetActiveToggle(v - 1);

        //View the toggle States
        OnBGMChange(SingletonBase<AudioManager>.GetInstance().isBGMOn);
        OnSFXChange(SingletonBase<AudioManager>.GetInstance().isSFXOn);
    }

    /// <summary>
    /// The body is empty and base.OnDisable is not called, so the base behaviour does not run here.
    /// </summary>
    protected override void OnDisable()
    {
    }

    void OnBGMChange(bool v)
    {
        SingletonBase<AudioManager>.GetInstance().isBGMOn = v;

        int val = 1;

        // Off stops the music and stores -1; on plays bgm_main and stores 1.
        if(!v)
        {
            SingletonBase<AudioManager>.GetInstance().StopBgm(false);
            val = -1;
        }
        else
        {
            val = 1;
            SingletonBase<AudioManager>.GetInstance().PlayBgm("bgm_main", 0.5f, false);
        }

        PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_IS_BGM_ON, val);
    }

    void OnSFXChange(bool v)
    {
        SingletonBase<AudioManager>.GetInstance().isSFXOn = v;
        int val = 1;

        if (!v)
        {            
            val = -1;
        }
        else
        {
            val = 1;
        }

        SingletonBase<AudioManager>.GetInstance().isSFXOn = v;
        PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_IS_SFX_ON, val);
    }

    void OnSubmit()
    {
        for (int i = 0; i < groupList.Length; i++)
        {
            int index = groupList[i].GetActiveToggle();

            string settingName = string.Empty;

            if (i == 0)
            {
                settingName = GlobalConstant.PLAY_PREF_GRAPHIC_1;
            }
            else if (i == 1)
            {
                settingName = GlobalConstant.PLAY_PREF_GRAPHIC_2;
            }
            else if (i == 2)
            {
                settingName = GlobalConstant.PLAY_PREF_GRAPHIC_3;
            }

            // The index is saved as returned, so -1 is stored when no toggle in the group is on.
            if (!string.IsNullOrEmpty(settingName))
            {
                PlayerPrefs.SetInt(settingName, index);
            }
        }
        
        // Runs only after all graphics prefs have been written.
        GameManager.graphicSetting.Init();

        int curValue = groupLanguage.GetActiveToggle();

        // The previous language is read before it is overwritten, so the two values can be
        // compared.
        int preValue = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_LANGUAGE);

        PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_LANGUAGE, curValue);

        if (curValue != preValue)
        {
            // Flushes prefs to disk before the app quits, so the new language choice is kept.
            PlayerPrefs.Save();
            GameManager.QuitApp();
        }

        LuaCavManager.PopCavNode(1);
    }
}
