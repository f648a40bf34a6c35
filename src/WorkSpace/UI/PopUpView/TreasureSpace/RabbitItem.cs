/*
 * Draws one rabbit choice in a selection row and switches it between a large selected look and a
 * small unselected one. Init stores the RabbitInfo, caches the LayoutElement, loads the star and
 * rabbit images, and marks the rabbit last used for the current treasure. It also blacks out
 * unowned rabbits and always leaves the item unselected. A click on an unselected item calls
 * UnselectAllRabbits on the current TreasureView and then selects this item; a click on the
 * already selected item does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 兔子选择按钮
/// </summary>
public class RabbitItem : MonoBehaviour, IItems<RabbitInfo>
{
    /// <summary>
    /// 背景设置面板
    /// </summary>
    public Transform layout;
    /// <summary>
    /// #4b95ff 拥有已激活
    /// </summary>
    public Image imgBgOwn;
    /// <summary>
    /// #928E97 未拥有
    /// </summary>
    public Image imgBgLock;
    /// <summary>
    /// #ffffff 拥有选择状态
    /// </summary>
    public Image imgBgSelected;

    public Image imgStar;
    /// <summary>
    /// 兔子选择后显示
    /// </summary>
    public Image imgMark;
    /// <summary>
    /// 兔子图片
    /// </summary>
    public Image imgRabbit;

    public SingleUIResponse btnRabbit;

    /// <summary>
    /// 上场标签
    /// </summary>
    public Transform onRaceTrans;

    private LayoutElement _layoutElement;
    private RabbitInfo _rabbitInfo;
    private bool _isSelected;

    void Awake()
    {
        btnRabbit.AddEvent(OnBtnRabbitClick);
    }

    public void Init(RabbitInfo info, int index, object[] objs)
    {
        _rabbitInfo = info;

        // The LayoutElement is cached on the first Init. SelectRabbit reads it, so SelectRabbit
        // must not be called before Init.
        if (_layoutElement == null)
            _layoutElement = GetComponent<LayoutElement>();

        // The star image path is taken from RabbitStarPaths, using the rabbit's Quality as the
        // index.
        uGUIPlayTool.LoadTextruePrefab(GlobalConstant.RabbitStarPaths[info.Quality], imgStar);
        uGUIPlayTool.LoadTextruePrefab(info.BaseProp.rabbitBgIcon, imgRabbit);

        //最后选择标签
        TreasureSpaceInfo curInfo = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo();
        if (curInfo.lastRabbitId == info.Id)
        {
            imgMark.gameObject.SetActive(true);
        }
        else
        {
            imgMark.gameObject.SetActive(false);
        }

        if(info.IsOwn)
        {
            imgRabbit.color = new Color(1, 1, 1, 1);
        }
        else
        {
            // Unowned rabbits are tinted fully black, leaving only a silhouette; owned rabbits
            // keep their full colors.
            imgRabbit.color = new Color(0, 0, 0, 1);
        }

        onRaceTrans.gameObject.SetActive(false);
        SelectRabbit(false);
    }

    /// <summary>
    /// 改变选择状态
    /// </summary>
    /// <param name="isSelected"></param>
    public void SelectRabbit(bool isSelected)
    {
        _isSelected = isSelected;

        if (isSelected)
        {
            imgBgOwn.gameObject.SetActive(false);
            imgBgLock.gameObject.SetActive(false);
            imgBgSelected.gameObject.SetActive(true);
            // A selected item takes 140 by 140 of layout space at full scale. An unselected item
            // takes 86 by 86 with the inner layout scaled to 0.7, so neighboring items shift when
            // the selection changes.
            _layoutElement.preferredWidth = 140;
            _layoutElement.preferredHeight = 140;
            layout.localScale = Vector3.one;

            // The on-race tag appears only for an owned rabbit that is selected; the selected
            // background shows whether or not the rabbit is owned.
            if (_rabbitInfo.IsOwn)
                onRaceTrans.gameObject.SetActive(true);
        }
        else
        {
            _layoutElement.preferredWidth = 86;
            _layoutElement.preferredHeight = 86;
            layout.localScale = new Vector3(0.7f,0.7f,1);

            if (_rabbitInfo.IsOwn)
            {
                imgBgOwn.gameObject.SetActive(true);
                imgBgLock.gameObject.SetActive(false);
                imgBgSelected.gameObject.SetActive(false);
            }
            else
            {
                imgBgOwn.gameObject.SetActive(false);
                imgBgLock.gameObject.SetActive(true);
                imgBgSelected.gameObject.SetActive(false);
            }

            onRaceTrans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 选择兔子
    /// </summary>
    private void OnBtnRabbitClick()
    {
        if (_isSelected)
            return;

        TreasureView view = (TreasureView)LuaCavManager.Current.csharpScript;
        view.UnselectAllRabbits();
        SelectRabbit(true);
    }
}
