/*
 * Builds lists of UI entries from a prefab inside coroutines, reusing entries already in a list
 * and cloning only the missing ones, with a short wait after each clone. Both list Create
 * overloads store their run in _CoroutineDict under a key and first stop any run under that key,
 * so a new request for the same list replaces the old one. The generic run initialises IItems
 * components and hides surplus entries; the GameObject run hands each entry to a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using LuaInterface;
using DG.Tweening;
using System;

[System.Obsolete("Use ItemsGrid")]
public class ItemsCreater : SingletonBase<ItemsCreater> {

    private Dictionary<string, Coroutine> _CoroutineDict = new Dictionary<string, Coroutine>();

    public delegate void ItemCretaterDel( GameObject go, int infoIndex );
	
	public Coroutine Create<TItem, TInfo>(string name, List<TItem> items, List<TInfo> infos, GameObject prefab, Transform parent = null, UnityAction finishAct = null, bool restScale = true, params object[] obj)
			where TItem : Component, IItems<TInfo>
	{
        StopCoroutine( name );
        Coroutine co = StartCoroutine( SyncDynamicScrList (items, infos, prefab, parent, restScale, finishAct, obj) );
        AddToDict( name,co );
        return co;
	}

    public Coroutine Create( List<GameObject> origin, int realLth, GameObject temp, Transform parent, ItemCretaterDel onItemCreater, Action onComplete)
    {
        // List<T> keeps the default reference hash, so repeated calls with the same list instance
        // get the same key and cancel the run still filling it.
        string key = this.name + "_" + origin.GetHashCode();
        StopCoroutine( key );
        Coroutine co = StartCoroutine( SyncDynamicScrList (origin, realLth, temp, parent, onItemCreater, onComplete) );
        AddToDict( key,co );
        return co;
    }

    private void AddToDict( string name, Coroutine cor ){
        if (_CoroutineDict.ContainsKey (name)) {
            _CoroutineDict [name] = cor;
        } else { 
            _CoroutineDict.Add (name, cor);
        }
        
    }

    public void StopCoroutine( string name ){
        if (_CoroutineDict.ContainsKey (name)) {
            var cor =  _CoroutineDict [name];
            if (cor != null) {
                StopCoroutine (cor);
            }
            _CoroutineDict.Remove (name);
        }
    }

    /// <summary>
    /// 新
    /// </summary>
    /// <returns>The dynamic scr list.</returns>
    /// <param name="origin">Origin.</param>
    /// <param name="realLth">Real lth.</param>
    /// <param name="temp">Temp.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="onItemCreate">数据供给回调</param>
    public IEnumerator SyncDynamicScrList(List<GameObject> origin, int realLth, GameObject temp,Transform parent, ItemCretaterDel onItemCreate, Action onComplete)
    {
		int originLth = origin.Count;
		// Example: 3 entries and realLth 5 give lerp 2, so all three are shown and 2 clones get
		// indices 3 and 4; with realLth 2, lerp is -1, entries 0 and 1 show and entry 2 is hidden.
		int lerp = realLth - originLth;

        // 开头先对齐满足表格显示
        for (int i = 0; i < originLth; i++) {
            bool vis = lerp > 0 ? true : i < realLth;
            origin[i].Visible( vis );
            if (vis) {
                onItemCreate( origin[i], i );
            }
        }
        
        if (lerp > 0)
        {
            for (int i = 0; i < lerp; i++)
            {
                GameObject tmp = uGUIPlayTool.CloneSingleObject(temp, parent);
                uGUIPlayTool.SetRectParentFrame(tmp.transform,null,false);
                tmp.name = "child" + (1000 + originLth + i);

                origin.Add( tmp );
                tmp.Visible( true );
                onItemCreate(tmp, originLth + i);

                yield return new WaitForSeconds(0.01f);
            }
        }

        // Not reached when the run is stopped, so a replaced run never calls onComplete.
        if (onComplete != null) {
            onComplete();
        }
    }

	public IEnumerator SyncDynamicScrList<TItem, TInfo>(List<TItem> items, List<TInfo> infos,
		GameObject prefab,Transform parent,bool restScale, UnityAction finishAct, params object[] obj)
		where TItem : Component, IItems<TInfo>
	{
		if(items == null) items = new List<TItem>();
		for (int i = 0; i < infos.Count; ++i)
		{
			// Existing entries refresh at once; only missing or null slots wait a frame and then
			// 0.01 s. Example: 2 entries and 4 infos refresh 0 and 1, then create 2 and 3 one by
			// one.
			if (i < items.Count && items[i] !=  null)
			{
				items[i].Visible(true);
				items[i].Init(infos[i], i, obj);
			}
			else
			{
                yield return null;
				TItem sc = null;
                Transform _parent = parent == null ? prefab.transform.parent : parent;
				var go = Instantiate(prefab) as GameObject;
				if(go)
				{
					go.transform.SetParent(_parent);
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = restScale ? Vector3.one : prefab.transform.localScale; //为了做翻转效果官方新加
					go.transform.localEulerAngles = Vector3.zero;
					go.Visible(true);
					sc = go.GetComponent<TItem>();
					if(sc)
					{
						sc.Init(infos[i], i, obj);
						// Keeps items[i] paired with infos[i]: a null slot is replaced, and past
						// the end the component is appended.
						if (i < items.Count) items[i] = sc; else items.Add(sc);
					}
				}

                yield return new WaitForSeconds(0.01f);
			}
		}
		// Surplus entries are hidden, not destroyed, so later calls reuse them.
		for (int i = infos.Count; i < items.Count; ++i)
		{
			items[i].Visible(false);
		}

        yield return new WaitForEndOfFrame();

        BpUtil.DoAction(finishAct);
	}
	
	/// <summary>
	/// Places one copy like the list entries but calls neither Visible nor Init; returns null when
	/// the clone lacks TItem.
	/// </summary>
	public TItem Create<TItem>(GameObject prefab, Transform parent = null, bool restScale = true)
			where TItem : MonoBehaviour
	{
        Transform _parent = parent == null ? prefab.transform.parent : parent; 

		var go = Instantiate(prefab) as GameObject;
		if (go)
		{
			go.transform.SetParent(_parent);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = restScale ? Vector3.one : prefab.transform.localScale;
			go.transform.localEulerAngles = Vector3.zero;
			var sc = go.GetComponent<TItem>();
			return sc;
		}

		return null;
	}
}
