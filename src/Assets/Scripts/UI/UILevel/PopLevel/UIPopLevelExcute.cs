/*
 * Switches to the first module each time the level popup opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopLevelExcute : UIScriptBase
{
    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        OnModuleToggle(0);
    }
}
