/*
 * Base for activity panels. Opening a panel first consumes the shared isNeedRest flag on
 * SystemActivityManager: the first panel that opens after the flag is set runs its Rest and clears
 * the flag, so other panels skip their reset.
 */
using UnityEngine;

public abstract class ActivityPanelBase : MonoBehaviour
{
    public virtual void Open()
    {
        TryRest();
        ExtensionFunction.Visible(this, true);
    }

    public virtual void Close()
    {
        ExtensionFunction.Visible(this, false);
    }

    public virtual void Stop()
    { }

    //有新数据
    public virtual void TryRest()
    {
        if (SingletonBase<SystemActivityManager>.getInstance().isNeedRest == true)
        {
            Rest();
            SingletonBase<SystemActivityManager>.getInstance().isNeedRest = false;
        }
    }

    public virtual void Rest()
    { }
}
