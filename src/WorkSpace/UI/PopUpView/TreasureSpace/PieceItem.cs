/*
 * Displays one treasure piece card. Init stores the TreasureSpaceInfo and the card's list index,
 * fills in the rabbit name and icon, and turns on the one tag that matches the treasure type. It
 * then draws the card either locked or unlocked. ShowLock and ShowUnlock both read the stored
 * _curInfo, so Init must run before either of them. A piece that is unlocked but has not yet
 * played its effect is first drawn locked; it then plays the unlock animation, reports the opened
 * system to the server, and switches to the unlocked look after a delay. Clicking an unlocked card
 * records its index in TreasureSpaceManager and opens the treasure ready screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 碎片界面
/// </summary>
public class PieceItem : MonoBehaviour, IItems<TreasureSpaceInfo>
{
    /// <summary>
    /// 背景图片
    /// </summary>
    public Image imgBg;
    /// <summary>
    /// 碎片兔子名称
    /// </summary>
    public Text lbRabbitName;
    /// <summary>
    /// 碎片图标
    /// </summary>
    public Image pieceIcon;
    /// <summary>
    /// 金币装饰图片
    /// </summary>
    public Image imgGoldTag;
    /// <summary>
    /// 金币文字
    /// </summary>
    public Text lbGoldNameTag;
    /// <summary>
    /// 能量装饰图片
    /// </summary>
    public Image imgEnergyTag;
    /// <summary>
    /// 能量文字
    /// </summary>
    public Text lbEnergyNameTag;
    /// <summary>
    /// 双发射器装饰图片
    /// </summary>
    public Image imgBoxTag;
    /// <summary>
    /// 双发射器文字
    /// </summary>
    public Text lbBoxNameTag;
    /// <summary>
    /// 碎片 - 上锁状态
    /// </summary>
    public GameObject pieceLock;
    /// <summary>
    /// 解锁信息
    /// </summary>
    public Text lbUnlockInfo;
    /// <summary>
    /// 上锁材质动画
    /// </summary>
    public Animator lockAnimator;
    /// <summary>
    /// 双倍奖励装饰
    /// </summary>
    public GameObject doubleReward;
    /// <summary>
    /// 碎片选择按钮
    /// </summary>
    public SingleUIResponse btnPiece;
    /// <summary>
    /// Both fields are set by Init and read by ShowLock, ShowUnlock and the click handler; the
    /// index is the value the click passes to SetCurPiece.
    /// </summary>
    private TreasureSpaceInfo _curInfo;
    private int _index;

    void Start()
    {
        // The handler is registered once here, while Init can run many times, so each click uses
        // whatever _curInfo and _index the latest Init stored.
        btnPiece.AddEvent(OnBtnPieceClick);
    }

    public void Init(TreasureSpaceInfo info, int index, object[] objs)
    {
        _curInfo = info;
        _index = index;
        DataRabbitBase baseInfo = SingletonBase<ConfigDataModel>.getInstance().GetRabbitBase(info.pieceRabbitId);

        lbRabbitName.text = ExtensionFunction.GetLanguage(baseInfo.rabbitName);

        uGUIPlayTool.LoadTextruePrefab("piece_big_" + info.pieceRabbitId, pieceIcon);

        // Exactly one of the three tags is turned on for Gold, Energy or Box; for any other type
        // no tag is touched and the earlier tag state stays.
        if (info.tsType == TreasureSpaceType.Gold)
        {
            imgGoldTag.gameObject.SetActive(true);
            imgEnergyTag.gameObject.SetActive(false);
            imgBoxTag.gameObject.SetActive(false);
            lbGoldNameTag.text = ExtensionFunction.GetLanguage("gold_banner_title");
        }
        else if (info.tsType == TreasureSpaceType.Energy)
        {
            imgGoldTag.gameObject.SetActive(false);
            imgEnergyTag.gameObject.SetActive(true);
            imgBoxTag.gameObject.SetActive(false);
            lbEnergyNameTag.text = ExtensionFunction.GetLanguage("energy_banner_title");
        }
        else if (info.tsType == TreasureSpaceType.Box)
        {
            imgGoldTag.gameObject.SetActive(false);
            imgEnergyTag.gameObject.SetActive(false);
            imgBoxTag.gameObject.SetActive(true);
            lbBoxNameTag.text = ExtensionFunction.GetLanguage("speed_banner_title");
        }

        if (info.isUnlock)
        {
            // isEffectPlayed is set to true right after the coroutine starts, so the
            // lock-to-unlock sequence and the server push run once per info object, and later
            // Inits go straight to ShowUnlock.
            if (!info.isEffectPlayed)
            {
                // The locked look is applied first so the unlock animation starts from the grayed
                // card; ShowUnlockCoroutine switches to the unlocked look 1.05 seconds later.
                ShowLock();
                lockAnimator.Play("ui_jiesuo");
                //发送解锁系统

                NewStatusManager.Instance.PushSystemOpenToSrv(_curInfo.sysId);
                StartCoroutine(ShowUnlockCoroutine());
                _curInfo.isEffectPlayed = true;
            }
            else
            {
                ShowUnlock();
            }
        }
        else
        {
            ShowLock();
        }
    }

    IEnumerator ShowUnlockCoroutine()
    {
        yield return new WaitForSeconds(1.05f);
        ShowUnlock();
    }

    public void ShowUnlock()
    {
        // Setting the materials to null removes the grayscale material that ShowLock applied, so
        // the images go back to the default UI material.
        imgBg.material = null;
        lbRabbitName.color = new Color(15f / 255, 120f / 255, 154f / 255);
        pieceIcon.material = null;

        if (_curInfo.tsType == TreasureSpaceType.Gold)
        {
            imgGoldTag.material = null;
            lbGoldNameTag.GetComponent<ShadowBP>().enabled = true;
        }
        else if (_curInfo.tsType == TreasureSpaceType.Energy)
        {
            imgEnergyTag.material = null;
            lbEnergyNameTag.GetComponent<ShadowBP>().enabled = true;
        }
        else if (_curInfo.tsType == TreasureSpaceType.Box)
        {
            imgBoxTag.material = null;
            lbBoxNameTag.GetComponent<ShadowBP>().enabled = true;
        }

        pieceLock.SetActive(false);

        // The double reward decoration appears only when doubleType equals 1; any other value
        // hides it.
        if (_curInfo.doubleType == 1)
        {
            doubleReward.SetActive(true);
        }
        else
        {
            doubleReward.SetActive(false);
        }

        // The button is active only in the unlocked state; ShowLock hides it, so a locked piece
        // cannot be picked.
        btnPiece.gameObject.SetActive(true);
    }

    public void ShowLock()
    {
        // The grayscale material is loaded on every call and shared by the background, the icon
        // and the type tag.
        Material lockMaterial = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iShader/UIGrayScale", true) as Material;
        imgBg.material = lockMaterial;
        lbRabbitName.color = Color.white;
        pieceIcon.material = lockMaterial;

        if (_curInfo.tsType == TreasureSpaceType.Gold)
        {
            imgGoldTag.material = lockMaterial;
            lbGoldNameTag.GetComponent<ShadowBP>().enabled = false;
        }
        else if (_curInfo.tsType == TreasureSpaceType.Energy)
        {
            imgEnergyTag.material = lockMaterial;
            lbEnergyNameTag.GetComponent<ShadowBP>().enabled = false;
        }
        else if (_curInfo.tsType == TreasureSpaceType.Box)
        {
            imgBoxTag.material = lockMaterial;
            lbBoxNameTag.GetComponent<ShadowBP>().enabled = false;
        }
        // The unlock hint is looked up by the piece rabbit id; for example, id 12 reads the text
        // for "unlock_char_12".
        lbUnlockInfo.text = ExtensionFunction.GetLanguage("unlock_char_" + _curInfo.pieceRabbitId);

        pieceLock.SetActive(true);
        doubleReward.SetActive(false);
        btnPiece.gameObject.SetActive(false);
    }

    private void OnBtnPieceClick()
    {
        // Stores this card's list index as the current piece before pushing the treasure ready
        // screen.
        SingletonBase<TreasureSpaceManager>.getInstance().SetCurPiece(_index);

        GameManager.PushCavNode(UIRootType.TreasureReady);
    }

}
