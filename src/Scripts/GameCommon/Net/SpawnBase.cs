/// <summary>
/// id与参数：道具与数量，货币与数额
/// </summary>
public struct SpawnBase
{
    public int id;
    public int para;

    public SpawnBase(int id, int para)
    {
        this.id = id;
        this.para = para;
    }

    // "id_para", as the tables write prices.
    public SpawnBase(string idPara)
    {
        // A struct constructor must assign every field, so both start at 0, and null or empty text
        // leaves them there.
        id = 0;
        para = 0;
        if (string.IsNullOrEmpty(idPara))
        {
            return;
        }
        // For "1001_50", id becomes 1001 and para 50. Text without an underscore sets id only,
        // parts after the second are ignored, and a part that is not an integer makes int.Parse
        // throw.
        string[] parts = idPara.Split('_');
        id = int.Parse(parts[0]);
        if (parts.Length > 1)
        {
            para = int.Parse(parts[1]);
        }
    }

    public void Reset(int id, int para)
    {
        this.id = id;
        this.para = para;
    }
}
