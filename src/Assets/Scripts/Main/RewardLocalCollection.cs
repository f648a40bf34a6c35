/*
 * Reward entries each carry display paths, an id, a needed count and an owned count. Each subclass
 * decides how that count is read, spent and granted. RewardLocalCollection builds a list of
 * entries from a RewardItem array or a formatted string through
 * ResourceManager.PackRewardBasePara. GetRwdList refreshes every entry's owned count before
 * returning the list, while GetRwdListSimple returns it as it stands.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemRewardExpand : RewardLocalBase
{
    public override void UpdateOwnValue()
    {
        // HaveEnoughItem writes the current holding into ownNum through its out parameter; its
        // bool result is not used here.
        GameManager._Player.GetItemPacket().HaveEnoughItem((uint)rewardId, (uint)needNum, out ownNum);
    }

    public override void SpendOwnNoCheck()
    {
        GameManager._Player.GetItemPacket().SpendItem((uint)rewardId, needNum);
    }

    public override void AddOwnNoCheck()
    {
        // Granting goes through RacePrepareManager rather than the player's item packet, unlike
        // RaceItemRewardExpand.
        RacePrepareManager.Instance.AddItemFromCollection(rewardId, needNum);
    }
}

public class RaceItemRewardExpand : RewardLocalBase
{
    /// <summary>
    /// Empty, so ownNum keeps whatever value the entry was built with.
    /// </summary>
    public override void UpdateOwnValue()
    {
    }

    public override void SpendOwnNoCheck()
    {
    }

    public override void AddOwnNoCheck()
    {
        GameManager._Player.GetItemPacket().AddItemToPacket((uint)rewardId, needNum);
    }
}

/// <summary>
/// All three operations are empty, so entries of this type are neither refreshed, spent nor granted
/// by the collection.
/// </summary>
public class ResRewardExpand : RewardLocalBase
{
    public override void UpdateOwnValue()
    {
    }

    public override void SpendOwnNoCheck()
    {
    }

    public override void AddOwnNoCheck()
    {
    }
}

public abstract class RewardLocalBase
{
    public string iconPath;
    public string namePath;
    public string framePath;
    public string bgPath;
    public int rewardId;
    public int needNum;
    /// <summary>
    /// Written by UpdateOwnValue in subclasses that implement it; otherwise it stays as set when
    /// the entry was built.
    /// </summary>
    public int ownNum;

    public BpRewardType type;
    public RewardQuality rwdQuality;
    public bool isDouble;
    public string des;

    public abstract void UpdateOwnValue();
    /// <summary>
    /// The shown implementations spend or add needNum without comparing it to ownNum first.
    /// </summary>
    public abstract void SpendOwnNoCheck();
    public abstract void AddOwnNoCheck();

    public int GetRewardType()
    {
        return (int)type;
    }
}

public class RewardLocalCollection
{
    List<RewardLocalBase> normalRwdList;

	public RewardLocalCollection( RewardItem[] items )
    {
        normalRwdList = new List<RewardLocalBase>();
        Init( items );
    }
    public RewardLocalCollection( RewardLocalBase item )
    {
        normalRwdList = new List<RewardLocalBase>() { item };
    }

    public RewardLocalCollection( string cmpStr )
    {
        normalRwdList = new List<RewardLocalBase>();
		RewardItem[] tRwd = ResourceManager.GetRewardFormatItems( cmpStr );
        Init( tRwd );
    }

    public List<RewardLocalBase> GetRwdListSimple()
    {
        return normalRwdList;
    }

	public List<RewardLocalBase> GetRwdList()
	{
		UpdateRwdList();
		return normalRwdList;
	}

    public void Init( RewardItem[] rItems )
    {
        // Clearing lets Init be called again on an existing collection to replace its entries
        // rather than append to them.
        if (normalRwdList.Count > 0)
        {
            normalRwdList.Clear();
        }

        // An empty array leaves an empty list; a null array throws on Length.
        for (int i = 0; i < rItems.Length; i++)
        {
            normalRwdList.Add(ResourceManager.PackRewardBasePara( rItems[i] ) );
        }
    }

    public void SpendRwdCustom()
    {
        // Each entry spends its own needNum in list order, and the list itself is left unchanged.
        foreach (var el in normalRwdList)
        {
            el.SpendOwnNoCheck();
        }
    }

    //UpdateOwn
    public void UpdateRwdList()
    {
        foreach (var el in normalRwdList)
        {
            el.UpdateOwnValue();
        }
    }
}
