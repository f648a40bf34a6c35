/*
 * In Start, fills the Text on this object with the configured word for languageId. When
 * ReplaceSymbol is set, the word is first passed through ExtensionFunction.ReplaceSymbol. A Text
 * component on the same object is required.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILanguage : MonoBehaviour
{
    public string languageId;
    public bool ReplaceSymbol;

    // Use this for initialization
    void Start()
    {
        Text textCom = GetComponent<Text>();
        if (ReplaceSymbol)
        {
            textCom.text = ExtensionFunction.ReplaceSymbol(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(languageId));
        }
        else
        {
            textCom.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(languageId);
        }
    }
}
