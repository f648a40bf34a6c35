/*
 * Shows a preview popup anchored to this object while the pointer is over it, and closes the popup
 * when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using BpCsv;

public class BlueVipBgContent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //预览框展示
    public void OnPointerEnter(PointerEventData eventData)
    {
        GameManager.DynamicWin.ShowPopInfoTextModule(new MessageInfoPreviewModule(transform));
    }

    //隐藏预览
    public void OnPointerExit(PointerEventData eventData)
    {
        GameManager.DynamicWin.CloseInfoPopModule();
    }
}
