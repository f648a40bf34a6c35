/*
 * Fills one star-up comparison row with a current value and a next value. When isLast is set, each
 * value is a formatted star-level title; otherwise it is the attribute-bonus text for that star.
 * At max star, the next value and its label are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoreUpStarItem : MonoBehaviour
{
    public Text[] Name;
    public Text NowProperty;
    public Text NextProperty;

    public void SetEvoText(string EvoText)
    {
        int count = Name.Length;
        for (int i = 0; i < count; i++)
        {
            Name[i].text = EvoText;
        }
    }

    public void SetNowProperty(NitroCoreInfo info, bool isLast)
    {
        if (isLast)
        {
            NowProperty.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_2"), info.NowStar);
        }
        else
        {
            NowProperty.text = info.StarInfo.attAddition;
        }
    }

    public void SetNextProperty(NitroCoreInfo info, bool isLast)
    {
        // Name needs at least two entries, because Name[1] labels the next value.
        Name[1].Visible(!info.IsMaxStar);
        NextProperty.Visible(!info.IsMaxStar);
        if (!info.IsMaxStar)
        {
            if (isLast)
            {
                NextProperty.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_2"), info.NowStar + 1);
            }
            else
            {
                // The next value is read from the config entry for NowStar + 1; for example, star
                // 3 reads entry 4.
                NextProperty.text = SingletonBase<ConfigDataModel>.getInstance().GetCoreStarInfo(info.Id, info.NowStar + 1).attAddition;
            }
        }

    }
}
