/*
 * Sets up one entry button that opens the BestWish page: in core mode it shows the black-tech
 * icon, otherwise the teammate-blessing icon, and it binds the click to the matching handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class RabbitBestWishItem : MonoBehaviour
{

    public Image IconImage;

    public SingleUIResponse BestWishBlackCoreBtn;

    public Text NameText;

    public GameObject EffectWish;

    public Image BlackYIconImage;

    public Image BlackBIconImage;

    public GameObject EffectBlack1;

    public GameObject EffectBlack2;

    /// <summary>
    /// Never changed, so OnBestWish passes true and OnBlackTec passes false as the BestWish page
    /// parameter.
    /// </summary>
    bool isRabbitWish = true;

    void Start()
    {
        if (LuaCavManager.type == RabbitOrCoreType.Core)
            SetBlackTec();
        else
            SetBestWish();
    }

    public void SetBestWish()
    {
        uGUIPlayTool.LoadTextruePrefab("UI_TeammateBlessing", IconImage, true);
        BestWishBlackCoreBtn.ResetEvent(OnBestWish, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }

    void OnBestWish()
    {
        LuaCavManager.PushCavNode(UIRootType.BestWish, isRabbitWish);
    }

    public void SetBlackTec()
    {
        uGUIPlayTool.LoadTextruePrefab("UI_BlackTec", IconImage, true);
        BestWishBlackCoreBtn.ResetEvent(OnBlackTec, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }

    void OnBlackTec()
    {
        LuaCavManager.PushCavNode(UIRootType.BestWish, !isRabbitWish);
    }
}
