/*
 * Builds the popup that lists where an item can be obtained. When the popup opens it reads the
 * item id passed in as `para` and looks up that item's origin entries in the config data. It fills
 * one `guideItems` row per entry, and each row shows whether that source is open and what label to
 * use. For rows that are open, it attaches a handler that goes to that source through
 * `GameManager`. The shared response button and closing the popup both go through `LuaCavManager`.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopGuideExcute : UIScriptBase
{
	public Text tittle;
	public Transform layout;
	public SingleUIResponse	 response;
	public UIPopGuide_Item[] guideItems;

    protected override void Awake()
    {
        tittle.text = GetLangConstant(LanguageConstantType.tip_origin);
        // The popup-wide response, typically a background or close tap, pops this guide canvas.
        response.AddEvent( ()=>{  LuaCavManager.PopCavNode(UIRootType.PopGuide);  }  );
        base.Awake();
    }

    /// <summary>
    /// ui开始打开
    /// </summary>
    protected override void ImplentOnRender()
    {
	    // Keeps x and z and snaps the layout's y back to 0, so each opening starts at the top of
	    // the list.
	    Vector3 bornPos = layout.localPosition;
		layout.localPosition = new Vector3( bornPos.x, 0f, bornPos.z);

        base.ImplentOnRender();
        int id;
        // `para` arrives boxed either as an int or as a double. A double is truncated, so 42.0
        // becomes 42. Any other boxed type makes the unboxing cast throw.
        if (para.GetType().Name == "Int32")
        {
            id = (int)para;
        }
        else
        {
            double idValue = (double)para;
            id = (int)idValue;
        }
        ItemOriginArgInfo[] info = SingletonBase<ConfigDataModel>.getInstance().GetItemInfo(id).OriginInfo;
        // Row visibility is set from the number of origin entries before the rows are filled, so
        // `guideItems` must have at least `info.Length` elements.
        uGUIPlayTool.ToggleUnityComponent(guideItems, 0, info.Length);
        for(int i = 0 ; i < info.Length ; i++ )
        {
			 bool isOpen = false;
			// The default label comes from the language key `btn_from_` plus the numeric origin
			// type. Only the Level case replaces it.
			string str = string.Format("btn_from_{0}",(int)info[i].originType);
			str = GetLangConstant(str);
            bool isAddResponse = false;
			// Each case decides whether the source is open. Only Level and the three Pieces cases
			// set `isAddResponse`, which also closes the popup after navigating.
			switch( info[i].originType )
			{
                case UISystemLinkType.Level:
					int levelId = info[i].arg1;
					if( SingletonBase<ConfigDataModel>.getInstance().ContianLevelInfo(levelId) )
					{
						DataLevel cfgLvl = SingletonBase<ConfigDataModel>.getInstance().GetLevelInfo(levelId);
						isOpen = LevelInfoController.Instance.HaveLevelInfo(levelId);
						str = ExtensionFunction.GetLanguage(cfgLvl.levelName);
					}
					else
					{
						// For a level missing from config, `arg2` is split into two numbers for
						// the `item_from` text. For example, `arg2` 1023 gives chapter
						// (1023-1000-1)/10+1 = 3 and `hp` (1023-1)%10+1 = 3.
						int chapter = (info[i].arg2-1000-1)/10 +1  ;
						int hp =  (info[i].arg2-1)%10+1;
						str = string.Format(ExtensionFunction.GetLanguage("item_from"),chapter, hp );
					}
                    isAddResponse = true;
					break;
                case UISystemLinkType.Portal:
					isOpen =  SystemInfoManager.Instance.IsSystemOpenStatus(10);
					break;
                case UISystemLinkType.Travel:
					isOpen =  SystemInfoManager.Instance.IsSystemOpenStatus(9);
					break;
                case UISystemLinkType.LadderShop:
					isOpen =  SystemInfoManager.Instance.IsSystemOpenStatus(6);
					break;
                case UISystemLinkType.Endless:
					isOpen =  SystemInfoManager.Instance.IsSystemOpenStatus(3);
					break;
                case UISystemLinkType.StarTreasure:
					isOpen = true;
					break;
				case UISystemLinkType.Mall:
					isOpen = true;
					break;
                case UISystemLinkType.DalsarexPieces:
                    isOpen = SystemInfoManager.Instance.IsSystemOpenStatus(15);
                    isAddResponse = true;
                    break;
                case UISystemLinkType.XiaoHuaPieces:
                    isOpen =  SystemInfoManager.Instance.IsSystemOpenStatus(16);
                    isAddResponse = true;
                    break;
                case UISystemLinkType.SiCongPieces:
                    isAddResponse = true;
                    isOpen = SystemInfoManager.Instance.IsSystemOpenStatus(17);
                    break;
                case UISystemLinkType.GoldTreasure:
                    isOpen =  SystemInfoManager.Instance.IsSystemOpenStatus(12);
                    break;
                case UISystemLinkType.EnergyTreasure:
                    isOpen =  SystemInfoManager.Instance.IsSystemOpenStatus(13);
                    break;
                case UISystemLinkType.BoxTreasure:
                    isOpen =  SystemInfoManager.Instance.IsSystemOpenStatus(14);
                    break;
			}
			
            if( isOpen )
            {
                // Copies the entry into a local so each delegate keeps its own entry. Capturing
                // `i` would make every row read `info[info.Length]` at click time.
                ItemOriginArgInfo info2 = info[i];
                if( isAddResponse )
                {
                    guideItems[i].response.ResetEvent(delegate{ SingletonBase<GameManager>.getInstance().GoToByItemFrom(info2);LuaCavManager.PopCavNode(UIRootType.PopGuide); } );
                }
                else
                {
                    guideItems[i].response.ResetEvent(delegate{ SingletonBase<GameManager>.getInstance().GoToByItemFrom(info2); } );
                }
                
            }
			// Every row receives its label and open state, whether or not a handler was attached
			// above.
			guideItems[i].SetContent(isOpen,str);
        }
    }

    protected override void CloseOnRender()
    {
        base.CloseOnRender();
        // After the base close, the pop window camera is restored to its default.
        GameManager.PopWin.SetCmrDefault();
    }

    public void GoToLevle()
    {
    }

}
