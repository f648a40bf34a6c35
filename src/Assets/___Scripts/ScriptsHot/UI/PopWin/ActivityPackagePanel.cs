/*
 * Drives the package/VIP purchase popup. RefreshPanel fills the background, descriptions, reward
 * grid, price and buy action, and it follows one of two layouts: VIP card packages, which use a
 * titled reward grid, an original price and a direct RMB pay call, and other packages, which use a
 * reward grid with an optional trailing "plus" icon and buy through SystemActivityManager.
 * RefreshPackagePanel adds the 3D avatar display (ShowAvAction), then DecorateModel attaches a
 * gift box, an effect or a VIP card to that avatar according to the package type. tempCurAv
 * carries the avatar from ShowAvAction to DecorateModel.
 */
using NGUI2DTo3DEngineScript;
using UnityEngine;
using UnityEngine.UI;

public class ActivityPackagePanel : ActivityPanelBase
{
    /// <summary>
    /// Selects popup behaviour: it shows the title, uses the PopUI 3D camera and makes the avatar
    /// larger.
    /// </summary>
    public bool IsPopWin = false;
    public Text popTitle;
    public Text des;
    public Text desBoost;
    public Text vipDes;
    public GameObject vipDiamondIcon;

    public Image bgImg;
    public ItemsGrid rwdItemsWithTitle;
    public Text rwdItemsTitleText;
    public ItemsGrid rwdItemsWithPlus;
    public GameObject plus;
    public uGUICommonIcon plusRwd;
    public GameObject priceGo;
    public Text originPrice;
    public Text price;
    public Transform avPos;
    public Transform ridePos;
    public SingleUIResponse buyBtn;
    public Text buyBtnText;
    public GameObject alreadyBtn;
    public Camera raceCmr3d;

    /// <summary>
    /// The avatar last fetched by ShowAvAction. It is kept across refreshes and only replaced when
    /// a package has an avatar action.
    /// </summary>
    PlayerControllerSimple tempCurAv;
    /// <summary>
    /// Shows no avatar and always offers the buy button, whatever the purchase state.
    /// </summary>
    public void RefreshPanelForVip(ActivityVipInfo info) {
        DataPackage data = info.GetPackage();
        RefreshPanel(data);

        ExtensionFunction.Visible(buyBtn, true);
        ExtensionFunction.Visible(alreadyBtn, false);
    }

    /// <summary>
    /// RefreshPanel has already hidden alreadyBtn, so the buy/already pair is set here from isBuy
    /// after the base layout is done.
    /// </summary>
    public void RefreshPackagePanel(DataPackage data, bool isBuy)
    {
        RefreshPanel(data);
        ShowAvAction(data);

        ExtensionFunction.Visible(buyBtn, !isBuy);
        CheckBuyBtnState();
        ExtensionFunction.Visible(alreadyBtn, isBuy);
    }

    /// <summary>
    /// When packageBuyBtnState is set, the button uses the "welfare_btn_buy" text and the price
    /// block is hidden; otherwise it uses "btn_buy" and the price is shown.
    /// </summary>
    private void CheckBuyBtnState()
    {
        if (GameManager.packageBuyBtnState)
        {
            if (buyBtnText)
                buyBtnText.text = ExtensionFunction.GetLanguage("welfare_btn_buy");
            ExtensionFunction.Visible(priceGo, false);
        }
        else
        {
            if (buyBtnText)
                buyBtnText.text = ExtensionFunction.GetLanguage("btn_buy");
            ExtensionFunction.Visible(priceGo, true);
        }
    }

    public void RefreshPanel(DataPackage data)
    {
        // Hides any popup rabbit avatar from an earlier view before this package is laid out.
        UI3dModelManager.GetInstance().InactivePopUpRbtAv();
        CheckBuyBtnState();
        ExtensionFunction.Visible(alreadyBtn, false);
        if (IsPopWin)
        {
            popTitle.text = ExtensionFunction.GetLanguage(data.title);
        }
        ShowBgImg(data.bg_image_url);
        ExtensionFunction.Visible(vipDiamondIcon, false);
        // Open may run Rest through TryRest before the type-specific layout below.
        Open();
        // Week, month and super VIP packages share one layout; every other package type takes the
        // else branch.
        if (data.packageUIType == PackageUIType.WeekVip || data.packageUIType == PackageUIType.MonthVip || data.packageUIType == PackageUIType.SuperVip)
        {
            ExtensionFunction.Visible(vipDes, true);
            ExtensionFunction.Visible(des, false);
            ExtensionFunction.Visible(vipDiamondIcon, true);
            vipDes.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(data.describe));
            ExtensionFunction.Visible(rwdItemsWithPlus, false);
            ExtensionFunction.Visible(rwdItemsWithTitle, true);
            rwdItemsWithTitle.CreateRwds(BpUtil.GetRewardItem(data.uiReward).ToLocalBaseList(), true);
            ExtensionFunction.Visible(originPrice, true);

            // Both the original price and the title are skipped entirely when rwdItemsTitleText is
            // not assigned.
            if (rwdItemsTitleText)
            {
                if (data.packageUIType == PackageUIType.WeekVip)
                {
                    originPrice.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("VIP1_original_price"));
                    rwdItemsTitleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("welfare_vip_1"));
                }
                else if (data.packageUIType == PackageUIType.MonthVip)
                {
                    originPrice.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("VIP2_original_price"));
                    rwdItemsTitleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("welfare_vip_1"));
                }
                else
                {
                    originPrice.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("VIP3_original_price"));
                    rwdItemsTitleText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("welfare_vip_3"));
                }
            }
            buyBtn.ResetEvent(delegate ()
            {
                // Passes the price and the price times ten, truncated to int; a price of 6.99
                // gives 69.
                Message_Pay.SendRMBPayMsg(null, data.payProductCode, data.price, (int)(data.price * 10), 0, 0, string.Empty);
            });
        }
        else
        {
            ExtensionFunction.Visible(rwdItemsWithPlus, true);
            ExtensionFunction.Visible(rwdItemsWithTitle, false);
            ExtensionFunction.Visible(originPrice, false);
            // A display icon string or a Reborn package turns on the extra "plus" reward next to
            // the grid.
            bool showDisplayIcon = !string.IsNullOrEmpty(data.uiDisplayIcon);

            bool isReborn = data.packageUIType == PackageUIType.Reborn;

            // Reborn uses the fixed "reborn_icon" texture with "x1" and no click collider.
            // Otherwise the icon is parsed from uiDisplayIcon and is clickable.
            if (showDisplayIcon || isReborn) {
                if (isReborn) {
                    uGUIPlayTool.LoadTextruePrefab("reborn_icon", plusRwd._icon);
                    plusRwd._rewardTxt.text = "x1";
                    ExtensionFunction.Visible(plusRwd.clickCollider, false);
                }
                else {
                    RewardItem di = new RewardItem(data.uiDisplayIcon);
                    plusRwd.ShowIcon(ResourceManager.PackRewardBasePara(di));
                    ExtensionFunction.Visible(plusRwd.clickCollider, true);
                }
            }
            else {
                // In the shown case plus is only made visible in the grid's create callback below.
                ExtensionFunction.Visible(plus, false);
            }
            // After the grid is built, plus is moved to the last sibling so it sits after every
            // reward icon.
            rwdItemsWithPlus.Create<uGUICommonIcon, RewardLocalBase>(BpUtil.GetRewardItem(data.uiReward).ToLocalBaseList(), delegate()
            {
                if (showDisplayIcon || isReborn)
                {
                    ExtensionFunction.Visible(plus, true);
                    plus.transform.SetAsLastSibling();
                }

            }, true);


            ExtensionFunction.Visible(vipDes, false);
            ExtensionFunction.Visible(des, true);
            des.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(data.describe));
            // An optional second line comes from the describe key plus "_boost", so "pkg_a" looks
            // up "pkg_a_boost". desBoost is hidden when that key does not exist.
            string boost = data.describe + "_boost";
            if (SingletonBase<ConfigDataModel>.getInstance().CheckExsistLanguageById(boost))
            {
                ExtensionFunction.Visible(desBoost, true);
                desBoost.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(boost));
            }
            else
            {
                ExtensionFunction.Visible(desBoost, false);
            }
            buyBtn.ResetEvent(delegate ()
            {
                OnBuy(data);
            });
        }

            // Runs for both layouts and formats data.price into the "discount_price" text.
            price.text = string.Format(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("discount_price")), data.price);
    }

    /// <summary>
    /// An empty or null URL hides the background. Otherwise the image is downloaded into the
    /// activity picture folder and stays transparent until it arrives.
    /// </summary>
    public void ShowBgImg(string url) {
        if (string.IsNullOrEmpty(url))
        {
            ExtensionFunction.Visible(bgImg, false);
        }
        else {
            ExtensionFunction.Visible(bgImg, true);
            ExtensionFunction.SetFade(bgImg, 0);
            SingletonBase<WWWImageManager>.getInstance().DownloadImg(bgImg, url, GlobalConstant.ACTIVITY_PIC_FOLDER + ExtensionFunction.GetFileName(url), delegate () {
                ExtensionFunction.SetFade(bgImg, 1);
            });
        }
    }

    /// <summary>
    /// Places and animates the package's avatar. The 3D camera is chosen by game state: the race
    /// camera during a fight, the PopUI camera for popups, and the HomeUI camera otherwise.
    /// </summary>
    public void ShowAvAction(DataPackage data) {
        PackageAvActStruct avSm = data.avAction;
        bool isRecommendPop = LuaCavManager.CurrType == UIRootType.RecommendPackage;
        if (avSm.has) {
            // An avId of -1 means the player's current race avatar.
            PlayerControllerSimple av = UI3dModelManager.GetInstance().GetPopUpAvatarOnly(avSm.avId == -1 ? GameManager._Player.GetOnRaceAv() : avSm.avId);
            tempCurAv = av;
            Camera usingCmr = null;
            if (GameManager.CurrState == GameStateType.GameFight)//赛场展示
            {
                usingCmr = raceCmr3d;
                ExtensionFunction.Visible(usingCmr, true);
            }
            else if (IsPopWin)
                usingCmr = GameManager.HomelandWin.OpenUI3DCamera(UICamera3DType.PopUI);
            else//首页展示
                usingCmr = GameManager.HomelandWin.OpenUI3DCamera(UICamera3DType.HomeUI);
            
            // If no avatar came back, the camera is still opened but nothing is placed or
            // decorated.
            if (av) {
                ExtensionFunction.Visible(av, false);
                ExtensionFunction.Visible(av, true);
                av.ShowGuideEmotion(avSm.emotionId);

                // Default pose: anchor avPos, facing 180 degrees about Y, scale 1.5. Avatar 1302
                // uses 167 degrees instead.
                Transform usingAvPoint = avPos;
                Vector3 avRotate = Vector3.up * 180;
                if (avSm.avId == 1302) {
                    avRotate = new Vector3(0, 167, 0);
                }
                // Scale precedence: 1.5 by default, 1.7 in a popup, and 2.3 on the
                // recommend-package screen, which is applied last and wins.
                Vector3 avScale = new Vector3(1.5f, 1.5f, 1.5f);
                if (IsPopWin)
                {
                    avScale = new Vector3(1.7f, 1.7f, 1.7f);
                }

                if(isRecommendPop) {
                    avScale = new Vector3(2.3f, 2.3f, 2.3f);
                }

                // With a core action the pose is replaced: rotation (330,230,350), anchor ridePos
                // for ride cores, and scale 2.1 on the recommend screen or 1.5 elsewhere,
                // overriding the popup's 1.7.
                if (avSm.hasCore()) {
                    if (NitroCoreInfoController.Instance.IsRide(avSm.coreId)) {
                        usingAvPoint = ridePos;
                    }
                    avRotate = new Vector3(330, 230, 350);
                    if (isRecommendPop) {
                        avScale = new Vector3(2.1f, 2.1f, 2.1f);
                    }
                    else {
                        avScale = new Vector3(1.5f, 1.5f, 1.5f);
                    }
                    av.StartNitroAct(avSm.coreId);
                }
                else if (avSm.actionName != "0") {
                    av.ani.Play(avSm.actionName);
                }

                // Projects the chosen 2D anchor into the chosen 3D camera so the model lines up
                // with the UI.
                av.transform.position = BpUtil.Point2dTo3d(usingAvPoint, GameManager.HomelandWin.cmr2D, usingCmr);
                av.transform.localScale = avScale;
                av.transform.eulerAngles = avRotate;
                DecorateModel(data);
            }
        }
        else {
            // No avatar for this package, so the popup 3D camera is closed.
            GameManager.HomelandWin.CloseUI3DCamera(UICamera3DType.PopUI);
        }
    }

    /// <summary>
    /// Does nothing without an avatar from ShowAvAction. Normal and RewardAndAv packages get no
    /// decoration.
    /// </summary>
    private void DecorateModel(DataPackage data) {
        if (tempCurAv == null)
            return;
        switch (data.packageUIType) {
            case PackageUIType.Normal:
                break;
            // Hangs a gift box on a spine bone with a fixed local offset, rotation and 0.4 scale,
            // then puts the box and all its children on the "Player" layer.
            case PackageUIType.FirstPay:
                GameObject box = tempCurAv.ShowGiftBox("RewardBox3", "Bip001/Bip001 Pelvis/Bip001 Spine/Bone018");
                box.transform.localPosition = new Vector3(-0.164f, 0.048f, 0);
                box.transform.localEulerAngles = new Vector3(0, 0, 284.37f);
                box.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                BpUtil.SetLayerRecursively(box, LayerMask.NameToLayer("Player"));
                break;
            // The recommend-package screen uses its own variant of the rebirth effect.
            case PackageUIType.Reborn:
                if (LuaCavManager.CurrType == UIRootType.RecommendPackage) {
                    tempCurAv.ShowGiftRebronEfx("Effect_fuli_fuhuoRecomendBuy");
                }
                else {
                    tempCurAv.ShowGiftRebronEfx("Effect_fuli_fuhuo");
                }


                break;
            case PackageUIType.RewardAndAv:
                break;
            // Each VIP tier attaches its card effect to a different bone: week on the head, month
            // on the left hand, super on the right hand.
            case PackageUIType.WeekVip:
                tempCurAv.ShowVipCard("Effect_zhouka", "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head");
                break;
            case PackageUIType.MonthVip:
                tempCurAv.ShowVipCard("Effect_yueka", "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand");
                break; ;
            case PackageUIType.SuperVip:
                tempCurAv.ShowVipCard("Effect_nianka", "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
                break;
        }

    }

    /// <summary>
    /// Non-VIP packages are bought through SystemActivityManager rather than the direct pay call
    /// used by VIP packages.
    /// </summary>
    private void OnBuy(DataPackage dt)
    {
        SingletonBase<SystemActivityManager>.getInstance().BuyPakcage(dt);
    }

    public override void Rest()
    {
        base.Rest();
    }
}
