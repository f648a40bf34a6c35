using System.Collections.Generic;

/// <summary>
/// 服务器下发的信息列表：整体替换或逐项增删
/// </summary>
public class ItemInfosBase<T>
{
    private List<T> infos = new List<T>();

    public int Count
    {
        get { return infos.Count; }
    }

    public T this[int index]
    {
        // A cell past the end (a list shortened under its view) gets nothing: MailItemNew.Init hides itself then.
        get { return index >= 0 && index < infos.Count ? infos[index] : default(T); }
    }

    public void Add(T info)
    {
        infos.Add(info);
    }

    public void Remove(T info)
    {
        infos.Remove(info);
    }

    public void Clear()
    {
        infos.Clear();
    }

    public void Sort()
    {
        infos.Sort();
    }

    public void Set(List<T> list)
    {
        infos = new List<T>(list);
    }

    public List<T> Get()
    {
        return infos;
    }
}
