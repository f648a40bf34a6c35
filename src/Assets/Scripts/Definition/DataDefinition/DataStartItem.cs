using System.Collections.Generic;
using System.Security;

public class DataStartItem
{
    // resource type and amount
    public SpawnBase itemPrice;
    // id: kind of item, para: its grade (the highest grade of a kind wins)
    public SpawnBase ladderClassify;
    // chosen on the race-prepare screen
    public bool isChoosen;

    private List<int> modeList = new List<int>();

    public int startItemId { get; set; }

    public int startItemType { get; set; }

    public string startItemName { get; set; }

    public string startItemDesc { get; set; }

    public string startItemIcon { get; set; }

    public int startItemIsHighLayer { get; set; }

    public void initWithXml(SecurityElement child)
    {
        startItemId = int.Parse(child.Attribute("start_item_id"));
        startItemType = int.Parse(child.Attribute("start_item_type"));
        startItemName = child.Attribute("start_item_name");
        startItemDesc = child.Attribute("start_item_desc");
        startItemIcon = child.Attribute("start_item_icon");
        startItemIsHighLayer = int.Parse(child.Attribute("start_item_is_high_layer"));
        itemPrice = new SpawnBase(child.Attribute("item_price"));
        ladderClassify = new SpawnBase(child.Attribute("ladder_classify"));
        string modes = child.Attribute("start_item_mode");
        if (!string.IsNullOrEmpty(modes))
        {
            foreach (string mode in modes.Split(','))
            {
                modeList.Add(int.Parse(mode));
            }
        }
    }

    // mode: 1 for the endless run, the treasure space type for a treasure race
    public bool CheckItemMode(int mode)
    {
        return modeList.Contains(mode);
    }
}
