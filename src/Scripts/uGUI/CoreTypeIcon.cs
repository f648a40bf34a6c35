/*
 * Shows a core type badge: SetContent loads the icon and localized name for typeId and picks
 * outline and gradient colors from the serialized arrays by that id. Each color array needs an
 * entry at every id or index used. SetContentColor only recolors, and SetText only replaces the
 * label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoreTypeIcon : MonoBehaviour {

    public Image icon;
    public Text typeText;
    public OutlineBP outline;
    public Gradient gradient;
    [SerializeField]
    private Color[] outlineColors;
    [SerializeField]
    private Color[] topColors;
    [SerializeField]
    private Color[] bottomColors;

    public void SetContent(int typeId) {
        uGUIPlayTool.LoadTextruePrefab("Core_type_" + typeId, icon, true);
        typeText.text = ExtensionFunction.GetLanguage("coretype" + typeId);
        outline.effectColor = outlineColors[typeId];
        gradient.SetGradient(topColors[typeId], bottomColors[typeId]);
    }
    public void SetContentColor(int index) {
        outline.effectColor = outlineColors[index];
        gradient.SetGradient(topColors[index], bottomColors[index]);
    }

    public void SetText(string txt) {
        typeText.text = txt;
    }
    
}
