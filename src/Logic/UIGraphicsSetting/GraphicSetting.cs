using UnityEngine;

/// <summary>
/// 画质设置
/// </summary>
public class GraphicSetting
{
    public enum SettingLevel
    {
        Low,
        High
    }

    public int FPS = 30;
    public SettingLevel sceneQuality = SettingLevel.High;
    public SettingLevel particleLevel = SettingLevel.High;
    public ShadowType shadowType = ShadowType.Project;
    public bool isLightShadowOn = true;
    public bool canExplode = true;
    public int anisoLevel = 2;

    // The settings screen stores, per group, 0 when never chosen or its 1-based toggle:
    // group 1 picture quality (1 low, 2 high), group 2 effects (1 low, 2 high), group 3 frame rate (1 is 30, 2 is 60).
    public void Init()
    {
        bool highQuality = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_GRAPHIC_1) != 1;
        sceneQuality = highQuality ? SettingLevel.High : SettingLevel.Low;
        shadowType = highQuality ? ShadowType.Project : ShadowType.None;
        isLightShadowOn = highQuality;
        anisoLevel = highQuality ? 2 : 0;

        bool highEffects = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_GRAPHIC_2) != 1;
        particleLevel = highEffects ? SettingLevel.High : SettingLevel.Low;
        canExplode = highEffects;

        FPS = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_GRAPHIC_3) == 2 ? 60 : 30;
        Application.targetFrameRate = FPS;
    }
}
