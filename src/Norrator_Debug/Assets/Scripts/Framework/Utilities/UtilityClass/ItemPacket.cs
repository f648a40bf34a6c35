// The player's bag, item id -> count (filled by the 2020 ItemList push).
using System.Collections.Generic;

public class ItemPacket
{
    private Dictionary<int, int> items = new Dictionary<int, int>();

    /// <summary>
    /// A missing id starts from 0. A negative num lowers the count.
    /// </summary>
    public void AddItemToPacket(int id, int num)
    {
        int have;
        items.TryGetValue(id, out have);
        items[id] = have + num;
    }

    /// <summary>
    /// The uint is cast unchecked, so ids above int.MaxValue wrap to negative keys.
    /// </summary>
    public void AddItemToPacket(uint id, int num)
    {
        AddItemToPacket((int)id, num);
    }

    public bool HaveItem(int id, out int num)
    {
        // A stored count of zero counts as not held, but num still receives it.
        return items.TryGetValue(id, out num) && num > 0;
    }

    public bool HaveEnoughItem(int id, int need, out int num)
    {
        // A need of zero or less is always met, even for an absent id.
        HaveItem(id, out num);
        return num >= need;
    }

    public bool HaveEnoughItem(uint id, uint need, out int num)
    {
        return HaveEnoughItem((int)id, (int)need, out num);
    }

    public void SetItemNum(int id, int num)
    {
        items[id] = num;
    }

    public void SpendItem(int id, int num)
    {
        int have;
        items.TryGetValue(id, out have);
        // The count is clamped at zero. An absent id is then stored with 0.
        items[id] = have - num < 0 ? 0 : have - num;
    }

    public void SpendItem(uint id, int num)
    {
        SpendItem((int)id, num);
    }

    public void SpendItem(SpawnBase cost)
    {
        SpendItem(cost.id, cost.para);
    }

    // Takes every one of the item out of the bag (core chips go into their core) and returns how many there were.
    public int AbsorbItem(int id)
    {
        int have;
        items.TryGetValue(id, out have);
        items.Remove(id);
        return have;
    }
}
