/*
 * Drives the endless-race respawn prompt. StartShowResult reads the shared RaceManager state and
 * picks one of two layouts. When the player's distance is within raceInfo.freeRespawnDist, it
 * shows a free-respawn layout that clicks Respawn by itself after three seconds. Otherwise it
 * shows a paid layout with the diamond price, the distance left to the next checkpoint and, when
 * allowed, an ad-respawn button. The three buttons, wired in Awake, send respawn or result
 * messages through Message_Level. UpdatePrice refreshes the price block alone after
 * raceInfo.respawnDiamond changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIResultEndlessDetail1 : MonoBehaviour {
    //Image
    public Image imgDiamond;
    //Text
    public Text lbRespawn;
    public Text lbDiamond;
    public Text lbFreeRespawn;
    public Text lbDailyFree;
    public SingleUIResponse btnRespawn;
    public SingleUIResponse btnGiveup;
    public SingleUIResponse btnRespawnAd;
    public Text lbDist;
    public Text lbTalk;
    public GameObject respawnInfo;
    public Text lbFoolFreeInfo;
    public Image imgFinger;
    /// <summary>
    /// Handle of the three-second auto-respawn started by the free layout; a manual Respawn press
    /// stops it, so the timer does not press again afterwards.
    /// </summary>
    private Coroutine _autoClickCoroutine;

    void Awake() {
        btnRespawn.AddEvent(OnBtnRespawnClick);
        btnGiveup.AddEvent(OnBtnGiveupClick);
        btnRespawnAd.AddEvent(OnBtnRespwanAdClick);
    }

    private void OnBtnRespawnClick() {
        // In debug mode the real respawn is skipped: each press adds 20 to endlessTime, sets the
        // price to 30 and resets the endless result through RaceScene, returning before any
        // message is sent.
        if (RaceScene.getInstance().isDebug) {
            SingletonBase<RaceManager>.getInstance().raceInfo.endlessTime += 20;
            SingletonBase<RaceManager>.getInstance().raceInfo.respawnDiamond = 30;
            RaceScene.getInstance().ResetResultEndless();
            return;
        }

        if (_autoClickCoroutine != null) {
            this.StopCoroutine(_autoClickCoroutine);
        }

        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        RacePlayerInfo racePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        // Same distance test as StartShowResult, so the auto-click from the free layout lands
        // here; e.g. distance 80 with freeRespawnDist 100 respawns without a diamond check.
        if (racePlayerInfo.distance.GetValue() <= raceInfo.freeRespawnDist) {
            Message_Level.SendLevelRespawnMessage(string.Empty, racePlayerInfo.distance.GetValue());
            return;
        }

        // A paid respawn is sent only when the diamond balance covers raceInfo.respawnDiamond;
        // otherwise the press does nothing here.
        bool haveResource = ResourceManager.HaveEnoughRes(ResType.Diamond, raceInfo.respawnDiamond);
        if (haveResource) {
            Message_Level.SendLevelRespawnMessage(string.Empty, racePlayerInfo.distance.GetValue());
        }
    }

    /// <summary>
    /// The respawn message is sent only in endless races, but respawnAd is counted and the tip
    /// shown for any race type; a non-zero respawnAd stops StartShowResult from offering the ad
    /// button again.
    /// </summary>
    private void OnBtnRespwanAdClick() {
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        if (raceInfo.raceType == RaceType.Endless) {
            Message_Level.SendLevelRespawnMessage("MC44NTE5MDQwMCAxNDgxNzk-dW5kZWZp", SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.distance.GetValue());
        }
        raceInfo.respawnAd++;
        SingletonBase<GameManager>.getInstance().ShowUITip("本局结束时播放广告");
    }

    private void OnBtnGiveupClick() {
        // The lose sound plays only if the player has not respawned in this race; the result
        // message is sent either way.
        if (SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.respawnCount == 0) {
            SingletonBase<AudioManager>.GetInstance().Play2DEffect(SoundConstant.EFFECT_LOSE);
        }

        Message_Level.SendLevelResultMessage(SingletonBase<RaceManager>.getInstance().raceInfo, SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
    }

    /// <summary>
    /// A respawnDiamond of 0 or -2 hides the diamond icon, count and respawn label and shows the
    /// free text, and -2 also shows the daily-free line; any other value, e.g. 30, shows "30"
    /// beside the diamond icon.
    /// </summary>
    public void UpdatePrice() {
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        if (raceInfo.respawnDiamond == 0 || raceInfo.respawnDiamond == -2) {
            lbFreeRespawn.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("ad_tip_2");
            lbFreeRespawn.gameObject.SetActive(true);
            lbDiamond.gameObject.SetActive(false);
            lbRespawn.gameObject.SetActive(false);
            imgDiamond.gameObject.SetActive(false);
            if(raceInfo.respawnDiamond == -2) {
                lbDailyFree.gameObject.SetActive(true);
                lbDailyFree.text = ExtensionFunction.GetLanguage("free_reborn_tip");
            } else {
                lbDailyFree.gameObject.SetActive(false);
            }
        } else {
            lbDiamond.text = raceInfo.respawnDiamond.ToString();
            lbFreeRespawn.gameObject.SetActive(false);
            lbDiamond.gameObject.SetActive(true);
            lbRespawn.gameObject.SetActive(true);
            imgDiamond.gameObject.SetActive(true);
            lbDailyFree.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Both branches set the visibility of each widget they toggle, so the prompt can be shown
    /// again with fresh state.
    /// </summary>
    public void StartShowResult() {
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        RacePlayerInfo racePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        if (racePlayerInfo.distance.GetValue() <= raceInfo.freeRespawnDist) {
            string tip = string.Format(ExtensionFunction.GetLanguage("free_reborn_1"), raceInfo.freeRespawnDist);
            // The tip takes freeRespawnDist as its format argument, then each '^' becomes a line
            // break.
            tip = tip.Replace('^', '\n');
            lbTalk.text = tip;

            lbFoolFreeInfo.text = ExtensionFunction.GetLanguage("free_reborn_2");
            respawnInfo.SetActive(false);
            lbFoolFreeInfo.gameObject.SetActive(true);
            imgFinger.gameObject.SetActive(true);
            btnGiveup.gameObject.SetActive(false);
            // Nudges the finger 20 units right and back, half a second each way, looping until the
            // tween is killed.
            imgFinger.rectTransform.DOAnchorPosX(imgFinger.rectTransform.anchoredPosition.x + 20, 0.5f).SetLoops(-1, LoopType.Yoyo);

            lbFreeRespawn.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("ad_tip_2");
            lbFreeRespawn.gameObject.SetActive(true);
            lbDiamond.gameObject.SetActive(false);
            lbRespawn.gameObject.SetActive(false);
            imgDiamond.gameObject.SetActive(false);
            lbDailyFree.gameObject.SetActive(false);

            // Only the diamond Respawn button is shown; its click takes the free path, and the
            // coroutine below presses it after three seconds.
            btnRespawnAd.gameObject.SetActive(false);
            btnRespawn.gameObject.SetActive(true);

            _autoClickCoroutine = StartCoroutine(ClickRespawnCoroutine());
        } else {            
            string tip = ExtensionFunction.GetLanguage("reborn_hurry_tip").Replace('^', '\n');
            lbTalk.text = tip;

            respawnInfo.SetActive(true);
            lbFoolFreeInfo.gameObject.SetActive(false);
            imgFinger.gameObject.SetActive(false);
            btnGiveup.gameObject.SetActive(true);
            // Same price rules as UpdatePrice: 0 or -2 means free, -2 adds the daily-free line,
            // anything else shows the diamond count.
            if(raceInfo.respawnDiamond == 0 || raceInfo.respawnDiamond == -2) {
                lbFreeRespawn.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("ad_tip_2");
                lbFreeRespawn.gameObject.SetActive(true);
                lbDiamond.gameObject.SetActive(false);
                lbRespawn.gameObject.SetActive(false);
                imgDiamond.gameObject.SetActive(false);
                if(raceInfo.respawnDiamond == -2) {
                    lbDailyFree.gameObject.SetActive(true);
                    lbDailyFree.text = ExtensionFunction.GetLanguage("free_reborn_tip");
                } else {
                    lbDailyFree.gameObject.SetActive(false);
                }
            } else {
                lbDiamond.text = raceInfo.respawnDiamond.ToString();
                lbFreeRespawn.gameObject.SetActive(false);
                lbDiamond.gameObject.SetActive(true);
                lbRespawn.gameObject.SetActive(true);
                imgDiamond.gameObject.SetActive(true);
                lbDailyFree.gameObject.SetActive(false);
            }
            // Rounded up and kept at least 1: next checkpoint 500 with distance4Endless 487.3
            // gives ceil(12.7) = 13; a player at or past the checkpoint sees 1.
            int distanceToNextGoal = (int)Mathf.Ceil(raceInfo.nextCheckPointDist - racePlayerInfo.distance4Endless);
            if (distanceToNextGoal < 1) {
                distanceToNextGoal = 1;
            }
            lbDist.text = distanceToNextGoal.ToString();

            int packageId = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.packageId;
            // A recommended package is pushed only when the player has a non-zero packageId and
            // GameManager.openRecommendBuyPop is set.
            if (packageId != 0 && GameManager.openRecommendBuyPop) {
                DataPackage package = SingletonBase<ConfigDataModel>.getInstance().GetPackage(packageId);
                LuaCavManager.PushCavNode(UIRootType.RecommendPackage, package);
            }

            // The ad button replaces the diamond button only when ad respawn is allowed,
            // isAdReady(2) returns true and respawnAd is still 0 for this race.
            if (raceInfo.haveAdRespawn && BpBridge.getInstance().isAdReady(2) && raceInfo.respawnAd == 0) {
                btnRespawnAd.gameObject.SetActive(true);
                btnRespawn.gameObject.SetActive(false);
            } else {
                btnRespawnAd.gameObject.SetActive(false);
                btnRespawn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Waits three seconds of scaled time, then presses Respawn as the player would.
    /// </summary>
    private IEnumerator ClickRespawnCoroutine() {
        yield return new WaitForSeconds(3f);
        this.OnBtnRespawnClick();
    }
}
