/*
 * Describes one step of the new-player guide read from XML and turns its finish condition into an
 * event when it is first requested. GetGuideEvent caches the built event. DeepClone does not copy
 * that event, so a clone builds its own the first time it is asked.
 */
using System;
using System.Security;
using com.dalsarex.c2c;
using System.Globalization;

public class DataRookieGuide
{
	public Int32		guideId { get; set; }
	public String		guideGroup { get; set; }
	public Int32		guideShowtype { get;set; }
	public Int32		guideDlgId { get; set; }
	public String		guideUiWidget { get; set; }
	public Single		fingerPosX { get; set; }
	public Single		fingerPosY { get; set; }
	public Int32		guideUiRoot { get; set; }
	public String		guideFinishCondition { get; set; }
	public String		guideUiModule { get; set; }
	public Single 		buttonDelay;//引导按钮延迟出现时间，避免了空指针问题

	private DalsarexEvent	guideEvent = null;
	public DalsarexEvent GetGuideEvent()
	{
		// A null result from PackEvent is not cached, so later calls try again.
		if ( null == guideEvent )
		{
			guideEvent = GuideEventPacker.PackEvent( guideFinishCondition );
		}
		return guideEvent;
	}

	public GuideClassifyItem	classifyItem;

	public void initWithXml( SecurityElement child )
	{
		guideId = Int32.Parse(child.Attribute("guide_id"));
		guideGroup = child.Attribute("guide_group");
		guideShowtype = Int32.Parse(child.Attribute("guide_showtype"));
		guideDlgId = Int32.Parse(child.Attribute("guide_dlg_id"));
		guideUiWidget = child.Attribute("guide_ui_widget");
		// Finger coordinates use the invariant culture, so "0.5" parses the same under any device
		// locale.
		fingerPosX = Single.Parse(child.Attribute("finger_pos_x"), CultureInfo.InvariantCulture);
		fingerPosY = Single.Parse(child.Attribute("finger_pos_y"), CultureInfo.InvariantCulture);
		guideUiRoot = Int32.Parse(child.Attribute("guide_ui_root"));
		guideFinishCondition = child.Attribute("guide_finish_condition");
		guideUiModule = child.Attribute("guide_ui_module");
		// guide_btn_delay is required; if it is missing, Single.Parse throws and initWithXml stops
		// before classifyItem is created.
		buttonDelay = Single.Parse(child.Attribute("guide_btn_delay"), CultureInfo.InvariantCulture);
		
		// Created last, from the group string just read, so it reflects this row's guide_group.
		classifyItem = new GuideClassifyItem( guideGroup );
	}

	public static DataRookieGuide DeepClone( DataRookieGuide srcData )
	{
		DataRookieGuide rg = new DataRookieGuide {
			guideId = srcData.guideId,
			guideGroup = srcData.guideGroup,
			guideShowtype = srcData.guideShowtype,
			guideDlgId = srcData.guideDlgId,
			guideUiWidget = srcData.guideUiWidget,
			fingerPosX = srcData.fingerPosX,
			fingerPosY = srcData.fingerPosY,
			guideUiRoot = srcData.guideUiRoot,
			guideFinishCondition = srcData.guideFinishCondition,
			guideUiModule = srcData.guideUiModule,
			buttonDelay = srcData.buttonDelay,
			classifyItem = srcData.classifyItem,
		};
		return rg;
	}
}
