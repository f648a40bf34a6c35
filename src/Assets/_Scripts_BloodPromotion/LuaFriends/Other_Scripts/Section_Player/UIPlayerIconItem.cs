/*
 * Drives one avatar widget: it loads the head image and VIP frame, can show a name and a blue-VIP
 * badge, and routes clicks on the SingleUIResponse or the Button to a callback. Most overloads
 * funnel into the four-argument SetContent, which decodes the flag|value icon string and replaces
 * earlier click handlers, so the last call decides what a click does. A child Toggle, found
 * lazily, lets the widget serve as a selectable choice. A looping tween nudges the guide arrow
 * sideways; Awake must run before ShowArrow so that the arrow's rest position has been recorded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 玩家头像
/// </summary>
public class UIPlayerIconItem : MonoBehaviour
{
    public Image icon;
    public Image frame;
    public SingleUIResponse iconResponse;

    /// <summary>
    /// 点击按钮
    /// </summary>
    public Button button;

    /// <summary>
    /// 玩家昵称
    /// </summary>
    public Text nameTxt;

    /// <summary>
    /// 引导
    /// </summary>
    public Image arrow;

    /// <summary>
    /// 蓝钻vip
    /// </summary>
    public BlueVipIcon blueVipIcon;

    Toggle _selectionTg;
    /// <summary>
    /// Looked up among the children on first access and then cached; if there is no child Toggle,
    /// the callers below fail on the null.
    /// </summary>
    Toggle selectionTg
    {
        get
        {
            if (_selectionTg == null)
            {
                _selectionTg = this.GetComponentInChildren<Toggle>();
            }
            return _selectionTg;
        }
    }

    void Awake()
    {
        if (frame)
        {
            // Stretches the frame to fill its parent with zero offsets, then scales it to 1.15 so
            // that it extends past the parent's rect.
            RectTransform tf = frame.rectTransform;
            tf.anchorMax = Vector2.one;
            tf.anchorMin = Vector2.zero;
            tf.offsetMax = Vector2.zero;
            tf.offsetMin = Vector2.zero;
            tf.anchoredPosition = Vector3.zero;
            tf.localScale = new Vector3(1.15f, 1.15f, 1.0f);
        }

        // The arrow starts hidden with any tween killed; the anchored position read here is the
        // rest point that ShowArrow restarts from.
        HideArrow();
        if (arrow)
        {
            _oldArrowPos = arrow.rectTransform.anchoredPosition;
        }
    }

    public void FirstInit()
    {
        // With a null callback, SetContent clears earlier click handlers first; the enter-player
        // handler is attached only after that, so this order matters.
        this.SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, 0, null);

        this.iconResponse.AddEvent(delegate()
        {
            GameHomeland.Ghl.OnPlayerEnter();
        }, EventTriggerType.PointerClick);

        this.SetNameTxt(GameManager._Player.PlayerName);
        if (GameManager.publisher == Publisher.QQClient && blueVipIcon)
        {
            blueVipIcon.SetContent(QQBP.getInstance().QQUserInfo.blueVipInfo);
        }
    }

    public void ToggleSelection(bool selection, Toggle.ToggleEvent toggleAction)
    {
        // The whole event object is swapped before isOn is set, so a change of isOn notifies the
        // new listeners rather than the old ones.
        selectionTg.onValueChanged = toggleAction;
        selectionTg.isOn = selection;
    }

    public bool ToggleActive
    {
        get
        {
            return selectionTg.isOn;
        }
        set
        {
            selectionTg.isOn = value;
        }
    }

    public void ShowMyIcon(string url, int vipLv = 0)
    {
        // No player id and no click handling; for a non-zero flag, SetContent substitutes the
        // local player's id.
        this.SetContent(url, null, vipLv, null);
    }

    public void UpdatePlayerIcon()
    {
        this.SetContent(GameManager._Player.PlayerIcon, GameManager._Player.PlayerId, GameManager._Player.GetVip.VipShipId, null);
    }

    public void SetContent(UserInfo info)
    {
        this.SetContent(info.iconUrl, info.uid, 0, null);
    }

    /// <summary>
    /// Used by every overload except the local-path one. An empty or null srvUrl leaves the icon
    /// and frame untouched but still rewires the clicks below.
    /// </summary>
    public void SetContent(string srvUrl, string playerId, int vipId = 0, System.Action<string> callback = null)
    {
        if (!string.IsNullOrEmpty(srvUrl))
        {
            // The flag|value split, e.g. '0|5', loads PlayerIconFolder + '5'. A string without '|'
            // makes arr[1] throw, and a non-numeric flag makes int.Parse throw.
            string[] arr = srvUrl.Split('|');
            int sdkFlag = int.Parse(arr[0]);
            if (sdkFlag == 0)
            {
                string path = GlobalConstant.PlayerIconFolder + arr[1];
                uGUIPlayTool.LoadTextruePrefab(path, this.icon, true);
            }
            else
            {
                // A remote picture needs an id, so a null or empty one falls back to the local
                // player's; this reassigned id is also what the click callback later receives.
                if (string.IsNullOrEmpty(playerId))
                {
                    playerId = GameManager._Player.PlayerId;
                }
                // A non-zero flag with an empty value, e.g. '1|', shows a fixed local icon instead
                // of downloading one.
                if (arr[1] == string.Empty)
                {
                    uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + "2", this.icon, true);
                }
                else
                {
                    WWWImageManager.getInstance().ShowHeadPic(this.icon, arr[1], playerId);
                }
            }

            // The frame is refreshed only when srvUrl is non-empty; the default vipId 0 loads
            // Main_icon_frame0.
            if (this.frame)
            {
                uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + "Main_icon_frame" + vipId, this.frame, true);
            }
        }

        if (callback != null)
        {
            // Copies the id into a local so that both closures capture the value settled on here.
            string cachePlayerId = playerId;
            if (iconResponse)
            {
                this.iconResponse.ResetEvent(delegate()
                {
                    callback(cachePlayerId);
                }, EventTriggerType.PointerClick);
            }
            if (button)
            {
                // Removing all listeners first keeps exactly one handler per call, even when
                // SetContent runs repeatedly on a reused widget.
                this.button.onClick.RemoveAllListeners();
                this.button.onClick.AddListener(
                    delegate()
                    {
                        callback(cachePlayerId);
                    }
                );
            }
        }
        else
        {
            // No callback means the clicks on both targets are cleared, so a reused widget drops
            // stale handlers.
            if (iconResponse)
            {
                iconResponse.ClearEvent();
            }
            if (button)
            {
                this.button.onClick.RemoveAllListeners();
            }
        }
    }

    public void SetRandomContent()
    {

    }

    public void UpdatePlayerName()
    {
        this.SetNameTxt(GameManager._Player.PlayerName);
    }

    public void SetNameTxt(string name)
    {
        if (nameTxt)
        {
            nameTxt.text = name;
        }
    }

    public void SetRandomNameTxt()
    {
        if (nameTxt)
        {
            // Random.Range with ints excludes its upper bound, so ids random_name_1 through
            // random_name_29 can be drawn.
            string wordId = string.Format("random_name_{0}", Random.Range(1, 30));
            nameTxt.text = ConfigDataModel.getInstance().GetBpWordById(wordId);
        }
    }

    /// <summary>
    /// Local-only variant: the path is appended to the icon folder with no flag parsing and no
    /// frame change. The callback receives the same localPath and is invoked directly on click, so
    /// it must not be null.
    /// </summary>
    public void SetContent(string localPath, System.Action<string> callback)
    {
        uGUIPlayTool.LoadTextruePrefab(GlobalConstant.PlayerIconFolder + localPath, this.icon, true);
        if (iconResponse)
        {
            iconResponse.ResetEvent(delegate() { callback(localPath); }, EventTriggerType.PointerClick);
        }
        if (button)
        {
            this.button.onClick.RemoveAllListeners();
            this.button.onClick.AddListener(
                delegate()
                {
                    callback(localPath);
                }
            );
        }
    }

    /// <summary>
    /// Replaces the handlers on both the SingleUIResponse and the Button with one parameterless
    /// action.
    /// </summary>
    public void AddIconEvent(UnityAction callback)
    {
        if (iconResponse)
        {
            iconResponse.ResetEvent(callback, EventTriggerType.PointerClick);
        }
        if (button)
        {
            this.button.onClick.RemoveAllListeners();
            this.button.onClick.AddListener(callback);
        }
    }

    Vector2 _oldArrowPos;
    public void ShowArrow()
    {
        if (arrow)
        {
            arrow.gameObject.SetActive(true);
            // Swings 5 units right of the rest position and back every 0.5 s, forever, through
            // Yoyo loops; e.g. rest x 20 moves between 20 and 25.
            float targetPos = _oldArrowPos.x + 5;
            // Killing any running tween and resetting the position first keeps repeated calls from
            // stacking tweens or drifting away from the rest point.
            ShortcutExtensions.DOKill(arrow.rectTransform, false);
            arrow.rectTransform.anchoredPosition = _oldArrowPos;
            arrow.rectTransform.DOAnchorPosX(targetPos, 0.5f, false).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void HideArrow()
    {
        if (arrow)
        {
            // The infinite loop is killed before hiding so that it stops running.
            ShortcutExtensions.DOKill(arrow.rectTransform, false);
            arrow.gameObject.SetActive(false);
        }
    }

    void SetBlueIcon()
    {

    }

    public void SetFrameColor(Color color)
    {
        this.frame.color = color;
    }

    public void SetHeadGray()
    {
        Material mat = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iShader/UIGrayScale", true) as Material;
        this.icon.material = mat;
    }
}
