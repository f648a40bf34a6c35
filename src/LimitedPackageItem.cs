/*
 * Shows the limited package icon with its remaining hours while the player has a package, and on
 * click passes the package's config entry to OnRecommendPackageEnter. Refresh turns polling on or
 * off, and LateUpdate re-runs Refresh about every 0.9 seconds only while it is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class LimitedPackageItem : MonoBehaviour {

    public GameObject iconGo;
    public Text time;
    public SingleUIResponse iconBtn;

    bool run = false;

    // Use this for initialization
	void Awake () {
        iconGo.Visible(false);
        iconBtn.ResetEvent(() =>
        {
            if (GameManager._Player.LimitedPackage.HasPackage())
            {
                var info = SingletonBase<ConfigDataModel>.getInstance().GetPackage(GameManager._Player.LimitedPackage.packageId);
                GameHomeland.Ghl.OnRecommendPackageEnter(info);
            }
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
	}
    public void Refresh() {
        bool isHave = GameManager._Player.LimitedPackage.HasPackage();
        iconGo.Visible(isHave);

        if (isHave) {
            RefreshTime();
        }

        // Once the package is gone polling stops until something calls Refresh again.
        run = isHave;
    }
    private void RefreshTime(){
        var time = GameManager._Player.LimitedPackage.CheckTime();    
        // Hours are rounded up, so 2.3 hours left shows as 3; the local time hides the field,
        // hence this.time.
        this.time.text = string.Format (ExtensionFunction.GetLanguage("package_time_left"),Mathf.Ceil( (float)time.TotalHours) ) ;
    }
    float lateUpdateDeltaTime;
    void LateUpdate(){
        if (!run)
            return;
        lateUpdateDeltaTime += Time.deltaTime;
        if (lateUpdateDeltaTime >= 0.9)
        {
            lateUpdateDeltaTime = 0;
            Refresh();
        }
    }
}
