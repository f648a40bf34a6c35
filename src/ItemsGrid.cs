/// <summary>
/// 新表格生成
/// </summary>

using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using System;
using FastCollection;

public class ItemsGrid : MonoBehaviour
{
    public GameObject ItemPrefab;
    public Transform ItmeParent;

    [SerializeField]public bool NeedRestScale = true; //某些情况需要显示为原始物体大小

    /// <summary>
    /// Holds one List of whatever element type GetItemsList was first called with; later calls with
    /// another type get null from the as-cast, so one grid should serve a single item type.
    /// </summary>
    protected object items;//存放创建出来的表项缓存

    protected Coroutine createCoroutine;//协程

    /// <summary>
    /// Builds uGUICommonIcon entries for the rewards; showDiamondEfx becomes the only extra
    /// argument passed to each entry's Init.
    /// </summary>
    public void CreateRwds(List<RewardLocalBase> infos, bool showDiamondEfx = false)
    {
        Create<uGUICommonIcon, RewardLocalBase>(infos,null,showDiamondEfx);
    }

    /// <summary>
    /// 创建;动态创建表单结点
    /// 用于实例化好预设的脚本，并绑定数据
    /// </summary>
	public void Create<TItem, TInfo>(List<TInfo> infos, UnityAction finishAct = null, params object[] obj)
			where TItem : Component, IItems<TInfo>
	{
        var list = GetItemsList<TItem>();
        // The earlier run stored in createCoroutine goes through StopCor first; the new run is
        // started on this grid, so it lives with this component rather than with the ItemsCreater
        // object.
        createCoroutine.StopCor(this);
        createCoroutine = StartCoroutine(ItemsCreater.getInstance().SyncDynamicScrList(list, infos, ItemPrefab, ItmeParent, NeedRestScale, finishAct, obj));
	}

    #region 单纯的创建物体
    public List<TItem> GetItemsList<TItem>()
    {
        if (items == null)
        {
            items = new List<TItem>();
        }
        return items as List<TItem>;
    }
    public List<GameObject> GetNoInfoItemsList()
    {
        return GetItemsList<GameObject>();
    }
    public void NoInfoCreate( int num ){
        NoInfoCreate (num,false);
    }
    //创建一定数量的表项
    public void NoInfoCreate( int num, bool needInit = false ){
        List<GameObject> list = GetItemsList<GameObject> ();
        for (int i = 0; i < num; i++) {
            if (i < list.Count) {
                list [i].Visible (true);
            } else {
                var go = Instantiate (ItemPrefab) as GameObject;
                if (go) {
                    go.transform.SetParent( ItmeParent == null ? ItemPrefab.transform.parent : ItmeParent );
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    go.transform.localEulerAngles = Vector3.zero;
                    go.Visible (true);

                    list.Add (go);
                }
            }

            if (needInit) {
                UIItemsBase info = list[i].GetComponent<UIItemsBase>();
                if (info) {
                    info.Init(i);
                }
            }
                
        }

        // Entries past num stay in the list hidden, so lowering num and raising it again reuses
        // them.
        for (int i = num; i < list.Count; i++) {
            list[i].Visible (false);
        }
    }
    /// <summary>
    /// Works on a list the caller owns and parents clones under temp's parent, not ItmeParent; a
    /// clone without TItem is still added as null. Example: 2 entries and realLth 4 show both and
    /// add 2 clones; realLth 1 hides the second.
    /// </summary>
    public void SyncDynamicItemList<TItem>(List<TItem> origin, GameObject temp, int realLth ) 
        where TItem:Component{
        for (int i = 0; i < realLth; i++)
        {
            if (i < origin.Count)
            {
                origin[i].Visible(true);
            }
            else
            {
                var go = Instantiate(temp) as GameObject;
                if (go)
                {
                    go.transform.SetParent(temp.transform.parent);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    go.transform.localEulerAngles = Vector3.zero;
                    go.Visible(true);

                    TItem item = go.GetComponent<TItem>();
                    origin.Add(item);
                }
            }
        }
        for (int i = realLth; i < origin.Count; i++)
        {
            origin[i].Visible(false);
        }
    }
    #endregion


}
