/// <summary>
/// Two item initialisation contracts: one takes an index alone, the other also takes typed info and
/// extra arguments.
/// </summary>
public interface IItems
{
    void Init(int index);
}

public interface IItems<TInfo>
{
    void Init(TInfo info, int index, object[] objs);
}
