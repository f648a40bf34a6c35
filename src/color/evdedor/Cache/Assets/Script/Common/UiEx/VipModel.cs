/*
 * Holds VIP state and builds rich-text descriptions of VIP benefits. LanguageContent, built once
 * in the constructor, and infoStrList share the same index layout: template i is formatted with
 * value i taken from a DataVip. getColorContent parses keys of the form "index_flag,index_flag" to
 * choose which entries to render and how to colour them.
 */
using System;
using System.Collections.Generic;

//维护VIP数据
public class VipModel
{
	private int _vipShipId;
    public int VipLeftDays;

	private DataVip vip = new DataVip();
    public DataVip MyVipInfo = new DataVip();    //动态数据，由M26发送

    public List<string> LanguageContent = new List<string>(); //文字描述

    public VipModel()
	{
        InitString();      
	}	

    /// <summary>
    /// VIP status comes only from VipShipId being positive.
    /// </summary>
    public bool IsVip { get { return VipShipId>0; } }
	
	public int VipShipId{
		get{return _vipShipId;}
		private set{_vipShipId = value ;}
	}

	public void SetVip(int id,int days)
	{   
        VipShipId = 0;
        VipLeftDays = days;
	}


    //构建所需文字表格
    void InitString()
    {
       
        ConfigDataModel configMgr = ConfigDataModel.getInstance();
        // Index 0 is left empty so that indices 1 to 7 line up with the numbers used in
        // getColorContent keys.
        LanguageContent = new List<string>(){
                string.Empty,

                configMgr.GetBpWord (LanguageConstantType.tip_ship_right1),
                configMgr.GetBpWord (LanguageConstantType.tip_ship_right2),
                configMgr.GetBpWord (LanguageConstantType.tip_ship_right3),
                configMgr.GetBpWord (LanguageConstantType.tip_ship_right4),
                configMgr.GetBpWord (LanguageConstantType.tip_ship_right5),
                configMgr.GetBpWord (LanguageConstantType.tip_ship_right6),
                configMgr.GetBpWord (LanguageConstantType.tip_ship_right7),
            };

    }

    List<string> infoStrList(DataVip data)
    {
        // Uses the same indices as LanguageContent. Positions 0, 2 and 4 are empty, so the
        // templates at those indices are formatted with an empty value.
        List<string> info = new List<string>()
            {
				string.Empty,

                data.LevelRestNumMax.ToString(),
                string.Empty,
                data.RaceItemSale.ToString(),
                string.Empty,
                data.EndlessRecoverNumAdd.ToString(),
                data.CoreEnergyAdd.ToString(),
                data.CoreDurableAdd.ToString(),
            };
        return info;
    }

    //key :string_1, string_2
    public string getColorContent(string key,DataVip data)
    {
        string str = string.Empty;
        // Each comma part must split into exactly two pieces on '_', or it is skipped. The first
        // piece indexes both lists, so it must be 0 to 7. For example, "3_0" formats template 3
        // with RaceItemSale coloured EC7078, and a flag of "1" also wraps the whole line in
        // ca7325. Each result is followed by '^'.
        string[] tmp = key.Split(',');
        foreach (string item in tmp)
        {
            string[] arr = item.Split('_');
            if (arr.Length == 2)
            {
                string content = string.Empty;
                List<string> argstr = infoStrList(data);

                string cValue = string.Format(LanguageContent[int.Parse(arr[0])], uGUIPlayTool.RichTextColor("EC7078", argstr[int.Parse(arr[0])]));
                if (arr[1] == "1")
                {//花字
                    content = uGUIPlayTool.RichTextColor("ca7325", cValue);
                }
                else
                {
					content = cValue;
				}
                str += content + "^";
            }
        }
        return str;
    }
}
