// A system entry of the 3D home that is grey until its system unlocks,
// then plays its unlock effect (MainScene.SetSystemUnlockState / ShowUnlockEfx).
using UnityEngine;

public class BgUnlock3DItem : MonoBehaviour
{
    public GameObject lockGo;
    public EffectLife unlockEfx;

    /// <summary>
    /// The effect stays hidden until ShowUnlock. gray true shows the lock.
    /// </summary>
    public void InitUnlock(bool gray)
    {
        lockGo.Visible(gray);
        unlockEfx.Visible(false);
    }

    public void ShowUnlock()
    {
        lockGo.Visible(false);
        unlockEfx.Visible(true);
        unlockEfx.PlayEffect();
    }
}
